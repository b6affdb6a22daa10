using AutoDataGrid.ViewModels;
using AutoDataGridWithSyncfusion.CommonConverters;
using System.Windows;
using System.Windows.Controls;

namespace AutoDataGridWithSyncfusion.Controls
{
    /// <summary>
    /// Логика взаимодействия для DockableWindowsControl.xaml
    /// </summary>
    public partial class DockableWindowsControl : UserControl
    {
        /// <summary>
        /// Is Dependency Property that stands for title of a created tab content (includes tab title and tab content)
        /// </summary>
        public static readonly DependencyProperty TabContentProperty =
            DockingAdapter.TabContentProperty.AddOwner(typeof(DockableWindowsControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="DockableWindowsControl"/> class.
        /// </summary>
        public DockableWindowsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the content of the tab.
        /// </summary>
        /// <value>
        /// The content of the tab.
        /// </value>
        public string TabContent
        {
            // Shares DockingAdapter.TabContentProperty through AddOwner, so both classes use one
            // property identity and the same default, "TabContent". Reads return null only if a
            // non-string value is stored.
            get { return GetValue(TabContentProperty) as string; }
            set { SetValue(TabContentProperty, value); }
        }
    }
}
