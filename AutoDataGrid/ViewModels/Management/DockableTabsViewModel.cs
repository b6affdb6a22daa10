using System.Collections.ObjectModel;

namespace AutoDataGrid.ViewModels.Management
{
    /// <summary>
    /// How the documents of a tab group are shown; UserDefined follows
    /// DockableTabsViewModel.CommonDockOptions.
    /// </summary>
    public enum DockOptions
    {
        UserDefined,
        Float,
        Dock
    }

    /// <summary>
    /// A group of tabs: its tabs, the selected tab and how its documents are docked.
    /// </summary>
    public class DockableTabsViewModel : SelectableViewModel
    {
        protected ObservableCollection<TabViewModel> _items = new ObservableCollection<TabViewModel>();
        protected TabViewModel _selectedItem;
        protected DockOptions _dockOptions;

        /// <summary>
        /// Followed by every tab group left at DockOptions.UserDefined.
        /// </summary>
        public static DockOptions CommonDockOptions { get; set; }

        /// <summary>
        /// The tabs of the group, that a docking control shows.
        /// </summary>
        public ObservableCollection<TabViewModel> Items
        {
            get { return _items; }
        }

        public TabViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        public DockOptions DockOptions
        {
            get { return _dockOptions; }
            set
            {
                if (_dockOptions != value)
                {
                    _dockOptions = value;
                    OnPropertyChanged("DockOptions");
                }
            }
        }
    }
}
