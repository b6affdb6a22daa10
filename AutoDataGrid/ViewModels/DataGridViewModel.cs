/*
 * Builds a grid over records of one type. The constructor picks columns from the type's public,
 * non-indexer instance properties by ColumnsMode, then makes a row per record through NewRow,
 * which gives each row one parameter per current column through the virtual NewParameter. Columns
 * must therefore be settled before rows are made, since a row made earlier has no parameter for a
 * later column. The add and delete methods change Items and call the hooks, add hooks after the
 * rows are in and delete hooks before they go, and ignore what the hooks return. ValidateProcess
 * reads errors through IDataErrorInfo, and the serialization methods write records and columns as
 * XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using System.Xml.Serialization;
using AutoDataGrid.Converters;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A grid over records of one type: a column per chosen property and a row per record. The grid
    /// never changes the records list it was built on; its add, delete and edit operations hand the
    /// rows on to the hooks, which keep the records' owner in step.
    /// </summary>
    public class DataGridViewModel : SelectableViewModel
    {
        /// <summary>
        /// The flags that cells read and write record properties with.
        /// </summary>
        public const BindingFlags DefaultFlags = BindingFlags.Public | BindingFlags.Instance;

        /// <summary>
        /// Both FileExtension and DefaultFileExtension return this value.
        /// </summary>
        protected static readonly string _defaultFileExtension = "xml";

        protected string _name;
        protected string _firstColumnName;
        protected bool _visibility;
        /// <summary>
        /// Left null until set, so SelectedType falls back to Types[0].
        /// </summary>
        protected Type _selectedType;

        public DataGridViewModel(IEnumerable records, Type type, IEnumerable<string> columns = null, ColumnsMode mode = ColumnsMode.Common, ResourceManager manager = null)
        {
            Types = new List<Type> { type };
            Columns = new ObservableCollection<ColumnViewModel>();
            Items = new ObservableCollection<RowViewModel>();

            // Indexers are dropped because they cannot be read without index arguments; with these
            // flags, inherited public properties are included.
            var properties = type.GetProperties(DefaultFlags).Where(item => item.GetIndexParameters().Length == 0).ToList();
            // A null column list is treated as an empty one, so Common then takes every property.
            var names = columns == null ? new List<string>() : columns.ToList();
            IEnumerable<PropertyInfo> chosen;
            switch (mode)
            {
                case ColumnsMode.SkipColumns:
                    // Names that match no property are ignored, and the columns keep the type's
                    // property order.
                    chosen = properties.Where(item => !names.Contains(item.Name));
                    break;
                case ColumnsMode.Common:
                    // The given order wins: names ["Material", "Name", "Nope"] give columns
                    // Material then Name, and Nope is dropped because no property matches it.
                    chosen = names.Count == 0
                        ? properties
                        : names.Select(name => properties.FirstOrDefault(item => item.Name == name)).Where(item => item != null);
                    break;
                // AllProperties, and any other value, takes every property.
                default:
                    chosen = properties;
                    break;
            }
            foreach (var property in chosen)
            {
                Columns.Add(new ColumnViewModel { Name = property.Name, Header = DisplayNameConverter.GetDisplayName(property.Name, manager) });
            }

            // Null records give a grid with columns and no rows, which is how nested grids are
            // built just to list their columns.
            if (records != null)
            {
                foreach (var record in records)
                {
                    // The hooks are not called here, unlike AddRecords, because these records are
                    // already in their owner's list.
                    Items.Add(NewRow(record));
                }
            }
        }

        #region properties
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The column of this name moves to the front.
        /// </summary>
        public string FirstColumnName
        {
            get { return _firstColumnName; }
            set
            {
                // This always raises PropertyChanged and moves the column, even when the value is
                // unchanged; for an unknown name the value is stored and nothing moves. With
                // columns A, B, C, setting C gives C, A, B. Rows are unaffected because their
                // parameters are keyed by name.
                _firstColumnName = value;
                var column = Columns.FirstOrDefault(item => item.Name == value);
                if (column != null)
                {
                    Columns.Move(Columns.IndexOf(column), 0);
                }
                OnPropertyChanged("FirstColumnName");
            }
        }

        public bool Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    OnPropertyChanged("Visibility");
                }
            }
        }

        /// <summary>
        /// The record type first.
        /// </summary>
        public List<Type> Types { get; }

        /// <summary>
        /// The type that new rows are made of.
        /// </summary>
        public Type SelectedType
        {
            get { return _selectedType ?? Types[0]; }
            set { _selectedType = value; }
        }

        public ObservableCollection<ColumnViewModel> Columns { get; }

        public ObservableCollection<RowViewModel> Items { get; }

        public string FileExtension
        {
            get { return DefaultFileExtension; }
        }

        public static string DefaultFileExtension
        {
            get { return _defaultFileExtension; }
        }
        #endregion

        #region hooks
        /// <summary>
        /// The hooks return bool, but the methods below ignore it.
        /// </summary>
        public Func<RowViewModel, bool> ModelsAddAfter { get; set; }

        public Func<IEnumerable<RowViewModel>, bool> ModelsAddRangeAfter { get; set; }

        public Func<RowViewModel, bool> ModelsDeleteBefore { get; set; }

        public Func<IEnumerable<RowViewModel>, bool> ModelsDeleteRangeBefore { get; set; }

        /// <summary>
        /// Called after a cell edit has been written to the record: row, column name, whether the
        /// name may be updated, and the flags the record is read with.
        /// </summary>
        public Action<RowViewModel, string, bool, BindingFlags> ModelUpdateInner { get; set; }
        #endregion

        #region rows
        protected RowViewModel NewRow(object model)
        {
            var row = new RowViewModel(this, model);
            // Only the columns present at this moment get a parameter. Because the constructor
            // calls this, an override of NewParameter runs before the derived constructor body.
            foreach (var column in Columns)
            {
                row.Parameters[column.Name] = NewParameter(row, column.Name);
            }
            return row;
        }

        protected virtual ParameterViewModel NewParameter(RowViewModel row, string name)
        {
            return new ParameterViewModel(row, name);
        }

        /// <summary>
        /// Makes a record of SelectedType and its row.
        /// </summary>
        public RowViewModel AddRow()
        {
            // Activator.CreateInstance needs a public parameterless constructor on SelectedType,
            // and it throws before any row is added.
            var row = NewRow(Activator.CreateInstance(SelectedType));
            // The row is added before the hook runs, so the hook finds it in Items.
            Items.Add(row);
            if (ModelsAddAfter != null)
            {
                ModelsAddAfter(row);
            }
            return row;
        }

        public void AddRecords(IEnumerable<object> records)
        {
            // ToList runs the lazy Select once. Without it, each enumeration would make new rows,
            // and the hook would get rows other than those added to Items.
            var rows = records.Select(NewRow).ToList();
            foreach (var row in rows)
            {
                Items.Add(row);
            }
            if (ModelsAddRangeAfter != null)
            {
                ModelsAddRangeAfter(rows);
            }
        }

        public void DeleteRow(RowViewModel row)
        {
            if (ModelsDeleteBefore != null)
            {
                // This runs while the row is still in Items. The row is removed whatever the hook
                // returns.
                ModelsDeleteBefore(row);
            }
            Items.Remove(row);
        }

        public void DeleteRows(IEnumerable<RowViewModel> rows)
        {
            // The snapshot is needed because ClearRecords passes Items itself, and removing items
            // from an ObservableCollection while it is being enumerated throws.
            var list = rows.ToList();
            if (ModelsDeleteRangeBefore != null)
            {
                ModelsDeleteRangeBefore(list);
            }
            foreach (var row in list)
            {
                Items.Remove(row);
            }
        }

        public void ClearRecords()
        {
            DeleteRows(Items);
        }
        #endregion

        /// <summary>
        /// Appends a line for each error that a record reports for one of the columns, and returns
        /// false when there was any.
        /// </summary>
        public bool ValidateProcess(ref string message, string name)
        {
            bool result = true;
            for (int i = 0; i < Items.Count; i++)
            {
                // Records that do not implement IDataErrorInfo are skipped, and only the columns
                // shown are checked.
                var info = Items[i].Model as IDataErrorInfo;
                if (info == null)
                {
                    continue;
                }
                foreach (var column in Columns)
                {
                    string error = info[column.Name];
                    if (!string.IsNullOrEmpty(error))
                    {
                        // With name Parts, the second row (i = 1), header Weight and error "too
                        // heavy", the line is "Parts, row 2, Weight: too heavy". A null message
                        // starts fresh; otherwise a newline separates the new line from earlier
                        // ones.
                        message = (message == null ? string.Empty : message + Environment.NewLine)
                            + string.Format("{0}, row {1}, {2}: {3}", name, i + 1, column.Header, error);
                        result = false;
                    }
                }
            }
            return result;
        }

        #region serialization
        /// <summary>
        /// Writes each record with the name of its type, so that DeserializeRecords needs no type.
        /// </summary>
        public void SerializeRecords(Stream stream)
        {
            // XmlWriter.Create does not close the stream by default, so the caller still owns it;
            // disposing the writer flushes the XML.
            using (var writer = XmlWriter.Create(stream))
            {
                writer.WriteStartElement("Records");
                foreach (var row in Items)
                {
                    var type = row.Model.GetType();
                    writer.WriteStartElement("Record");
                    // The assembly-qualified name lets Type.GetType resolve each record's own
                    // type, so rows of different derived types read back as their own types.
                    writer.WriteAttributeString("Type", type.AssemblyQualifiedName);
                    new XmlSerializer(type).Serialize(writer, row.Model);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        public static IEnumerable<object> DeserializeRecords(Stream stream)
        {
            var records = new List<object>();
            using (var reader = XmlReader.Create(stream))
            {
                reader.MoveToContent();
                while (reader.ReadToFollowing("Record"))
                {
                    // Passing true makes an unresolvable type name throw, instead of giving null.
                    var type = Type.GetType(reader.GetAttribute("Type"), true);
                    // This steps past the Record start tag, and MoveToContent skips whitespace to
                    // the serialized record that Deserialize consumes.
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    records.Add(new XmlSerializer(type).Deserialize(reader));
                }
            }
            return records;
        }

        public void SerializeColumns(Stream stream)
        {
            // This is written as List<ColumnViewModel>, the type that DeserializeColumns reads
            // back, so the two must stay in step.
            new XmlSerializer(typeof(List<ColumnViewModel>)).Serialize(stream, Columns.ToList());
        }

        public static IEnumerable<ColumnViewModel> DeserializeColumns(Stream stream)
        {
            return (List<ColumnViewModel>)new XmlSerializer(typeof(List<ColumnViewModel>)).Deserialize(stream);
        }
        #endregion
    }
}
