/*
 * Connects a ManagementModel that holds two families of tables, base tables and used tables, to
 * two TablesCollectionViewModel collections that show them as grids. The constructor creates the
 * save and load commands, then calls the subclass's InitTables, which must assign BaseTables and
 * UsedTables, and then SetGrids fills both from the model. Grids passed to SetModelChanges call
 * back into ModelsAdd, ModelsDelete and ModelUpdate, which apply row edits to the model and then
 * refresh references and names across the tables. Save and Load write or read both collections as
 * entries of one zip archive, and the public Save overloads validate first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using AutoDataGrid.ViewModels;
using DataBaseCore;
using MainDataBaseControl.Resources;
using System.IO.Compression;
using System.Resources;
using System.Reflection;

namespace MainDataBaseControl.ViewModels
{
    public abstract class MainDatabaseViewModel : SelectableViewModel
    {
        /// <summary>
        /// One flag backs CanSaveLoad, CanSave and CanLoad, so all three always report the same
        /// value.
        /// </summary>
        protected bool _canSaveLoad = true;
        protected ManagementModel _model;
        protected TablesCollectionViewModel _baseTables;
        protected TablesCollectionViewModel _usedTables;
        protected CommandHelper _saveCommand;
        protected CommandHelper _loadCommand;
        /// <summary>
        /// Stored without a leading dot, because the dialog filters and DefaultExt below add their
        /// own "*." and dot handling.
        /// </summary>
        protected static string _fileExtension = "zip";

        static MainDatabaseViewModel()
        {
            // The static constructor runs once, before the first instance is created, so every
            // used-model template shares this localized custom name.
            UsedBaseModelTemplate<string>.CustomName = Strings.Custom;
        }

        /// <summary>
        /// Order matters: _model must be set before SetGrids reads its tables. InitTables is
        /// abstract and runs here, before the subclass constructor body, so a subclass's InitTables
        /// cannot rely on anything its own constructor sets.
        /// </summary>
        protected MainDatabaseViewModel(ManagementModel model, ResourceManager manager = null, NewViewModel viewModel = null,
            List<string> columnsToSkip = null)
        {
            _model = model;
            // The commands always go through a file dialog and always cover both base and used
            // tables, unlike the method defaults, which cover only base tables.
            _saveCommand = new CommandHelper(obj => Save(true, true), null);
            _loadCommand = new CommandHelper(obj => Load(true, true), null);
            InitTables(manager);
            SetGrids(manager, viewModel, columnsToSkip);
        }

        public ManagementModel Model
        {
            get { return _model; }
        }

        public TablesCollectionViewModel BaseTables
        {
            get { return _baseTables; }
            set
            {
                if (_baseTables != value)
                {
                    _baseTables = value;
                    OnPropertyChanged("BaseTables");
                }
            }
        }

        public TablesCollectionViewModel UsedTables
        {
            get { return _usedTables; }
            set
            {
                if (_usedTables != value)
                {
                    _usedTables = value;
                    OnPropertyChanged("UsedTables");
                }
            }
        }

        public CommandHelper SaveCommand
        {
            get { return _saveCommand; }
            set { _saveCommand = value; }
        }

        public CommandHelper LoadCommand
        {
            get { return _loadCommand; }
            set { _loadCommand = value; }
        }

        public static string FileExtension
        {
            get { return _fileExtension; }
        }

        public abstract void InitTables(ResourceManager manager = null);

        public void SetGrids(ResourceManager manager = null, NewViewModel viewModel = null,
            List<string> columnsToSkip = null)
        {
            // Only the used tables take columnsToSkip; base grids always show every column.
            BaseTables.InitGrids(_model.BaseObjectTables, this, viewModel, manager);
            UsedTables.InitGrids(_model.UsedObjectTables, this, columnsToSkip, viewModel, manager);
        }

        public bool CanSaveLoad
        {
            get { return _canSaveLoad; }
            set
            {
                if (_canSaveLoad != value)
                {
                    _canSaveLoad = value;
                    OnPropertyChanged("CanSaveLoad");
                    // CanSave and CanLoad only mirror the flag, so bound views need their change
                    // notifications raised here as well.
                    OnPropertyChanged("CanSave");
                    OnPropertyChanged("CanLoad");
                }
            }
        }

        public bool CanSave
        {
            get { return _canSaveLoad; }
        }

        public bool CanLoad
        {
            get { return _canSaveLoad; }
        }

        public void RemoveDefaults(bool removeBase = true, bool removeUsed = true, bool removeFromModel = false)
        {
            if (removeBase)
            {
                BaseTables.RemoveDefaults(removeFromModel);
            }
            if (removeUsed)
            {
                UsedTables.RemoveDefaults(removeFromModel);
            }
        }

        /// <summary>
        /// The shared message and result are passed by reference to each collection in turn, so
        /// both are always checked and a single message box can report problems from both.
        /// </summary>
        public bool Validate()
        {
            bool result = true;
            string message = null;

            BaseTables.Validate(ref message, ref result);
            UsedTables.Validate(ref message, ref result);

            if (!result)
            {
                message = message + Environment.NewLine + Environment.NewLine + AutoDataGrid.Resources.Texts.ErrorMessageFooter;
                System.Windows.MessageBox.Show(message, AutoDataGrid.Resources.Texts.ErrorCaption, MessageBoxButton.OK);
            }
            return result;
        }

        /// <summary>
        /// Null or empty file names do nothing. No validation happens here; the public Save
        /// overloads validate before calling it. The base and used collections receive different
        /// flags when they write into the same archive.
        /// </summary>
        protected void SaveInner(string fileName, bool saveBase = true, bool saveUsed = false)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // FileMode.Create overwrites an existing file. The inner archive is disposed
                // before the stream, so the zip is finished before the file closes.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Create))
                {
                    if (saveBase)
                    {
                        BaseTables.Save(archive, false);
                    }
                    if (saveUsed)
                    {
                        UsedTables.Save(archive, true);
                    }
                }
            }
        }

        /// <summary>
        /// With the defaults only base tables are written; if validation fails, nothing is written
        /// and the file is left untouched.
        /// </summary>
        public void Save(string fileName, bool saveBase = true, bool saveUsed = false)
        {
            if (Validate())
            {
                SaveInner(fileName, saveBase, saveUsed);
            }
        }

        public void Save(bool saveBase = true, bool saveUsed = false)
        {
            if (Validate())
            {
                // If validation fails, the dialog is never shown. Cancelling the dialog writes
                // nothing.
                SaveFileDialog dialog = new SaveFileDialog();
                // With the extension "zip" this gives "<binary label> (*.zip)|*.zip|<all label>
                // (*.*)|*.*": two filter entries, each a display text and a pattern.
                dialog.Filter = Resources.Strings.DataBaseBinaryFiles + " (*." + _fileExtension + ")|*." + _fileExtension +
                                "|" + Resources.Strings.AllFiles + " (*.*)|*.*";
                dialog.DefaultExt = _fileExtension;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SaveInner(dialog.FileName, saveBase, saveUsed);
                }
            }
        }

        public void Load(string fileName, bool loadBase = true, bool loadUsed = false)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(fileName))
                {
                    // The tables asked for are cleared once the archive is open, so loaded tables
                    // do not mix with earlier ones and a file that can't be read changes nothing.
                    _model.Clear(loadBase, loadUsed);
                    // Used tables are read before base tables. A collection's grids are rebuilt
                    // from the model only when its Load returns true.
                    if (loadUsed && UsedTables.Load<UsedBaseModel>(this, archive, false, true, _model.UsedObjectTables, true))
                    {
                        UsedTables.InitGrids(_model.UsedObjectTables, this, null, null, null);
                    }
                    if (loadBase && BaseTables.Load<BaseModel>(this, archive, true, false, _model.BaseObjectTables, true))
                    {
                        BaseTables.InitGrids(_model.BaseObjectTables, this, null, null);
                    }

                }
            }
        }

        public void Load(bool loadBase = true, bool loadUsed = false)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Same filter and default extension as the save dialog, so saved files show up by
            // default.
            dialog.Filter = Resources.Strings.DataBaseBinaryFiles + " (*." + _fileExtension + ")|*." + _fileExtension +
                            "|" + Resources.Strings.AllFiles + " (*.*)|*.*";
            dialog.DefaultExt = _fileExtension;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Load(dialog.FileName, loadBase, loadUsed);
            }
        }

        /// <summary>
        /// name is the property that changed on the row's model. Rows whose model is not a
        /// BaseModel, and null rows, are ignored. The flags default to public instance and static
        /// fields and are passed on to the row refresh.
        /// </summary>
        public void ModelUpdate(RowViewModel row, string name, bool updateName = true, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField)
        {
            if (row != null)
            {
                BaseModel model = row.Model as BaseModel;
                if (model != null)
                {
                    if (model is UsedBaseModel)
                    {
                        UsedBaseModel usedModel = model as UsedBaseModel;
                        if (name != "UsedName" && name != null)
                        {
                            // Because of short-circuiting, MakeNameCustom runs only when
                            // IsNameUpdate is false; the UsedName cell is refreshed when either
                            // check holds.
                            if (updateName && (usedModel.IsNameUpdate() || usedModel.MakeNameCustom(name, _model)))
                            {
                                row.UpdateRow("UsedName", flags);
                            }
                        }
                        if (name == "UsedName" || model.NeedsUpdate())
                        {
                            // The name-update flag is raised only while the whole row is
                            // refreshed, then lowered again, so that later edits go back through
                            // the checks above.
                            usedModel.SetNameUpdate(true);
                            row.UpdateRow(flags, true);
                            usedModel.SetNameUpdate(false);
                        }
                    }
                    else
                    {
                        // A base model's references are updated only when its Name changes; when
                        // UpdateBase reports a change, the row's Name parameter is re-read from
                        // the model.
                        if (name == "Name" && UpdateBase(model))
                        {
                            ParameterViewModel p = row.Parameters["Name"];
                            TablesCollectionViewModel.SetParamValue(p, row.Model);
                        }
                        if (model.NeedsUpdate())
                        {
                            row.UpdateRow(flags, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null model is not a UsedBaseModel, so it gets the selected base grid's name.
        /// </summary>
        public string GetName(object model)
        {
            if (!(model is UsedBaseModel))
            {
                return BaseTables.SelectedGrid.Name;
            }
            return UsedTables.SelectedGrid.Name;
        }

        /// <summary>
        /// The grid is selected before AddModel so the model is added to that grid's table. Names
        /// are updated only when the add succeeds, but UpdateBase runs either way. If _model is
        /// null, nothing changes and the result is false.
        /// </summary>
        public bool ModelsAdd(RowViewModel row)
        {
            bool result = false;

            if (_model != null)
            {
                SetSelectedGrid(row);
                if (result = _model.AddModel(row.Model))
                {
                    UpdateName(row);
                }
                UpdateBase(row.Model as BaseModel);
            }
            return result;
        }

        public void SetSelectedGrid(RowViewModel row)
        {
            // The parent is cast with "as", so a parent that is not a
            // HierarchicalDataGridViewModel leaves the selected grid null.
            if (row.Model is UsedBaseModel)
            {
                UsedTables.SelectedGrid = row.Parent as HierarchicalDataGridViewModel;
            }
            else
            {
                BaseTables.SelectedGrid = row.Parent as HierarchicalDataGridViewModel;
            }
        }

        public bool ModelsAddRange(IEnumerable<RowViewModel> rows)
        {
            bool result = false;
            // As in ModelsAdd, the rows' grid is selected first, so that the type's table is that
            // grid's table.
            if (rows.Any())
                SetSelectedGrid(rows.First());
            // This is a deferred query: AddModels and FirstOrDefault each re-enumerate rows. For
            // an empty sequence, UpdateBase receives null and does nothing.
            var models = rows.Select(item => item.Model);
            if (result = _model.AddModels(models))
            {
                UpdateName(rows);
            }
            // Only the first model's references are refreshed, so all rows are treated as
            // belonging to one table.
            UpdateBase(models.FirstOrDefault() as BaseModel);
            return result;
        }

        public bool ModelsDelete(RowViewModel row)
        {
            bool result = false;

            if (_model != null)
            {
                // The table name is taken from the row's parent grid, or null when the row has no
                // parent. Names are refreshed whether or not the removal succeeded.
                result = _model.RemoveModel(row.Model, row.Parent != null ? row.Parent.Name : null);
                UpdateNames(row.Model);
            }
            return result;
        }

        public bool ModelsDeleteRange(IEnumerable<RowViewModel> rows)
        {
            bool result = false;

            if (rows != null)
            {
                var models = rows.Select(item => item.Model);
                if (_model != null)
                {
                    var row = rows.FirstOrDefault();
                    // The table name comes from the first row and the name refresh uses the last
                    // model. A null rows sequence returns false without touching the model.
                    result = result || _model.RemoveModels(models, row != null && row.Parent != null ? row.Parent.Name : null);
                    UpdateNames(models.LastOrDefault());
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when a base model's UpdateReferences reports a change; a used model
        /// always gives false. Null gives false.
        /// </summary>
        public bool UpdateBase(BaseModel model)
        {
            bool result = false;

            if (model != null)
            {
                if (model is UsedBaseModel)
                {
                    // For a used model, the base table stored under its extended type name is
                    // looked up, and used names are refreshed from that table's last entry; when
                    // the lookup gives null, nothing is refreshed.
                    string key = model.ExtendedTypeName();
                    var baseTable = Model.BaseObjectTables[key];
                    if (baseTable != null)
                    {
                        UpdateNames(baseTable.List.LastOrDefault());
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    result = model.UpdateReferences(_model, null);
                    UpdateNames(model);
                }
            }
            return result;
        }

        /// <summary>
        /// UpdateNames always goes to the used tables, while the UpdateName overloads below always
        /// go to the base tables.
        /// </summary>
        public void UpdateNames(object model)
        {
            UsedTables.UpdateNames(model);
        }

        public void UpdateName(IEnumerable<RowViewModel> rows)
        {
            BaseTables.UpdateName(rows);
        }

        public void UpdateName(IEnumerable<object> models)
        {
            BaseTables.UpdateName(models);
        }

        public void UpdateName(RowViewModel row)
        {
            BaseTables.UpdateName(row);
        }

        public void UpdateName(object model)
        {
            BaseTables.UpdateName(model);
        }

        /// <summary>
        /// Add callbacks run after the grid adds rows and delete callbacks run before it removes
        /// them, so ModelsDelete can still read each row's parent grid.
        /// </summary>
        public void SetModelChanges(DataGridViewModel grid)
        {
            grid.ModelsAddAfter = ModelsAdd;
            grid.ModelsAddRangeAfter = ModelsAddRange;
            grid.ModelsDeleteBefore = ModelsDelete;
            grid.ModelsDeleteRangeBefore = ModelsDeleteRange;
            grid.ModelUpdateInner = ModelUpdate;
        }

        /// <summary>
        /// name is passed by value, so any change Model.InitBaseGrid makes to it stays local; the
        /// caller gets the resulting table key instead.
        /// </summary>
        public string InitBaseGrid(string name, Type type, IList<BaseModel> models, NewViewModel newModel = null,
            ResourceManager manager = null, bool supportHierarchical = true)
        {
            var result = Model.InitBaseGrid(ref name, type, models, supportHierarchical);
            BaseTables.InitGrid(result, this, true, newModel, manager);
            return result.Key;
        }

        public void InitBaseGrid(string name, Type type, ref IList<BaseModel> models, NewViewModel newModel = null,
            ResourceManager manager = null, bool supportHierarchical = true)
        {
            var result = Model.InitBaseGrid(ref name, type, models, supportHierarchical);
            BaseTables.InitGrid(result, this, true, newModel, manager);
            // After the call, models refers to the list held by the model's table, which can
            // differ from the list passed in.
            models = result.Value.List;
        }

        public string InitUsedGrid(string name, Type type, IList<UsedBaseModel> models,
            List<string> columnsToSkip = null, NewViewModel newModel = null, ResourceManager manager = null, bool supportHierarchical = true)
        {
            var result = Model.InitUsedGrid(ref name, type, models, supportHierarchical);
            UsedTables.InitGrid(result, this, columnsToSkip, true, newModel, manager);
            return result.Key;
        }

        /// <summary>
        /// Here name is passed by reference, so the caller also sees any change Model.InitUsedGrid
        /// makes to it.
        /// </summary>
        public void InitUsedGrid(ref string name, Type type, ref IList<UsedBaseModel> models,
            List<string> columnsToSkip = null, NewViewModel newModel = null, ResourceManager manager = null, bool supportHierarchical = true)
        {
            var result = Model.InitUsedGrid(ref name, type, models, supportHierarchical);
            UsedTables.InitGrid(result, this, columnsToSkip, true, newModel, manager);
            models = result.Value.List;
        }

        /// <summary>
        /// MakeKey can change name through the ref parameter before building the key from name and
        /// type; a missing grid is returned as whatever Grid gives for that key.
        /// </summary>
        public HierarchicalDataGridViewModel GetBaseTable(string name, Type type)
        {
            string key = _model.MakeKey(ref name, type);
            return BaseTables.Grid(key);
        }

        /// <summary>
        /// On a forced reset, the existing grid is deleted and result is set to null, so the caller
        /// rebuilds the grid from the table it was given.
        /// </summary>
        protected void ResetBaseTable(bool forceReset, ref HierarchicalDataGridViewModel result)
        {
            if (forceReset && result != null)
            {
                _baseTables.DeleteTable(result, false);
                result = null;
            }
        }

        /// <summary>
        /// Get-or-create: an existing grid is returned unchanged unless forceReset is true, in
        /// which case it is rebuilt from table.
        /// </summary>
        public HierarchicalDataGridViewModel GetBaseTable(string name, Type type, KeyValuePair<string, TableModel<BaseModel>> table,
            bool forceReset = false, NewViewModel newModel = null, ResourceManager manager = null)
        {
            string key = _model.MakeKey(ref name, type);
            HierarchicalDataGridViewModel result = _baseTables.Grid(key);
            ResetBaseTable(forceReset, ref result);
            if (result == null)
            {
                result = _baseTables.InitGrid(table, this, true, newModel, manager);
            }
            return result;
        }

        /// <summary>
        /// A new grid is built only after Model.InitBaseGrid has created the matching table in the
        /// model from the given list.
        /// </summary>
        public HierarchicalDataGridViewModel GetBaseTable(string name, Type type, IList<BaseModel> table,
            bool forceReset = false, NewViewModel newModel = null, ResourceManager manager = null, bool supportHierarchical = true)
        {
            string key = _model.MakeKey(ref name, type);
            HierarchicalDataGridViewModel result = _baseTables.Grid(key);
            ResetBaseTable(forceReset, ref result);
            if (result == null)
            {
                result = _baseTables.InitGrid(Model.InitBaseGrid(ref name, type, table, supportHierarchical), this, true, newModel, manager);
            }
            return result;
        }

        public HierarchicalDataGridViewModel GetUsedTable(string name, Type type)
        {
            string key = _model.MakeKey(ref name, type);
            return _usedTables.Grid(key);
        }

        protected void ResetUsedTable(bool forceReset, ref HierarchicalDataGridViewModel result)
        {
            if (forceReset && result != null)
            {
                _usedTables.DeleteTable(result, false);
                result = null;
            }
        }

        /// <summary>
        /// Same get-or-create rule as GetBaseTable, with columnsToSkip applied to a newly built
        /// used grid.
        /// </summary>
        public HierarchicalDataGridViewModel GetUsedTable(string name, Type type, IList<UsedBaseModel> table,
            bool forceReset = false, List<string> columnsToSkip = null, NewViewModel newModel = null, ResourceManager manager = null, bool supportHierarchical = true)
        {
            string key = _model.MakeKey(ref name, type);
            HierarchicalDataGridViewModel result = _usedTables.Grid(key);
            ResetUsedTable(forceReset, ref result);
            if (result == null)
            {
                result = _usedTables.InitGrid(Model.InitUsedGrid(ref name, type, table, supportHierarchical), this, columnsToSkip, true, newModel, manager);
            }
            return result;
        }

        public HierarchicalDataGridViewModel GetUsedTable(string name, Type type,
            KeyValuePair<string, TableModel<UsedBaseModel>> table, 
            bool forceReset = false, List<string> columnsToSkip = null, NewViewModel newModel = null,  ResourceManager manager = null)
        {
            string key = _model.MakeKey(ref name, type);
            HierarchicalDataGridViewModel result = _usedTables.Grid(key);
            ResetUsedTable(forceReset, ref result);
            if (result == null)
            {
                result = _usedTables.InitGrid(table, this, columnsToSkip, true, newModel, manager);
            }
            return result;
        }

        /// <summary>
        /// Steps run in this order: clear both collections, reset the model, let InitTables replace
        /// both collections with new instances, then fill them. The property setters raise change
        /// notifications, so bound views switch to the new collections.
        /// </summary>
        public virtual void ResetDataTables(ResourceManager manager = null, NewViewModel viewModel = null, List<string> columnsToSkip = null)
        {
            _baseTables.Clear();
            _usedTables.Clear();
            Model.ResetDataTables();
            InitTables(manager);
            SetGrids(manager, viewModel, columnsToSkip);
        }

        /// <summary>
        /// If the collection refuses to delete the grid, its records are cleared instead; in both
        /// cases the model's table is removed. The type defaults to the grid's first type.
        /// </summary>
        public void DeleteUsedTable(HierarchicalDataGridViewModel table, Type type = null)
        {
            if (!UsedTables.DeleteTable(table, true))
            {
                table.ClearRecords();
            }
            Model.DeleteTable(table.Name, type ?? table.Types[0]);
        }
    }
}
