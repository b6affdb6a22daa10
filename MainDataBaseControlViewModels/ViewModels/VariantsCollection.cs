/*
 * Groups the views of one table under a category name by reusing a four-slot serializable tuple:
 * slot 1 is the category name, slot 2 the collection of grid views, slot 3 the table's data type,
 * and slot 4 the selected view. Each named property reads and writes the base class's backing
 * field directly. None of the setters raises PropertyChanged, so code that changes a value and
 * wants bound views refreshed must call OnPropertyChanged itself.
 */
namespace MainDataBaseControl.ViewModels
{
    using AutoDataGrid.Models.Tuple;
    using AutoDataGrid.ViewModels;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;

    /// <summary>
    /// Класс кастомного кортежа, описывающего коллекцию отображений одной таблицы
    /// </summary>
    [Serializable]
    [XmlType]
    public class VariantsCollection : SerializableTuple<string, ObservableCollection<HierarchicalDataGridViewModel>, Type, HierarchicalDataGridViewModel>, INotifyPropertyChanged
    {
        #region Поля/Свойства

        /// <summary>
        /// Выбранная таблица
        /// </summary>
        [XmlIgnore]
        public HierarchicalDataGridViewModel SelectedTable
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }

        /// <summary>
        /// Тип данных таблицы
        /// </summary>
        [XmlIgnore]
        public Type DataType
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        /// <summary>
        /// Тип таблицы в строковом представлении
        /// </summary>
        [XmlIgnore]
        public string TypeQualifiedName
        {
            get
            {
                // Gives the assembly-qualified type name as a string, so that slot 3 can travel as
                // text. A null type yields null.
                return _item3 == null ? null : _item3.AssemblyQualifiedName;
            }
            set
            {
                // Type.GetType without throwOnError returns null when the name cannot be resolved,
                // so a name that cannot be resolved leaves DataType null rather than failing.
                _item3 = value == null ? null : Type.GetType(value);
            }
        }

        /// <summary>
        /// Коллекция отображений таблицы
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<HierarchicalDataGridViewModel> TablesCollection
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        /// <summary>
        /// Имя категории
        /// </summary>
        [XmlIgnore]
        public string CategoryName
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        /// <summary>
        /// Видимость группы вкладок
        /// </summary>
        public bool Visibility
        {
            get
            {
                // True only when the collection exists and at least one view in it is visible. For
                // example, three views with only the second visible gives true; a null or empty
                // collection gives false.
                return this._item2 != null && this._item2.FirstOrDefault(item => item.Visibility) != null;
            }
        }

        #endregion
        public VariantsCollection() : base()
        {
        }

        /// <summary>
        /// Arguments map in order to category name, view collection, data type and selected view.
        /// </summary>
        public VariantsCollection(string item1, ObservableCollection<HierarchicalDataGridViewModel> item2, Type item3, HierarchicalDataGridViewModel item4) : base(item1, item2, item3, item4)
        {
        }

        public VariantsCollection(VariantsCollection reference) : base(reference)
        {
        }

        public VariantsCollection(SerializableTuple<string, ObservableCollection<HierarchicalDataGridViewModel>, Type, HierarchicalDataGridViewModel> reference) : base(reference)
        {
        }

        public VariantsCollection(Tuple<string, ObservableCollection<HierarchicalDataGridViewModel>, Type, HierarchicalDataGridViewModel> tuple) : base(tuple)
        {
        }

        /// <summary>
        /// Событие обновления значения свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Метод обновления значения свойства
        /// </summary>
        /// <param name="propertyName">Имя изменившегося свойства</param>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Nothing is raised when there are no subscribers. Called without an argument, the
            // name defaults to the calling member's name.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static implicit operator VariantsCollection(Tuple<string, ObservableCollection<HierarchicalDataGridViewModel>, Type, HierarchicalDataGridViewModel> tuple)
        {
            // A null tuple converts to null rather than to an instance with empty slots.
            return tuple == null ? null : new VariantsCollection(tuple);
        }
    }
}
