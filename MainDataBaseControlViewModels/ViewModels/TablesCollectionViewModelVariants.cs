/*
 * Groups grids into categories, each a VariantsCollection with a category name, a data type and
 * its own list of tables, and exposes the selected category's tables as Grids. Adding a grid files
 * it under the category matching the supplied name or its type's display name, and creates that
 * category on first use. Selection has two levels: SelectedGrids picks the category and
 * SelectedGrid a table in it. Each category remembers its last selected table, which is restored
 * when the category is selected again. Add and delete commands and the flags that gate them are
 * exposed for binding, and new tables go to the used-object or base-object store depending on the
 * type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Windows;

namespace MainDataBaseControl.ViewModels
{
  using AutoDataGrid.ViewModels;
  using DataBaseCore;

  public class TablesCollectionViewModelVariants : TablesCollectionViewModel
  {
    /// <summary>
    /// Shown only while category selection is enabled; otherwise the CategoriesName getter hides
    /// it.
    /// </summary>
    protected string                          _categoriesName;
    protected ObservableCollection<VariantsCollection> _gridsCollection;
    protected VariantsCollection              _selectedGrids;
    protected CommandHelper                   _addCommand;
    protected CommandHelper                   _deleteCommand;
    /// <summary>
    /// All three gates start enabled.
    /// </summary>
    protected bool                            _canSelectCategory = true;
    protected bool                            _canAdd            = true;
    protected bool                            _canDelete         = true;

    public TablesCollectionViewModelVariants(MainDatabaseViewModel parent, ResourceManager manager = null)
      : base(parent, manager)
    {
      _gridsCollection = new ObservableCollection<VariantsCollection>();
      // Both commands run with default arguments and discard the return value.
      _addCommand      = new CommandHelper(obj => { AddTable(); });
      _deleteCommand   = new CommandHelper(obj => { DeleteTable(); });
    }

    public bool CanSelectCategory
    {
      get { return _canSelectCategory; }
      set
      {
        // CategoriesName is raised too, because its getter depends on this flag.
        if(_canSelectCategory != value)
        {
          _canSelectCategory = value;
          OnPropertyChanged("CanSelectCategory");
          OnPropertyChanged("CategoriesName");
        }
      }
    }

    public bool CanAdd
    {
      get { return _canAdd; }
      set
      {
        // CanAddTable mirrors this flag, so it is raised as well.
        if(_canAdd != value)
        {
          _canAdd = value;
          OnPropertyChanged("CanAdd");
          OnPropertyChanged("CanAddTable");
        }
      }
    }

    public bool CanAddTable { get { return _canAdd; } }

    public bool CanDelete
    {
      get { return _canDelete; }
      set
      {
        if(_canDelete != value)
        {
          _canDelete = value;
          OnPropertyChanged("CanDelete");
          OnPropertyChanged("CanDeleteTable");
        }
      }
    }

    /// <summary>
    /// Also needs a selected table. SelectedGridPropertiesChanged raises it when the selection
    /// changes.
    /// </summary>
    public bool CanDeleteTable { get { return _canDelete && _selectedGrid != null; } }

    public CommandHelper DeleteCommand
    {
      get { return _deleteCommand; }
      set
      {
        if(_deleteCommand != value)
        {
          _deleteCommand = value;
          OnPropertyChanged("DeleteCommand");
        }
      }
    }

    public CommandHelper AddCommand
    {
      get { return _addCommand; }
      set
      {
        if(_addCommand != value)
        {
          _addCommand = value;
          OnPropertyChanged("AddCommand");
        }
      }
    }

    public string CategoriesName
    {
      get
      {
        // With category selection turned off, an empty string is returned, so a bound label shows
        // nothing.
        if(!_canSelectCategory) return string.Empty;

        return _categoriesName;
      }
      set
      {
        if(_categoriesName != value)
        {
          _categoriesName = value;
          OnPropertyChanged("CategoriesName");
        }
      }
    }

    public ObservableCollection<VariantsCollection> GridsCollection
    {
      get { return _gridsCollection; }
      set
      {
        if(_gridsCollection != value)
        {
          _gridsCollection = value;
          OnPropertyChanged("GridsCollection");
        }
      }
    }

    public VariantsCollection SelectedGrids
    {
      get { return _selectedGrids; }
      set
      {
        if(_selectedGrids != value)
        {
          // SwitchGridsVisibility acts on whichever category is in the field at the time, so the
          // first call applies to the old category and the second to the new one.
          SwitchGridsVisibility(false);

          _selectedGrids = value;

          SwitchGridsVisibility(false);

          // Grids is null whenever the new category is null, so this check also guards the
          // SelectedTable access below. The table remembered by the category wins over its first
          // table.
          if(Grids != null)
          {
            SelectedGrid = _selectedGrids.SelectedTable ?? Grids.FirstOrDefault();
          }

          OnPropertyChanged("SelectedGrids");
          // Grids is derived from the selected category, so it changes together with it.
          OnPropertyChanged("Grids");
        }
      }
    }

    /// <summary>
    /// Sets Visibility on every table of the selected category and raises the category's Visibility
    /// notification. Without a selected category, it does nothing.
    /// </summary>
    protected void SwitchGridsVisibility(bool visible)
    {
      if(_selectedGrids != null)
      {
        if(_selectedGrids.TablesCollection != null)
        {
          foreach(var grids in _selectedGrids.TablesCollection)
          {
            grids.Visibility = visible;
          }
        }

        SelectedGridsVisibilityChanged();
      }
    }

    protected void SelectedGridsVisibilityChanged()
    {
      if(_selectedGrids != null)
      {
        _selectedGrids.OnPropertyChanged("Visibility");
      }
    }

    /// <summary>
    /// True only when a category is selected and its remembered table differs from the current
    /// grid.
    /// </summary>
    protected override bool SelectedGridChanged() { return _selectedGrids != null && _selectedGrid != _selectedGrids.SelectedTable; }

    public override void SelectedGridPropertiesChanged()
    {
      SelectedGridsVisibilityChanged();
      // Stores the new current grid as the category's remembered table before the gate flags are
      // refreshed.
      SaveSelectedGrid();

      OnPropertyChanged("CanAddTable");
      OnPropertyChanged("CanDeleteTable");
    }

    protected void SaveSelectedGrid()
    {
      if(_selectedGrids != null)
      {
        // A null current grid does not clear the remembered table.
        if(_selectedGrid != null)
        {
          _selectedGrids.SelectedTable = _selectedGrid;
        }

        if(_selectedGrids.SelectedTable != null)
        {
          // A remembered table that is no longer in the category's list is dropped, for example
          // after it was deleted, so SelectedGrids never restores a removed table.
          if(_selectedGrids.TablesCollection == null ||
             !_selectedGrids.TablesCollection.Contains(_selectedGrids.SelectedTable))
          {
            _selectedGrids.SelectedTable = null;
          }
        }
      }
    }

    public override ObservableCollection<HierarchicalDataGridViewModel> Grids
    {
      get
      {
        // Null while no category is selected; callers check for this before using it.
        return _selectedGrids == null
                 ? null
                 : _selectedGrids.TablesCollection;
      }
    }

    public override IEnumerable<HierarchicalDataGridViewModel> AllGrids
    {
      get
      {
        // Concatenates the tables of all categories in category order.
        var result = new List<HierarchicalDataGridViewModel>();

        foreach(var grids in GridsCollection)
        {
          result.AddRange(grids.TablesCollection);
        }

        return result;
      }
    }

    public override HierarchicalDataGridViewModel Grid(string name)
    {
      // Categories are searched in order, and the first table with a matching name is selected and
      // returned. Null means no category holds such a table.
      foreach(var grids in _gridsCollection)
      {
        var grid = grids.TablesCollection.FirstOrDefault(item => item.Name == name);

        if(grid != null)
        {
          SelectedGrid = grid;

          return grid;
        }
      }

      return null;
    }

    protected override void AddGridInner(HierarchicalDataGridViewModel grid, bool notify, string name)
    {
      grid.Visibility = false;

      // A grid without types is filed under object.
      var type = grid.Types.FirstOrDefault() ?? typeof(object);

      if(string.IsNullOrWhiteSpace(name))
      {
        // A blank name means the category is named by the display name of the type's extended
        // name.
        name = AutoDataGrid.Converters.DisplayNameConverter.GetDisplayName(ExtendedTypeName(type));
      }

      var collection = GridsCollection.FirstOrDefault(item => item.CategoryName == name);

      SetGridsIfNone(ref collection, name, type);
      RemoveSameGrid(collection.TablesCollection, grid);
      collection.TablesCollection.Add(grid);

      if(notify)
      {
        // The category is selected before the grid, so the new grid overrides whichever table the
        // SelectedGrids setter restored.
        SelectedGrids = collection;
        SelectedGrid  = grid;
      }
    }

    /// <summary>
    /// Works through ref, so the caller's variable receives the new category. The new category
    /// starts with an empty table list and is appended to GridsCollection.
    /// </summary>
    protected void SetGridsIfNone(ref VariantsCollection grids, string name, Type type)
    {
      if(grids == null)
      {
        grids = new VariantsCollection(name,
                                       new ObservableCollection<HierarchicalDataGridViewModel>(),
                                       type,
                                       null);
        _gridsCollection.Add(grids);
      }
    }

    public override void Save(ZipArchive zipArchive, bool used)
    {
      // Saves every table of every category, not only the shown one.
      foreach(var grids in GridsCollection)
      {
        foreach(var grid in grids.TablesCollection)
        {
          SaveGrid(grid, zipArchive, used);
        }
      }
    }

    public override void Clear()
    {
      foreach(var grids in GridsCollection)
      {
        foreach(var grid in grids.TablesCollection)
        {
          // Each table is removed from the model before its category's list is emptied; then the
          // category list itself is cleared.
          _parent.Model.DeleteTable(grid.Name, grid.SelectedType);
        }

        grids.TablesCollection.Clear();
      }

      GridsCollection.Clear();
    }

    public override void SetDefaultSelection()
    {
      // Both selections end up null when there are no categories.
      SelectedGrids = GridsCollection.FirstOrDefault();

      if(Grids != null)
      {
        SelectedGrid = Grids.FirstOrDefault();
      }
    }

    public override void RemoveDefaults(bool removeFromModel)
    {
      foreach(var grids in _gridsCollection)
      {
        // The backing fields are set directly, skipping the setters' notifications and visibility
        // changes, so that DeleteTable acts on this category's default table. A table counts as
        // default when its name equals the extended name of the category's data type.
        _selectedGrids = grids;

        var name = ExtendedTypeName(grids.DataType);
        _selectedGrid = grids.TablesCollection.FirstOrDefault(item => item.Name == name);

        if(_selectedGrid != null)
        {
          DeleteTable(removeFromModel);
        }
      }

      // Resets the selection to the first category and table once the defaults are gone.
      SetDefaultSelection();
    }

    public override void UpdateNames(object model)
    {
      if(model != null)
      {
        var type = model.GetType();

        // Only categories whose data type name ends with the model's type name are renamed, and
        // null entries are skipped. Child names are then updated across all categories.
        foreach(var grids in GridsCollection.Where(item => item.DataType.Name.EndsWith(type.Name)))
        {
          foreach(var grid in grids.TablesCollection)
          {
            if(grid != null) SetAllParamPartNames(grid);
          }
        }

        UpdateChildNames(AllGrids, type);
      }
    }

    public HierarchicalDataGridViewModel AddTable(string key = null, Type type = null)
    {
      // Grids is non-null only while a category is selected, so a null type can fall back safely
      // to that category's data type.
      if(Grids != null && _parent != null && _parent.Model != null)
      {
        if(type == null)
        {
          type = SelectedGrids.DataType;
        }

        if(string.IsNullOrWhiteSpace(key))
        {
          key = ExtendedTypeName(type);
        }

        // Used types get their key and table in UsedObjectTables; all other types go to
        // BaseObjectTables. In both branches the table is registered in the model before InitGrid
        // builds its view model.
        if(ManagementModel.IsUsedType(type))
        {
          // The second argument is at least 1: an empty category passes 1, and one with three
          // tables passes 3.
          key = _parent.Model.UsedObjectTables.MakeKeyUnique(key,
                                                             Math.Max(1, Grids.Count));

          var table =
            new KeyValuePair<string, TableModel<UsedBaseModel>>(key,
                                                                new TableModel<UsedBaseModel>(new List<UsedBaseModel>(),
                                                                                              type,
                                                                                              true));

          _parent.Model.UsedObjectTables.Add(key, table.Value, type, ManagementModel);

          return InitGrid(table, _parent, null, true, null, _manager);
        }
        else
        {
          key = _parent.Model.BaseObjectTables.MakeKeyUnique(key,
                                                             Math.Max(1, Grids.Count));

          var table =
            new KeyValuePair<string, TableModel<BaseModel>>(key,
                                                            new TableModel<BaseModel>(new List<BaseModel>(),
                                                                                      type,
                                                                                      true));

          _parent.Model.BaseObjectTables.Add(key, table.Value, type, ManagementModel);

          return InitGrid(table, _parent, true, null, _manager);
        }
      }

      // Returns null without a selected category or a model.
      return null;
    }

    public override bool DeleteTable(bool removeFromModel = false)
    {
      bool result = false;

      if(_selectedGrid != null && _parent != null && _parent.Model != null)
      {
        // The shown category is kept so it can be restored later through the field without
        // notification. The search below finds the category that actually holds the selected
        // table, which may differ after Grid or RemoveDefaults.
        var shownGrids = _selectedGrids;

        _selectedGrids = _gridsCollection.FirstOrDefault(item => item.TablesCollection.Contains(_selectedGrid));

        if(_selectedGrids != null)
        {
          // The table named like its category is the default. It stays in the model unless
          // removeFromModel is set.
          if(removeFromModel ||
             _selectedGrid.Name != _selectedGrids.CategoryName)
          {
            // If deletion by the category's data type fails, each of the grid's own types is
            // tried.
            if(!_parent.Model.DeleteTable(_selectedGrid.Name, _selectedGrids.DataType))
            {
              DeleteFromModel(_selectedGrid);
            }
          }

          result       = _selectedGrids.TablesCollection.Remove(_selectedGrid);
          SelectedGrid = _selectedGrids.TablesCollection.FirstOrDefault();
        }
        else
        {
          // When no category holds the table, deletion is always attempted. The selection is
          // cleared, and the result stays false because no list changed.
          if(!_parent.Model.DeleteTable(_selectedGrid.Name, _selectedGrid.SelectedType))
          {
            DeleteFromModel(_selectedGrid);
          }

          SelectedGrid = null;
        }

        _selectedGrids = shownGrids;
      }

      return result;
    }

    /// <summary>
    /// Tries the grid's types in order and stops at the first one the model deletes.
    /// </summary>
    protected void DeleteFromModel(DataGridViewModel grid)
    {
      foreach(var type in grid.Types)
      {
        if(_parent.Model.DeleteTable(grid.Name, type))
        {
          break;
        }
      }
    }

    public void SelectGrids(Type type)
    {
      // Sets the field directly, with no notification, visibility change or table selection; it
      // becomes null when no category has this data type.
      _selectedGrids = _gridsCollection.FirstOrDefault(item => item.DataType == type);
    }

    public void SelectGrids(string name, Type type)
    {
      // Both the category name and the data type must match.
      _selectedGrids = _gridsCollection.FirstOrDefault(item => item.CategoryName == name && item.DataType == type);
    }

    /// <summary>
    /// Finds the first category with this type, or creates one named by the type's display name.
    /// The result is left in the field without notification.
    /// </summary>
    public void GetGrids(Type type)
    {
      SelectGrids(type);

      SetGridsIfNone(ref _selectedGrids,
                     AutoDataGrid.Converters.DisplayNameConverter.GetDisplayName(ExtendedTypeName(type)),
                     type);
    }

    public void GetGrids(string name, Type type)
    {
      // Unlike GetGrids(Type), a name mismatch creates a new category, so one type can have
      // several categories under different names.
      SelectGrids(name, type);

      SetGridsIfNone(ref _selectedGrids,
                     name,
                     type);
    }
  }
}
