using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A grid whose collection columns show each row's collection as a nested grid.
    /// </summary>
    public class HierarchicalDataGridViewModel : DataGridViewModel
    {
        /// <summary>
        /// The columns of the nested grids, by collection column; a column not listed shows all.
        /// </summary>
        protected Dictionary<string, List<string>> _hierarchy = new Dictionary<string, List<string>>();

        public HierarchicalDataGridViewModel(IEnumerable records, Type type, IEnumerable<string> columns = null, ColumnsMode mode = ColumnsMode.Common, ResourceManager manager = null)
            : base(records, type, columns, mode, manager)
        {
        }

        public IEnumerable<string> HierarchyColumns(string name)
        {
            return _hierarchy.ContainsKey(name) ? _hierarchy[name] : null;
        }

        protected override ParameterViewModel NewParameter(RowViewModel row, string name)
        {
            var type = CollectionColumnType(name);
            return type == null ? base.NewParameter(row, name) : new ParameterTypedCollectionViewModel(row, name, type);
        }

        /// <summary>
        /// The element type of a collection column, else null.
        /// </summary>
        protected Type CollectionColumnType(string name)
        {
            var property = ParameterViewModel.Property(Types[0], name, DefaultFlags);
            return property != null && ParameterViewModel.IsCollection(property.PropertyType)
                ? ParameterViewModel.ElementType(property.PropertyType)
                : null;
        }

        /// <summary>
        /// Writes the collection columns with the columns of their nested grids.
        /// </summary>
        public void SerializeHierarchy(Stream stream)
        {
            var hierarchy = new List<ColumnViewModel>();
            foreach (var column in Columns)
            {
                var type = CollectionColumnType(column.Name);
                if (type != null)
                {
                    var nested = new HierarchicalDataGridViewModel(null, type, HierarchyColumns(column.Name));
                    hierarchy.Add(new ColumnViewModel { Name = column.Name, Header = column.Header, Columns = nested.Columns.ToList() });
                }
            }
            new XmlSerializer(typeof(List<ColumnViewModel>)).Serialize(stream, hierarchy);
        }

        /// <summary>
        /// Gives the grid's collection columns the nested columns read, and builds its rows' nested
        /// grids again with them.
        /// </summary>
        public static void DeserializeHierarchy(Stream stream, HierarchicalDataGridViewModel grid)
        {
            foreach (var column in DeserializeColumns(stream))
            {
                grid._hierarchy[column.Name] = (column.Columns ?? new List<ColumnViewModel>()).Select(item => item.Name).ToList();
                foreach (var row in grid.Items)
                {
                    if (row.Parameters[column.Name] is ParameterTypedCollectionViewModel)
                    {
                        row.Parameters[column.Name] = grid.NewParameter(row, column.Name);
                    }
                }
            }
        }

        /// <summary>
        /// A grid of the type over the records saved in the file, or null where there is no file.
        /// </summary>
        public static HierarchicalDataGridViewModel Deserialize(string fileName, Type type)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (var stream = File.OpenRead(fileName))
            {
                return new HierarchicalDataGridViewModel(DeserializeRecords(stream), type);
            }
        }
    }
}
