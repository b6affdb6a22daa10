/*
 * Holds a docking tab's title, its content and its owning DockableTabsViewModel. Each setter
 * raises PropertyChanged under its property name only when the value differs from the stored one.
 */
using AutoDataGrid.ViewModels.Management;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A tab of a docking control: its short title, the content it shows and the tab group that holds
    /// it.
    /// </summary>
    public class TabViewModel : SelectableViewModel
    {
        protected string _displayNameShort;
        protected object _tabContent;
        protected DockableTabsViewModel _tabs;

        public string DisplayNameShort
        {
            get { return _displayNameShort; }
            set
            {
                if (_displayNameShort != value)
                {
                    _displayNameShort = value;
                    OnPropertyChanged("DisplayNameShort");
                }
            }
        }

        public object TabContent
        {
            get { return _tabContent; }
            set
            {
                // For object, != compares references, so an equal but distinct object still raises
                // TabContent.
                if (_tabContent != value)
                {
                    _tabContent = value;
                    OnPropertyChanged("TabContent");
                }
            }
        }

        public DockableTabsViewModel Tabs
        {
            get { return _tabs; }
            set
            {
                if (_tabs != value)
                {
                    _tabs = value;
                    OnPropertyChanged("Tabs");
                }
            }
        }
    }
}
