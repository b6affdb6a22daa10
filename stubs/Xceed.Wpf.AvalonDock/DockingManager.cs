// Stand-in for the docking manager of the AvalonDock library, written from its callers in
// AutoDataGridWithWpfToolkit: it holds its layout and settings as plain state, and does
// no layout or drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Controls")]

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Holds the layout given as its content; its floating windows are those of the layout. Each
    /// item of DocumentsSource is the content of a document of the layout.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        public static readonly DependencyProperty DocumentsSourceProperty =
            DependencyProperty.Register("DocumentsSource", typeof(IEnumerable), typeof(DockingManager),
            new PropertyMetadata(null, OnDocumentsSourceChanged));

        private EventHandler _activeContentChanged;
        private readonly List<LayoutDocument> _documents = new List<LayoutDocument>();

        public LayoutRoot Layout { get; set; }

        public IEnumerable DocumentsSource
        {
            get { return (IEnumerable)GetValue(DocumentsSourceProperty); }
            set { SetValue(DocumentsSourceProperty, value); }
        }

        public ContextMenu DocumentContextMenu { get; set; }

        public DataTemplate LayoutItemTemplate { get; set; }

        /// <summary>
        /// Never raised by the stand-in: it keeps no active content.
        /// </summary>
        public event EventHandler ActiveContentChanged
        {
            add { _activeContentChanged += value; }
            remove { _activeContentChanged -= value; }
        }

        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows
        {
            get
            {
                return Layout == null
                    ? Enumerable.Empty<LayoutFloatingWindowControl>()
                    : Layout.FloatingWindows.Select(item => new LayoutFloatingWindowControl(item)).ToList();
            }
        }

        /// <summary>
        /// Follows the collection changes of the new source, and no longer those of the old one.
        /// </summary>
        private static void OnDocumentsSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var manager = (DockingManager)sender;
            var oldSource = args.OldValue as INotifyCollectionChanged;
            if (oldSource != null)
            {
                oldSource.CollectionChanged -= manager.DocumentsSourceCollectionChanged;
            }
            var newSource = args.NewValue as INotifyCollectionChanged;
            if (newSource != null)
            {
                newSource.CollectionChanged += manager.DocumentsSourceCollectionChanged;
            }
            manager.MatchDocumentsSource();
        }

        private void DocumentsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MatchDocumentsSource();
        }

        /// <summary>
        /// Removes the documents whose content left the source, docking a floating one first, and
        /// puts a document for each new item into the layout's first document pane.
        /// </summary>
        private void MatchDocumentsSource()
        {
            var items = DocumentsSource == null ? new List<object>() : DocumentsSource.Cast<object>().ToList();
            foreach (var document in _documents.Where(item => !items.Contains(item.Content)).ToList())
            {
                if (document.IsFloating)
                {
                    document.Dock();
                }
                var pane = ((ILayoutChild)document).Parent as LayoutDocumentPane;
                if (pane != null)
                {
                    pane.Children.Remove(document);
                }
                _documents.Remove(document);
            }

            var firstPane = Layout == null ? null : Layout.FirstDocumentPane;
            if (firstPane != null)
            {
                foreach (var item in items.Where(item => !_documents.Any(document => document.Content == item)))
                {
                    var document = new LayoutDocument { Content = item };
                    firstPane.Children.Add(document);
                    _documents.Add(document);
                }
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>
    /// The control of a floating window, with the window as its model.
    /// </summary>
    public class LayoutFloatingWindowControl : Control
    {
        public LayoutFloatingWindowControl(ILayoutElement model)
        {
            Model = model;
        }

        public ILayoutElement Model { get; }
    }
}
