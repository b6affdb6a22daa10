// Stand-in for the docking manager of the AvalonDock library, written from its callers in
// 002_AutoDataGridWithWpfToolkitContro: it holds its layout and settings as plain state, and does
// no layout or drawing.
using System;
using System.Collections.Generic;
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
    /// Holds the layout given as its content; its floating windows are those of the layout.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        private EventHandler _activeContentChanged;

        public LayoutRoot Layout { get; set; }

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
