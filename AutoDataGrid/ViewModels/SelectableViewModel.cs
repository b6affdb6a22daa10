using System.ComponentModel;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Base of the view models that a view binds to: raises PropertyChanged by property name.
    /// </summary>
    public abstract class SelectableViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
