/*
 * Hosts an AvalonDock docking manager whose documents can be floated or docked in bulk, and keeps
 * tab selection in the view models in step with the tab templates. Focus, hover or load of a
 * template pushes its TabViewModel into Tabs.SelectedItem, and unload clears it. ManagerState
 * walks the root panel and floating windows and applies to the documents it finds a DockOptions
 * value from the manager's DockableTabsViewModel or, failing that, the static CommonDockOptions.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AutoDataGrid.ViewModels;
using AutoDataGrid.ViewModels.Management;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace AutoDataGridWithWpfToolkit.Controls
{
    /// <summary>
    /// Interaction logic for DockableWindowsControl.xaml
    /// </summary>
    public partial class DockableWindowsControl
    {
		#region public fields
		public static readonly DependencyProperty TabContentProperty;
		#endregion

        #region static logic
        static DockableWindowsControl()
        {
            // The default value is the literal string "TabContent" until a binding or setter
            // replaces it.
            TabContentProperty = DependencyProperty.Register("TabContent", typeof(string), typeof(DockableWindowsControl), new FrameworkPropertyMetadata("TabContent"));
        }

	    private static Assembly LoadFromResources(string resourceName)
	    {
		    var assembly = Assembly.GetAssembly(typeof(DockableWindowsControl));
			using (var stream = assembly.GetManifestResourceStream(resourceName))
		    {
				if (stream == null) return null;
			    var bytes = new byte[stream.Length];
			    stream.Read(bytes, 0, bytes.Length);
			    return Assembly.Load(bytes);
		    }
	    }

	    #endregion

		#region public properties
		public string TabContent
		{
			get
			{
				return GetValue(TabContentProperty) as string;
			}
			set
			{
				SetValue(TabContentProperty, value);
			}
		}
		#endregion

		#region public events
		/// <summary>
		/// No handlers are stored here; adding or removing goes straight to Manager's event.
		/// </summary>
		public event EventHandler ActiveContentChanged
		{
			add
			{
				Manager.ActiveContentChanged += value;
			}
			remove
			{
				Manager.ActiveContentChanged -= value;
			}
		}
		#endregion

		#region private fields
		/// <summary>
		/// False while a ManagerState pass runs, so a call arriving during that pass returns
		/// without doing anything.
		/// </summary>
		private bool managerStateAvailable = true;
		#endregion 

        public DockableWindowsControl()
        {
            InitializeComponent();
        }

		#region private events
		private void TemplateControl_GotFocus(object sender, RoutedEventArgs e)
		{
			Select(sender);
		}

		private void TemplateControl_MouseEnter(object sender, MouseEventArgs e)
		{
			Select(sender);
		}

		private void TemplateControl_Loaded(object sender, RoutedEventArgs e)
		{
			Select(sender);
		}

		private void TemplateControl_Unloaded(object sender, RoutedEventArgs e)
		{
			Unselect(sender);
		} 
		#endregion

		#region private methods
		/// <summary>
		/// Senders whose DataContext is not a TabViewModel, or whose Tabs is null, are ignored.
		/// </summary>
		private void Select(object sender)
		{
			var control = sender as Grid;
			if (sender != null)
			{
				var vm = control.DataContext as TabViewModel;
				if (vm != null && vm.Tabs != null)
				{
					vm.Tabs.SelectedItem = vm;
				}
			}
		}
		/// <summary>
		/// Clears the whole collection's selection, not just this tab, so unloading any tab leaves
		/// nothing selected.
		/// </summary>
		private void Unselect(object sender)
		{
			var control = sender as Grid;
			if (sender != null)
			{
				var vm = control.DataContext as TabViewModel;
				if (vm != null && vm.Tabs != null)
				{
					vm.Tabs.SelectedItem = null;
				}
			}
		} 
		#endregion

		#region public methods
		public void ManagerState()
		{
			ManagerState(Manager);
		}
		
		/// <summary>
		/// Swaps the static CommonDockOptions for one pass and restores it afterwards; targetState
		/// only takes effect where the manager view model is missing or set to UserDefined.
		/// </summary>
		public void ManagerState(DockOptions targetState)
		{

			var previousOptions = DockableTabsViewModel.CommonDockOptions ;
			DockableTabsViewModel.CommonDockOptions = targetState;
			ManagerState();
			DockableTabsViewModel.CommonDockOptions = previousOptions;
		}
		#endregion

		#region logic
		private void ManagerState(DockingManager manager)
		{
			if (!managerStateAvailable) return;
			if (manager != null)
			{
				managerStateAvailable = false;
				var vm = manager.DataContext as DockableTabsViewModel;
				// Snapshot, since floating or docking a document moves it between containers while
				// the loop runs.
				var children = manager.Layout.RootPanel.Children.ToArray();
				foreach (var child in children)
				{
					var doc = child as LayoutDocumentPane;
					if (doc != null)
					{
						ContainerState(doc, vm);
						continue;
					}
					var group = child as LayoutDocumentPaneGroup;
					if (group != null)
					{
						// Only panes directly inside the group are visited; documents in a nested
						// group are not reached.
						ILayoutDocumentPane[] panes = group.Children.ToArray();
						foreach (var pane in panes)
						{
							ContainerState(pane, vm);
						}
					}
				}
				// Taken after the docked panes are handled, so documents floated above reappear
				// here, but IsFloating checks make that repeat do nothing.
				var floatingWindows = manager.FloatingWindows.ToArray();
				foreach (var w in floatingWindows)
				{
					ContainerState(w.Model as LayoutFloatingWindow, vm);
				}
				managerStateAvailable = true;
			}
		}

		private void ContainerState(ILayoutContainer container, DockableTabsViewModel viewModel)
		{
			if (container != null)
			{
				var children = container.Children.ToArray();
				foreach (var child in children)
				{
					LayoutElementState(child, viewModel);
				}
			}
		}
		private void LayoutElementState(ILayoutElement element, DockableTabsViewModel viewModel)
		{
			var document = element as LayoutDocument;
			if (document != null)
			{
				if (viewModel != null && viewModel.DockOptions != DockOptions.UserDefined)
				{
					DocumentState(document, viewModel.DockOptions);
				}
				else
				{
					DocumentState(document, DockableTabsViewModel.CommonDockOptions);
				}
			}
		}
		private void DocumentState(LayoutDocument doc, DockOptions dockOptions)
		{
			// Float on a docked document calls Float(), on a floating one does nothing;
			// UserDefined leaves the document where it is.
			switch (dockOptions)
			{
				case DockOptions.Float:
					if (!doc.IsFloating) doc.Float();
					break;
				case DockOptions.Dock:
					if (doc.IsFloating) doc.Dock();
					break;
			} 
		}
		#endregion

	}
}
