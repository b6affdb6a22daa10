/*
 * Builds and manages data grids for the model's base and used tables, tracks which grid is
 * selected, and saves or loads grids through a zip archive. Selecting a grid shows it, hides the
 * previous one and makes sure the model holds a matching table, so that edits made in the grid
 * reach the model. Saving writes three entries per grid (records, column settings, hierarchy), and
 * loading reads the archive back in that same three-entry order. Derived collections supply grid
 * storage, default selection, deletion and name updates through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Resources;

using AutoDataGrid.ViewModels;
using AutoDataGrid.Resources;

using DataBaseCore;

namespace MainDataBaseControl.ViewModels
{
    public abstract partial class TablesCollectionViewModel : SelectableViewModel
    {
        /// <summary>
        /// Resource manager passed in by the derived collection; it may be null, since the
        /// constructor defaults it.
        /// </summary>
        protected ResourceManager _manager;

        /// <summary>
        /// Owning database view model; it is the only route to the management model, so with no
        /// parent the model-related steps do nothing.
        /// </summary>
        protected MainDatabaseViewModel _parent;
        protected string _tablesName;

        /// <summary>
        /// Backing field for SelectedGrid; the setter toggles visibility on whatever grid this
        /// holds before and after replacing it.
        /// </summary>
        protected HierarchicalDataGridViewModel _selectedGrid;
        /// <summary>
        /// Optional callback run after each grid has been added through AddGrid.
        /// </summary>
        protected AddGridAction _addGridAction;

        public abstract ObservableCollection<HierarchicalDataGridViewModel> Grids { get; }
        public abstract IEnumerable<HierarchicalDataGridViewModel> AllGrids { get; }
        public abstract HierarchicalDataGridViewModel Grid(string name);
        protected abstract void AddGridInner(HierarchicalDataGridViewModel grid, bool notify = true, string name = null);
        public abstract void Save(ZipArchive zipArchive, bool used);

        public abstract void Clear();
        public abstract void SetDefaultSelection();
        public abstract void RemoveDefaults(bool removeFromModel);
        public abstract void UpdateNames(object model);
        public abstract bool DeleteTable(bool removeFromModel = false);

        protected bool _canSelectTable = true;
        protected bool _supportHierarchical = true;

        protected TablesCollectionViewModel(MainDatabaseViewModel parent, ResourceManager manager = null)
        {
            _parent = parent;
            _manager = manager;
        }

        public AddGridAction AddGridAction { get { return _addGridAction; } set { _addGridAction = value; } }

        /// <summary>
        /// Also raises TablesName, because that getter returns an empty string whenever table
        /// selection is turned off.
        /// </summary>
        public bool CanSelectTable
        {
            get { return _canSelectTable; }
            set
            {
                if (_canSelectTable != value)
                {
                    _canSelectTable = value;
                    OnPropertyChanged("CanSelectTable");
                    OnPropertyChanged("TablesName");
                }
            }
        }

        public bool SupportHierarchical
        {
            get { return _supportHierarchical; }
            set
            {
                if (_supportHierarchical != value)
                {
                    _supportHierarchical = value;
                    OnPropertyChanged("SupportHierarchical");
                }
            }
        }

        /// <summary>
        /// The setter compares against the stored name rather than the getter, so a name can still
        /// be set while CanSelectTable is false and will appear once selection is re-enabled.
        /// </summary>
        public string TablesName
        {
            get { return _canSelectTable ? _tablesName : string.Empty; }
            set
            {
                if (_tablesName != value)
                {
                    _tablesName = value;
                    OnPropertyChanged("TablesName");
                }
            }
        }

        /// <summary>
        /// Order matters: the old grid is hidden before the field changes, and the new one is shown
        /// after. SetTableInUse then runs on the new grid before the derived hook. Setting the same
        /// grid again does nothing.
        /// </summary>
        public HierarchicalDataGridViewModel SelectedGrid
        {
            get { return _selectedGrid; }
            set
            {
                if (_selectedGrid != value)
                {
                    SetSelectedGridVisibility(false);
                    _selectedGrid = value;
                    SetSelectedGridVisibility(true);
                    OnPropertyChanged("SelectedGrid");
                    SetTableInUse();
                    SelectedGridPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Null-safe, so the first selection (with no previous grid) and clearing the selection
        /// both work.
        /// </summary>
        protected void SetSelectedGridVisibility(bool visible)
        {
            if (_selectedGrid != null)
                _selectedGrid.Visibility = visible;
        }

        /// <summary>
        /// Default hook; it reports no change unless overridden.
        /// </summary>
        protected virtual bool SelectedGridChanged()
        {
            return false;
        }

        public virtual void SelectedGridPropertiesChanged() {}

        /// <summary>
        /// Yields null when there is no parent, and callers treat that as having no model to
        /// update.
        /// </summary>
        protected ManagementModel ManagementModel
        {
            get { return _parent == null ? null : _parent.Model; }
        }

        protected string ExtendedTypeName(Type type)
        {
            return ManagementModel == null ? ManagementModel.TypeNameShort(type) : _parent.Model.ExtendedTypeNameShort(type);
        }

        /// <summary>
        /// Does nothing unless a grid is selected, a model exists and the grid has at least one
        /// type.
        /// </summary>
        public void SetTableInUse()
        {
            if (_selectedGrid != null && ManagementModel != null)
            {
                Type type = _selectedGrid.Types.FirstOrDefault();

                if (type != null)
                {
                    string extendedTypeName = _parent.Model.ExtendedTypeNameShort(type);

                    // A table is created under the grid name if the model lacks one, as after a
                    // load, so the selected grid's records always reach the model. When the grid
                    // name differs from the extended type name, the same table is registered
                    // under the extended name too.
                    // Whether a table is used or base is decided by the first type's name
                    // starting with "Used".
                    if (_selectedGrid.Types.First().Name.StartsWith("Used"))
                    {
                        if (!_parent.Model.UsedObjectTables.ContainsKey(_selectedGrid.Name))
                            _parent.Model.UsedObjectTables.Add(new List<UsedBaseModel>(), _selectedGrid.SelectedType, _selectedGrid.Name, true);

                        if (_selectedGrid.Name != extendedTypeName)
                            _parent.Model.UsedObjectTables[extendedTypeName] = _parent.Model.UsedObjectTables[_selectedGrid.Name];
                    }
                    else
                    {
                        if (!_parent.Model.BaseObjectTables.ContainsKey(_selectedGrid.Name))
                            _parent.Model.BaseObjectTables.Add(new List<BaseModel>(), _selectedGrid.SelectedType, _selectedGrid.Name, true);

                        if (_selectedGrid.Name != extendedTypeName)
                        {
                            _parent.Model.BaseObjectTables[extendedTypeName] = _parent.Model.BaseObjectTables[_selectedGrid.Name];

                            // Only the base branch pushes the new name on to dependent tables,
                            // using one record of that table as a sample.
                            UpdatePossibleNamesInUsingTables(extendedTypeName, _parent.Model.BaseObjectTables[extendedTypeName]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the table's last record as the sample or, if the table is empty, a fresh instance
        /// of its type, which needs a parameterless constructor. If that instance is not a
        /// BaseModel, the cast yields null and the parent is not called.
        /// </summary>
        public void UpdatePossibleNamesInUsingTables(string name, TableModel<BaseModel> table)
        {
            if (table != null && table.List != null)
            {
                BaseModel model = table.List.LastOrDefault() ?? Activator.CreateInstance(table.Type) as BaseModel;

                if (model != null)
                    _parent.UpdateBase(model);
            }
        }

        /// <summary>
        /// Default factory used by InitGrid when the caller supplies none.
        /// </summary>
        protected static HierarchicalDataGridViewModel NewGrid(System.Collections.IEnumerable records, Type type, IEnumerable<string> columnsToSkip = null, ColumnsMode mode = ColumnsMode.AllProperties, ResourceManager manager = null)
        {
            return new HierarchicalDataGridViewModel(records, type, columnsToSkip, mode, manager);
        }

        /// <summary>
        /// Prefers a grid restored from a saved layout file named "&lt;key&gt;Models.&lt;type
        /// name&gt;.&lt;extension&gt;", and only builds a new grid over the table's list with all
        /// properties as columns when that yields null. Either way the grid takes the table key as
        /// its name and "Name" as its first column, and is hooked to the main view model's change
        /// tracking before being added.
        /// </summary>
        public HierarchicalDataGridViewModel InitGrid(KeyValuePair<string, TableModel<BaseModel>> baseObject, MainDatabaseViewModel main, bool notify = true, NewViewModel newModel = null, ResourceManager manager = null)
        {
            string name = baseObject.Key;

            HierarchicalDataGridViewModel grid = HierarchicalDataGridViewModel.Deserialize(name + "Models." + baseObject.Value.Type.Name + "." + HierarchicalDataGridViewModel.DefaultFileExtension, baseObject.Value.Type);
            if (grid == null)
            {
                if (newModel == null)
                    newModel = NewGrid;

                grid = newModel(baseObject.Value.List, baseObject.Value.Type, manager: manager);
            }

            grid.Name = name;
            grid.FirstColumnName = "Name";
            main.SetModelChanges(grid);
            AddGrid(grid, notify);

            return grid;
        }

        /// <summary>
        /// Skips tables whose list is null, and adds each grid without notification. The default
        /// selection is then set once, after all grids exist.
        /// </summary>
        public void InitGrids(TablesDictionary<BaseModel> baseModels, MainDatabaseViewModel main, NewViewModel newModel = null, ResourceManager manager = null)
        {
            foreach (var baseObject in baseModels.Where((item) => item.Value.List != null))
                InitGrid(baseObject, main, false, newModel, manager);

            SetDefaultSelection();
        }

        /// <summary>
        /// Works like the base overload, but the layout file name is prefixed with "Used", "Name"
        /// is always skipped as a column, and "UsedName" is the first column. A list passed as
        /// columnsToSkip is changed in place by the Add.
        /// </summary>
        public HierarchicalDataGridViewModel InitGrid(KeyValuePair<string, TableModel<UsedBaseModel>> usedObject, MainDatabaseViewModel main, List<string> columnsToSkip = null, bool notify = true, NewViewModel newModel = null, ResourceManager manager = null)
        {
            if (columnsToSkip == null)
                columnsToSkip = new List<string>() { "Name" };
            else
                columnsToSkip.Add("Name");

            string name = usedObject.Key;

            HierarchicalDataGridViewModel grid = HierarchicalDataGridViewModel.Deserialize("Used" + name + "Models." + usedObject.Value.Type.Name + "." + HierarchicalDataGridViewModel.DefaultFileExtension, usedObject.Value.Type);
            if (grid == null)
            {
                if (newModel == null)
                    newModel = NewGrid;

                grid = newModel(usedObject.Value.List, usedObject.Value.Type, columnsToSkip, ColumnsMode.SkipColumns, manager);
            }

            grid.Name = name;
            grid.FirstColumnName = "UsedName";

            main.SetModelChanges(grid);
            AddGrid(grid, notify);

            return grid;
        }

        /// <summary>
        /// The same columnsToSkip list is handed to every InitGrid call.
        /// </summary>
        public void InitGrids(TablesDictionary<UsedBaseModel> usedModels, MainDatabaseViewModel main, List<string> columnsToSkip = null, NewViewModel newModel = null, ResourceManager manager = null)
        {
            foreach (var usedObject in usedModels.Where(item => item.Value.List != null))
                InitGrid(usedObject, main, columnsToSkip, false, newModel, manager);

            SetDefaultSelection();
        }

        /// <summary>
        /// The derived collection stores the grid first, so the callback sees a grid that is
        /// already registered.
        /// </summary>
        public void AddGrid(HierarchicalDataGridViewModel grid, bool notify = true, string name = null)
        {
            AddGridInner(grid, notify, name);

            if (_addGridAction != null)
                _addGridAction(grid);
        }

        /// <summary>
        /// Grids with no type are not saved. For a used grid named "Parts" of type PartModel, the
        /// entries are "UsedParts.PartModel.&lt;ext&gt;", then the same name plus ".settings", then
        /// plus ".hierarchy". Load depends on this creation order.
        /// </summary>
        public void SaveGrid(HierarchicalDataGridViewModel dataGrid, ZipArchive zipArchive, bool used)
        {
            Type type = dataGrid.Types.FirstOrDefault();
            if (type != null)
            {
                string typeName = type.Name;
                string fileName = (used ? "Used" : "") + dataGrid.Name + "." + typeName + "." + dataGrid.FileExtension;
                ZipArchiveEntry baseFile = zipArchive.CreateEntry(fileName);
                using (Stream stream = baseFile.Open())
                    dataGrid.SerializeRecords(stream);

                ZipArchiveEntry columnsFile = zipArchive.CreateEntry(fileName + ".settings");
                using (Stream stream = columnsFile.Open())
                    dataGrid.SerializeColumns(stream);

                ZipArchiveEntry hierarchyFile = zipArchive.CreateEntry(fileName + ".hierarchy");
                using (Stream stream = hierarchyFile.Open())
                    dataGrid.SerializeHierarchy(stream);
            }
        }

        /// <summary>
        /// Returns true only when no grid was added. Clearing happens first by default, so passing
        /// clear as false merges the loaded grids into the existing ones.
        /// </summary>
        public bool Load<T>(MainDatabaseViewModel main, ZipArchive zipArchive, bool loadBase, bool loadUsed, TablesDictionary<T> models, bool clear = true) where T : BaseModel
        {
            bool result = true;

            if (clear)
                Clear();

            // Entries are read as triples (records, settings, hierarchy), so the archive must hold
            // exactly the layout SaveGrid writes. Only every third entry is tested against the
            // used/base filters.
            for (int i = 0; i < zipArchive.Entries.Count; i += 3)
            {
                ZipArchiveEntry entry = zipArchive.Entries[i];
                if (((loadUsed && entry.Name.StartsWith("Used")) || (loadBase && !entry.Name.StartsWith("Used"))))
                {
                    IEnumerable<object> records = null;
                    IEnumerable<string> columnsNames = null;

                    using (Stream stream = entry.Open())
                        records = HierarchicalDataGridViewModel.DeserializeRecords(stream);

                    if (records != null)
                    {
                        // The column settings are deserialized from an in-memory copy that is
                        // rewound to the start, not from the zip entry stream itself.
                        using (Stream stream = zipArchive.Entries[i + 1].Open())
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            memoryStream.Seek(0, SeekOrigin.Begin);

                            columnsNames = HierarchicalDataGridViewModel.DeserializeColumns(memoryStream).Select((item) => item.Name);
                        }

                        Type type = null;

                        // The grid type comes from the first record's runtime type. An empty
                        // record set falls back to the first model table whose type name appears
                        // in the entry name, and the grid is skipped if neither is found.
                        object obj = records.FirstOrDefault();
                        if (obj != null)
                        {
                            type = obj.GetType();
                        }
                        else
                        {
                            var table = models.FirstOrDefault(item => entry.Name.Contains(item.Value.Type.Name));
                            if (table.Value != null)
                                type = table.Value.Type;
                        }

                        if (type != null)
                        {
                            HierarchicalDataGridViewModel grid = null;
                            // Cuts the entry name at its second-to-last dot. For example,
                            // "Parts.PartModel.xml" gives "Parts".
                            string gridName = entry.Name.Remove(entry.Name.LastIndexOf('.', entry.Name.LastIndexOf('.') - 1));
                            if (loadUsed && entry.Name.StartsWith("Used"))
                            {
                                grid = new HierarchicalDataGridViewModel(null, type, columnsNames);
                                // The grid name is the entry name less its ".<type name>.<extension>"
                                // ending and its leading "Used". For "UsedRacks.Gear.UsedGearModel.xml"
                                // this gives "Racks.Gear".
                                grid.Name = gridName.Substring("Used".Length);
                            }
                            else if (loadBase)
                            {
                                grid = new HierarchicalDataGridViewModel(null, type, columnsNames);
                                grid.Name = gridName;
                            }

                            if (grid != null)
                            {
                                // Change tracking is attached before the records are added, and
                                // the hierarchy is applied after them, from the third entry of the
                                // triple.
                                main.SetModelChanges(grid);
                                grid.AddRecords(records);
                                using (Stream stream = zipArchive.Entries[i + 2].Open())
                                    HierarchicalDataGridViewModel.DeserializeHierarchy(stream, grid);
                                AddGrid(grid, false);

                                result = false;
                            }
                        }

                    }
                }
            }

            SetDefaultSelection();

            return result;
        }

        /// <summary>
        /// Accumulates into the caller's flag, which is only ever cleared here. This lets several
        /// collections be checked in turn and the messages combined before anything is shown.
        /// </summary>
        public void Validate(ref string message, ref bool result)
        {
            foreach (var grid in AllGrids)
            {
                string name = grid.Name;
                bool valid = grid.ValidateProcess(ref message, name);
                result &= valid;
            }
        }

        /// <summary>
        /// Validates every grid. If any fails, it appends the footer to the collected messages and
        /// shows a single error box.
        /// </summary>
        public bool Validate()
        {
            bool result = true;

            string message = null;
            foreach (var grid in AllGrids)
            {
                string name = grid.Name;
                bool valid = grid.ValidateProcess(ref message, name);
                result &= valid;
            }

            if (!result)
            {
                message += Environment.NewLine + Environment.NewLine + Texts.ErrorMessageFooter;
                System.Windows.MessageBox.Show(message, Texts.ErrorCaption, System.Windows.MessageBoxButton.OK);
            }

            return result;
        }

        public void UpdateName(IEnumerable<RowViewModel> rows)
        {
            foreach (RowViewModel row in rows)
                this.SetParamValue(row, "Name");
        }

        /// <summary>
        /// The models only decide whether anything runs: if the first model is non-null, every row
        /// of the selected grid has its "Name" value refreshed, walking from the last row to the
        /// first.
        /// </summary>
        public void UpdateName(IEnumerable<object> models)
        {
            if (models != null)
            {
                object model = models.FirstOrDefault();
                if (model != null)
                {
                    var grid = SelectedGrid;
                    if (grid != null && grid.Items != null)
                    {
                        for (int i = grid.Items.Count - 1; i >= 0; i--)
                        {
                            var row = grid.Items[i];
                            if (row != null)
                                this.SetParamValue(row, "Name");
                        }
                    }
                }
            }
        }

        public void UpdateName(RowViewModel row)
        {
            if (row != null)
                this.SetParamValue(row, "Name");
        }

        /// <summary>
        /// Refreshes the last row of the selected grid whose model is this object or, if there is
        /// none, the grid's last row.
        /// </summary>
        public void UpdateName(object model)
        {
            if (model != null)
            {
                var grid = SelectedGrid;
                if (grid != null && grid.Items != null)
                {
                    RowViewModel row = grid.Items.LastOrDefault((item) => item.Model == model) ?? grid.Items.LastOrDefault();

                    if (row != null)
                        this.SetParamValue(row, "Name");
                }
            }
        }

        /// <summary>
        /// Does nothing when hierarchical support is off. For each row, it finds every typed
        /// collection parameter whose type name ends with the given type's name and refreshes
        /// "UsedName" in that nested grid. Every element of grids must be a
        /// HierarchicalDataGridViewModel for the foreach cast.
        /// </summary>
        protected void UpdateChildNames(IEnumerable<DataGridViewModel> grids, Type type)
        {
            if (_supportHierarchical && grids != null)
            {
                foreach (HierarchicalDataGridViewModel grid in grids)
                {
                    foreach (RowViewModel row in grid.Items)
                    {
                        IEnumerable<ParameterTypedCollectionViewModel> parameters = row.Parameters.Values.OfType<ParameterTypedCollectionViewModel>();
                        foreach (var parameter in parameters.Where((item) => item.Type.Name.EndsWith(type.Name)))
                            SetAllParamPartNames(parameter.Collection);
                    }
                }
            }
        }

        public void SetAllParamPartNames(DataGridViewModel grid)
        {
            foreach (RowViewModel row in grid.Items)
                this.SetParamValues(row, "UsedName");
        }

        /// <summary>
        /// Nothing happens if the named parameter lookup yields null. Otherwise the parameter and
        /// the row's model go to the overload that takes a parameter.
        /// </summary>
        public void SetParamValues(RowViewModel row, string name)
        {
            ParameterViewModel param = row.Parameters[name];
            if (param != null)
                SetParamValues(param, row.Model);
        }

        public void SetParamValue(RowViewModel row, string name)
        {
            ParameterViewModel param = row.Parameters[name];
            if (param != null)
                SetParamValue(param, row.Model);
        }

        /// <summary>
        /// Matches by name and removes only the first grid with that name.
        /// </summary>
        protected static void RemoveSameGrid(ObservableCollection<HierarchicalDataGridViewModel> grids, HierarchicalDataGridViewModel grid)
        {
            var sameGrid = grids.FirstOrDefault((item) => item.Name == grid.Name);
            if (sameGrid != null)
                grids.Remove(sameGrid);
        }

        /// <summary>
        /// Returns whatever the parameterless DeleteTable reports for the given grid.
        /// </summary>
        public bool DeleteTable(HierarchicalDataGridViewModel grid, bool removeFromModel = false)
        {
            bool result = false;

            // The selection is switched so that the parameterless DeleteTable acts on the given
            // grid, then restored, unless the previous selection was the grid just deleted. Each
            // switch raises the selection notifications.
            var prevGrid = SelectedGrid;

            SelectedGrid = grid;
            result = DeleteTable(removeFromModel);

            if (prevGrid != grid)
                SelectedGrid = prevGrid;

            return result;
        }
    }
}
