// Stand-in for the layout model of the AvalonDock library, written from its callers in
// AutoDataGridWithWpfToolkit: containers hold what is put in them, and Float() and Dock()
// move a document between its pane and a floating window.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
    }

    public interface ILayoutDocumentPane : ILayoutContainer
    {
    }

    /// <summary>
    /// An element that knows the container it was put in.
    /// </summary>
    internal interface ILayoutChild
    {
        ILayoutContainer Parent { get; set; }
    }

    /// <summary>
    /// Children that are told their container when added, and forget it when removed.
    /// </summary>
    internal class LayoutChildren<T> : ObservableCollection<T>
    {
        private readonly ILayoutContainer _owner;

        public LayoutChildren(ILayoutContainer owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            var child = item as ILayoutChild;
            if (child != null)
            {
                child.Parent = _owner;
            }
        }

        protected override void RemoveItem(int index)
        {
            var child = this[index] as ILayoutChild;
            if (child != null)
            {
                child.Parent = null;
            }
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// The root of a layout: its panel and its floating windows.
    /// </summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot : ILayoutContainer
    {
        private LayoutPanel _rootPanel;

        public LayoutRoot()
        {
            FloatingWindows = new LayoutChildren<LayoutFloatingWindow>(this);
        }

        public LayoutPanel RootPanel
        {
            get { return _rootPanel; }
            set
            {
                _rootPanel = value;
                ((ILayoutChild)value).Parent = this;
            }
        }

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; }

        /// <summary>
        /// The first document pane of the root panel, where documents are docked by default.
        /// </summary>
        internal LayoutDocumentPane FirstDocumentPane
        {
            get { return RootPanel == null ? null : RootPanel.Children.OfType<LayoutDocumentPane>().FirstOrDefault(); }
        }

        IEnumerable<ILayoutElement> ILayoutContainer.Children
        {
            get { return new ILayoutElement[] { RootPanel }.Concat(FloatingWindows); }
        }
    }

    /// <summary>
    /// A container that holds its children in a collection and knows the container it was put in.
    /// </summary>
    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : ILayoutContainer, ILayoutChild where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children = new LayoutChildren<T>(this);
        }

        public ObservableCollection<T> Children { get; }

        IEnumerable<ILayoutElement> ILayoutContainer.Children => Children;

        ILayoutContainer ILayoutChild.Parent { get; set; }
    }

    public class LayoutPanel : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutDocumentPaneGroup : LayoutGroup<ILayoutDocumentPane>
    {
    }

    public class LayoutDocumentPane : LayoutGroup<ILayoutElement>, ILayoutDocumentPane
    {
    }

    /// <summary>
    /// A window that holds floating documents.
    /// </summary>
    public class LayoutFloatingWindow : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutDocument : ILayoutElement, ILayoutChild
    {
        private ILayoutContainer _parent;
        private LayoutDocumentPane _previousPane;

        /// <summary>
        /// What the document shows: an item of the manager's DocumentsSource.
        /// </summary>
        public object Content { get; set; }

        ILayoutContainer ILayoutChild.Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public bool IsFloating
        {
            get { return _parent is LayoutFloatingWindow; }
        }

        /// <summary>
        /// Moves the document from its pane into a new floating window of the layout.
        /// </summary>
        public void Float()
        {
            var pane = _parent as LayoutDocumentPane;
            var root = Root(pane);
            if (pane != null && root != null)
            {
                pane.Children.Remove(this);
                _previousPane = pane;
                var window = new LayoutFloatingWindow();
                window.Children.Add(this);
                root.FloatingWindows.Add(window);
            }
        }

        /// <summary>
        /// Moves the document from its floating window back to the pane it came from, or to the
        /// layout's first pane.
        /// </summary>
        public void Dock()
        {
            var window = _parent as LayoutFloatingWindow;
            var root = Root(window);
            if (window != null && root != null)
            {
                window.Children.Remove(this);
                root.FloatingWindows.Remove(window);
                var pane = _previousPane ?? root.FirstDocumentPane;
                if (pane != null)
                {
                    pane.Children.Add(this);
                }
            }
        }

        private static LayoutRoot Root(ILayoutElement element)
        {
            while (element != null && !(element is LayoutRoot))
            {
                var child = element as ILayoutChild;
                element = child == null ? null : child.Parent;
            }
            return element as LayoutRoot;
        }
    }
}
