using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A cell: the value of one record property. Setting Value is an edit, which is written to the
    /// record and handed on to the grid's ModelUpdateInner; UpdateValue only reads it again.
    /// </summary>
    public class ParameterViewModel : SelectableViewModel
    {
        protected object _value;

        public ParameterViewModel(RowViewModel row, string name)
        {
            Row = row;
            Name = name;
            UpdateValue(row.Model, DataGridViewModel.DefaultFlags, false);
        }

        public RowViewModel Row { get; }

        public string Name { get; }

        public object Value
        {
            get { return _value; }
            set
            {
                if (!Equals(_value, value))
                {
                    var model = Row.Model;
                    Property(model.GetType(), Name, DataGridViewModel.DefaultFlags).SetValue(model, value);
                    SetValue(value, true);
                    var update = Row.Parent == null ? null : Row.Parent.ModelUpdateInner;
                    if (update != null)
                    {
                        update(Row, Name, true, DataGridViewModel.DefaultFlags);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the value of the model's property of this name, or of its field where GetField is
        /// among the flags.
        /// </summary>
        public void UpdateValue(object model, BindingFlags flags, bool notify)
        {
            object value = null;
            var type = model.GetType();
            var property = Property(type, Name, flags);
            if (property != null)
            {
                value = property.GetValue(model);
            }
            else if ((flags & BindingFlags.GetField) != 0)
            {
                var field = type.GetField(Name, flags);
                if (field != null)
                {
                    value = field.GetValue(model);
                }
            }
            SetValue(value, notify);
        }

        protected virtual void SetValue(object value, bool notify)
        {
            _value = value;
            if (notify)
            {
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The property of this name, not an indexer; of properties hidden by a derived class, the
        /// derived one.
        /// </summary>
        public static PropertyInfo Property(Type type, string name, BindingFlags flags)
        {
            return type.GetProperties(flags).FirstOrDefault(item => item.Name == name && item.GetIndexParameters().Length == 0);
        }

        /// <summary>
        /// Collection properties, strings aside, get a nested grid.
        /// </summary>
        public static bool IsCollection(Type type)
        {
            return type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type);
        }

        public static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(item => item.IsGenericType && item.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable == null ? typeof(object) : enumerable.GetGenericArguments()[0];
        }
    }

    /// <summary>
    /// A cell of a collection property, shown as a nested grid over the collection.
    /// </summary>
    public class ParameterTypedCollectionViewModel : ParameterViewModel
    {
        public ParameterTypedCollectionViewModel(RowViewModel row, string name, Type type) : base(row, name)
        {
            Type = type;
            SetValue(_value, false);
        }

        /// <summary>
        /// The element type of the collection.
        /// </summary>
        public Type Type { get; }

        public HierarchicalDataGridViewModel Collection { get; protected set; }

        protected override void SetValue(object value, bool notify)
        {
            // The nested grid is built again only for another collection instance.
            if (Type != null && (Collection == null || !ReferenceEquals(value, _value)))
            {
                var parent = Row.Parent as HierarchicalDataGridViewModel;
                Collection = new HierarchicalDataGridViewModel(value as IEnumerable, Type, parent == null ? null : parent.HierarchyColumns(Name));
                Collection.Name = Name;
            }
            base.SetValue(value, notify);
            if (notify)
            {
                OnPropertyChanged("Collection");
            }
        }
    }
}
