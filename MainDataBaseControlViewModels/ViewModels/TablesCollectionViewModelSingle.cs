/*
 * Keeps every grid in one flat observable list, with no grouping into categories. A grid added
 * through AddGridInner is hidden, passes through RemoveSameGrid, and is selected only when the
 * caller asks for notification. Name lookup, saving, clearing and deletion all work on that single
 * list. Clearing and deletion also remove the grids' tables from the parent's model, and
 * RemoveDefaults does nothing here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Resources;

namespace MainDataBaseControl.ViewModels
{
  using AutoDataGrid.ViewModels;
  using DataBaseCore;

  public class TablesCollectionViewModelSingle : TablesCollectionViewModel
  {
    protected ObservableCollection<HierarchicalDataGridViewModel> _grids;

    public TablesCollectionViewModelSingle(MainDatabaseViewModel parent, ResourceManager manager = null)
      : base(parent, manager)
    {
      _grids = new ObservableCollection<HierarchicalDataGridViewModel>();
    }

    public override ObservableCollection<HierarchicalDataGridViewModel> Grids { get { return _grids; } }

    /// <summary>
    /// ToList returns a new list, so callers can enumerate it while the observable collection
    /// changes.
    /// </summary>
    public override IEnumerable<HierarchicalDataGridViewModel> AllGrids { get { return Grids.ToList(); } }

    /// <summary>
    /// Returns the first grid with a matching name and selects it as a side effect. When nothing
    /// matches, it returns null and leaves the selection as it was.
    /// </summary>
    public override HierarchicalDataGridViewModel Grid(string name)
    {
      var result = _grids.FirstOrDefault(item => item.Name == name);

      if(result != null)
      {
        SelectedGrid = result;
      }

      return result;
    }

    protected override void AddGridInner(HierarchicalDataGridViewModel grid, bool notify, string name)
    {
      // The grid starts hidden. Selection moves to it only when notify is set, so grids can be
      // added in bulk without changing the selected grid.
      grid.Visibility = false;
      RemoveSameGrid(_grids, grid);
      _grids.Add(grid);

      if(notify)
      {
        SelectedGrid = grid;
      }
    }

    public override void Save(ZipArchive zipArchive, bool used)
    {
      foreach(var grid in Grids)
      {
        SaveGrid(grid, zipArchive, used);
      }
    }

    public override void Clear()
    {
      foreach(var grid in Grids)
      {
        // Every grid's table is removed from the model, default tables included, and the results
        // are ignored. The list is emptied only afterwards.
        _parent.Model.DeleteTable(grid.Name, grid.SelectedType);
      }

      Grids.Clear();
    }

    /// <summary>
    /// Selects null when the list is empty.
    /// </summary>
    public override void SetDefaultSelection() { SelectedGrid = Grids.FirstOrDefault(); }

    public override void RemoveDefaults(bool removeFromModel) { }

    public override void UpdateNames(object model)
    {
      if(model != null)
      {
        var type = model.GetType();

        // A grid matches when any of its types has a name ending with the model's type name; for
        // example, a model of type Pump matches grid types Pump and SubPump.
        foreach(var grid in Grids.Where(item => item.Types.FirstOrDefault(gridType => gridType.Name.EndsWith(type.Name)) != null))
        {
          SetAllParamPartNames(grid);
        }

        UpdateChildNames(Grids, type);
      }
    }

    public override bool DeleteTable(bool removeFromModel = false)
    {
      bool result = false;

      if(_selectedGrid != null && _parent != null && _parent.Model != null)
      {
        // As in the Variants form, the default table, named like its type, stays in the model
        // unless removeFromModel is set. The model result is ignored; the table leaves the view
        // even if the model deletion fails.
        if(removeFromModel || _selectedGrid.Name != ExtendedTypeName(_selectedGrid.SelectedType))
        {
          _parent.Model.DeleteTable(_selectedGrid.Name, SelectedGrid.SelectedType);
        }

        // The result reports only removal from the list. Selection then falls back to the first
        // remaining grid, or to null once the list is empty.
        result = _grids.Remove(_selectedGrid);

        SelectedGrid = _grids.FirstOrDefault();
      }

      return result;
    }
  }
}
