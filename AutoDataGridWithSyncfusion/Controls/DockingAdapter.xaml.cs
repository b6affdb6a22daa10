using Syncfusion.Windows.Tools.Controls;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System;
using System.Windows.Markup;
using AutoDataGridWithSyncfusion.CommonConverters;
using AutoDataGrid.ViewModels;

namespace AutoDataGridWithSyncfusion.Controls
{
    public partial class DockingAdapter : UserControl
    {
        /// <summary>
        /// Is Dependency Property that stands for the collection of all tabs added to a DockingAdapter instance
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IList), typeof(DockingAdapter),
            new PropertyMetadata(null));

        /// <summary>
        /// Is Dependency Property that stands for an active tab. Active tab is a currently selected one
        /// </summary>
        public static readonly DependencyProperty ActiveDocumentProperty =
            DependencyProperty.Register("ActiveDocument", typeof(TabViewModel), typeof(DockingAdapter),
            new PropertyMetadata(null, OnActiveDocumentChanged));

        /// <summary>
        /// Is Dependency Property that stands for title of a created tab content (includes tab title and tab content)
        /// </summary>
        public static readonly DependencyProperty TabContentProperty =
            DependencyProperty.Register("TabContent", typeof(string), typeof(DockingAdapter),
            new FrameworkPropertyMetadata("TabContent"));

        /// <summary>
        /// Contains detail information about the template of a data layout
        /// </summary>
        protected static DataTemplate _tabTemplate;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockingAdapter"/> class.
        /// </summary>
        public DockingAdapter()
        {
            InitializeComponent();

            // The flag is set once the DocContainer exists. An ItemsSource change sets it again,
            // because a binding can assign ItemsSource before Loaded.
            Loaded += Manager_Loaded;
        }

        /// <summary>
        /// Execution operation during a manager load
        /// </summary>
        /// <param name="sender">Indicates the object where the event handler is attached/manager</param>
        /// <param name="e">Event data</param>
        private void Manager_Loaded(object sender, RoutedEventArgs e)
        {
            ((DocumentContainer)Manager.DocContainer).AddTabDocumentAtLast = true;
        }

        /// <summary>
        /// Gets or sets the items source.
        /// </summary>
        /// <value>
        /// The items source.
        /// </value>
        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the active document.
        /// </summary>
        /// <value>
        /// The active document.
        /// </value>
        public TabViewModel ActiveDocument
        {
            get { return GetValue(ActiveDocumentProperty) as TabViewModel; }
            set { SetValue(ActiveDocumentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the content of the tab.
        /// </summary>
        /// <value>
        /// The content of the tab.
        /// </value>
        public string TabContent
        {
            get { return GetValue(TabContentProperty) as string; }
            set { SetValue(TabContentProperty, value); }
        }

        /// <summary>
        /// Raised when the active document is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void OnActiveDocumentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dockingAdapter = sender as DockingAdapter;

            if (dockingAdapter != null)
            {
                // Matches by reference against each tab's Content. Null, or an item with no tab,
                // leaves the active window unchanged. Setting ActiveWindow raises
                // ActiveWindowChanged, which writes back the same ActiveDocument; WPF skips the
                // callback for an equal value, so the loop ends.
                foreach (var element in dockingAdapter.Manager.Children)
                {
                    if (element is ContentControl)
                    {
                        var contentControl = element as ContentControl;
                        if (contentControl != null && contentControl.Content == args.NewValue)
                        {
                            dockingAdapter.Manager.ActiveWindow = contentControl;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create a new TemplateControl and its tempalting
        /// </summary>
        /// <returns></returns>
        protected DataTemplate CreateTemplateControl()
        {
            //Create a template with the "TabViewModel" as the root
            var template = new DataTemplate(typeof(TabViewModel));

            //Create the root element
            var root = new FrameworkElementFactory(typeof(Grid));
            //Set the orientation to horizontal
            root.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            //Set the background color to white
            root.SetValue(Panel.BackgroundProperty, Brushes.White);

            //Add the handlers
            root.AddHandler(Grid.GotFocusEvent, new RoutedEventHandler(TemplateControl_GotFocus));
            // Loading, focusing or hovering over a tab's content marks its view model as selected
            // in Tabs. Unloading clears that selection.
            root.AddHandler(Grid.MouseEnterEvent, new MouseEventHandler(TemplateControl_MouseEnter));
            root.AddHandler(Grid.LoadedEvent, new RoutedEventHandler(TemplateControl_Loaded));
            root.AddHandler(Grid.UnloadedEvent, new RoutedEventHandler(TemplateControl_Unloaded));

            //Create a factory for the "TemplateControl" allowing us to add it to the view
            var control = new FrameworkElementFactory(typeof(AutoDataGrid.Controls.Management.TemplateControl));

            //Create a binding to pass the "TabContent" to the TemplateControl
            var bindings = new MultiBinding { Converter = TabContentConverter.Instance };
            // The "." binding passes the TabViewModel itself. The converter gets it together with
            // the nearest DockingAdapter's TabContent, and its result becomes the
            // TemplateControl's DataContext.
            bindings.Bindings.Add(new Binding { Path = new PropertyPath("."), Mode = BindingMode.OneWay });
            bindings.Bindings.Add(new Binding
            {
                Path = new PropertyPath("TabContent"),
                Mode = BindingMode.OneWay,
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                    typeof(DockingAdapter), 1),
                FallbackValue = "TabContent"
            });

            // The MultiBinding only sets the inner control's DataContext. The root Grid keeps the
            // TabViewModel, which Select and Unselect depend on.
            control.SetBinding(DataContextProperty, bindings);

            //Add the control to the root
            root.AppendChild(control);

            //Set the visual tree to the all the work we've done above
            template.VisualTree = root;

            return template;
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        protected DataTemplate Control
        {
            get
            {
                // The template is static, so every DockingAdapter shares the one built first. Its
                // handlers point to that first instance, but they only use the sender, so this
                // makes no difference.
                if (_tabTemplate == null)
                {
                    _tabTemplate = CreateTemplateControl();
                }

                return _tabTemplate;
            }
        }

        /// <summary>
        /// Add a tab to the manager
        /// </summary>
        /// <param name="item"></param>
        protected void AddItem(object item)
        {
            if (item is TabViewModel)
            {
                // Items that are not TabViewModel get no tab. The header is copied once from
                // DisplayNameShort and later changes to it are not shown. Closing is disabled, so
                // a tab goes away only when its item leaves the collection.
                var documentContent = new ContentControl { Content = item, ContentTemplate = Control };
                DockingManager.SetHeader(documentContent, (item as TabViewModel).DisplayNameShort);
                DockingManager.SetState(documentContent, DockState.Document);
                DockingManager.SetCanClose(documentContent, false);
                // Inserting at index 0 puts the most recently added item first in Children.
                Manager.Children.Insert(0, documentContent);
            }
        }

        /// <summary>
        /// Remove the tab from the manager
        /// </summary>
        /// <param name="item"></param>
        protected void RemoveItem(object item)
        {
            // In order to work properly, the item needs be wrapped in a ContentControl. Let's locate the ContentControl having the desired content.
            var elementToRemove =
                Manager.Children.Cast<ContentControl>().Where(element => element.Content == item).FirstOrDefault();
            // The Cast assumes every child is a ContentControl; AddItem adds nothing else. Only
            // the first matching tab is removed, so an item added twice keeps one tab. Unknown
            // items are ignored.
            if (elementToRemove != null)
            {
                Manager.Children.Remove(elementToRemove);
            }
        }

        /// <summary>
        /// the property changed event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old list's tabs are removed before unsubscribing. The new list's items are added
            // before subscribing, so no item is added twice. A list without
            // INotifyCollectionChanged is copied once and later changes are not followed.
            if (e.Property.Name == "ItemsSource")
            {
                if (e.OldValue != null)
                {
                    var collection = e.OldValue as INotifyCollectionChanged;
                    foreach (var item in (IList)e.OldValue)
                    {
                        RemoveItem(item);
                    }
                    if (collection != null)
                    {
                        collection.CollectionChanged -= CollectionChanged;
                    }
                }
                if (e.NewValue != null)
                {
                    ((DocumentContainer)Manager.DocContainer).AddTabDocumentAtLast = true;
                    var collection = e.NewValue as INotifyCollectionChanged;
                    foreach (var item in (IList)e.NewValue)
                    {
                        AddItem(item);
                    }
                    if (collection != null)
                    {
                        collection.CollectionChanged += CollectionChanged;
                    }
                }
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Handle the change in collection, allowing a tab to be added and/or removed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals run before additions, so a Replace swaps the tab. A Move removes the tab
            // and adds it back at index 0. A Reset carries no old items, so every tab goes and
            // the list's items get theirs again.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Manager.Children.Clear();
                foreach (var item in (IList)sender)
                {
                    AddItem(item);
                }
            }
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    RemoveItem(item);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    AddItem(item);
                }
            }
        }

        /// <summary>
        /// Handles the change of manager's active window
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void Manager_ActiveWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ContentControls created by AddItem are children, so the cast to TabViewModel
            // holds. A null new window leaves ActiveDocument as it was.
            if (e.NewValue is ContentControl)
            {
                var contentControl = e.NewValue as ContentControl;
                ActiveDocument = (TabViewModel)contentControl.Content;
            }
        }

        /// <summary>
        /// Got the focus event, fired by the root element so the TemplateControl doesn't need to be referenced
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateControl_GotFocus(object sender, RoutedEventArgs e)
        {
            Select(sender);
        }

        /// <summary>
        /// Event is fired when mouse enters object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Select(sender);
        }

        /// <summary>
        /// Event raises when template is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateControl_Loaded(object sender, RoutedEventArgs e)
        {
            Select(sender);
        }

        /// <summary>
        /// Event raises when template is unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TemplateControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unselect(sender);
        }

        /// <summary>
        /// Set the select item
        /// </summary>
        /// <param name="sender"></param>
        private void Select(object sender)
        {
            // The sender is the template's root Grid, whose DataContext is the TabViewModel shown
            // in the tab.
            var element = sender as Grid;
            if (element != null)
            {
                var viewModel = element.DataContext as TabViewModel;
                if (viewModel != null && viewModel.Tabs != null)
                {
                    viewModel.Tabs.SelectedItem = viewModel;
                }
            }
        }

        /// <summary>
        /// Reset the select item
        /// </summary>
        /// <param name="sender"></param>
        private void Unselect(object sender)
        {
            var element = sender as Grid;
            if (element != null)
            {
                var viewModel = element.DataContext as TabViewModel;
                if (viewModel != null && viewModel.Tabs != null && viewModel.Tabs.SelectedItem == viewModel)
                {
                    // Only this tab's own selection is cleared; another selected tab keeps it.
                    viewModel.Tabs.SelectedItem = null;
                }
            }
        }
    }
}
