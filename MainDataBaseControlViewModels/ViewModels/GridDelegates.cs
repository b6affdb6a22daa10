/*
 * Declares delegate signatures for handing a finished grid view model to a handler and for
 * building one from records, a type, columns to skip, a column mode and resources.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Resources;
using AutoDataGrid.ViewModels;

namespace MainDataBaseControl.ViewModels
{
  public delegate void AddGridAction(HierarchicalDataGridViewModel grid);

  public delegate HierarchicalDataGridViewModel NewViewModel(IEnumerable records, Type type, IEnumerable<string> columnsToSkip = null, ColumnsMode mode = ColumnsMode.Common, ResourceManager manager = null);
}
