// Stand-in for the docking manager of the Syncfusion WPF tools, written from its callers in
// AutoDataGridWithSyncfusion: it keeps the windows and their attached settings as plain
// state, and does no layout or drawing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// How a window is docked.
    /// </summary>
    public enum DockState
    {
        Document
    }

    /// <summary>
    /// The container of the document windows.
    /// </summary>
    public class DocumentContainer : Control
    {
        /// <summary>
        /// Whether a new tab document goes after the others.
        /// </summary>
        public bool AddTabDocumentAtLast { get; set; }
    }

    /// <summary>
    /// Holds the windows in Children; setting ActiveWindow raises ActiveWindowChanged.
    /// </summary>
    public class DockingManager : Control
    {
        public static readonly DependencyProperty ActiveWindowProperty =
            DependencyProperty.Register("ActiveWindow", typeof(FrameworkElement), typeof(DockingManager),
            new PropertyMetadata(null, OnActiveWindowChanged));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager));

        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));

        public DockingManager()
        {
            Children = new ObservableCollection<UIElement>();
            DocContainer = new DocumentContainer();
        }

        public ObservableCollection<UIElement> Children { get; }

        public DocumentContainer DocContainer { get; }

        public FrameworkElement ActiveWindow
        {
            get { return (FrameworkElement)GetValue(ActiveWindowProperty); }
            set { SetValue(ActiveWindowProperty, value); }
        }

        public event PropertyChangedCallback ActiveWindowChanged;

        private static void OnActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            if (manager.ActiveWindowChanged != null)
            {
                manager.ActiveWindowChanged(d, e);
            }
        }

        public static void SetHeader(DependencyObject element, object value)
        {
            element.SetValue(HeaderProperty, value);
        }

        public static void SetState(DependencyObject element, DockState value)
        {
            element.SetValue(StateProperty, value);
        }

        public static void SetCanClose(DependencyObject element, bool value)
        {
            element.SetValue(CanCloseProperty, value);
        }
    }
}
