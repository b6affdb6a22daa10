using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Which public instance properties of the record type become columns.
    /// </summary>
    public enum ColumnsMode
    {
        /// <summary>The names given, in their order, or all properties when none are given.</summary>
        Common,
        /// <summary>All properties.</summary>
        AllProperties,
        /// <summary>All properties but the names given.</summary>
        SkipColumns
    }

    /// <summary>
    /// A grid column: the record property it shows and its header. For a collection column, Columns
    /// holds the columns of its nested grids when the hierarchy is saved.
    /// </summary>
    [Serializable]
    [XmlType("Column")]
    public class ColumnViewModel
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Header")]
        public string Header { get; set; }

        [XmlElement("Column")]
        public List<ColumnViewModel> Columns { get; set; }
    }
}
