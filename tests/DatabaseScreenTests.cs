/*
 * Tests of the database screens built over a PartsManagementModel. The Single form shows one grid
 * per table, and the Variants form groups named tables by category and leaves out the defaults.
 * Tests drive grids, rows and parameter values the way the user interface would, then check both
 * the view models and the model's tables. A row's Parameters are keyed by property name, and
 * setting a Value writes it to the record. SaveAndLoad writes both table collections into one zip
 * archive and loads it into a second screen over a fresh model, so saving and loading are checked
 * from end to end.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using DataBaseCore;
using MainDataBaseControl.ViewModels;
using Xunit;

namespace PartsDatabase.Tests
{
    public class DatabaseScreenTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this model starts empty each
        /// time.
        /// </summary>
        private readonly PartsManagementModel _model = new PartsManagementModel();

        // A model that also registers a named catalogue table beside the type's default one.
        private class BoltsModel : PartsManagementModel
        {
            /// <summary>
            /// The base set-up runs first so the default tables exist; only then is Bolts.Part
            /// added, holding the single record M8.
            /// </summary>
            public override void SetDataTables()
            {
                base.SetDataTables();
                string name = "Bolts";
                InitBaseGrid(ref name, typeof(PartModel), new List<BaseModel> { new PartModel { Name = "M8" } }, true);
            }
        }

        /// <summary>
        /// The UsedName parameter holds a pair: Item1 is the chosen name and Item2 the names on
        /// offer.
        /// </summary>
        private static ValueVariants<string> Choices(RowViewModel row) => (ValueVariants<string>)row.Parameters["UsedName"].Value;

        private static IEnumerable<string> Names(IEnumerable<ColumnViewModel> columns) => columns.Select(item => item.Name);

        /// <summary>
        /// Every part gets the material steel, so used entries have a value to copy.
        /// </summary>
        private void AddParts(params string[] names)
        {
            foreach (var name in names)
                _model.AddModel(new PartModel { Name = name, Material = "steel" });
        }

        [Fact]
        public void SingleFormShowsAGridPerTable()
        {
            AddParts("Bolt");
            _model.AddModel(new UsedPartModel { Name = "Bolt" });
            var screen = new MainDatabaseViewModelSingle(_model);

            // With only the default Part table, the Single form shows one grid, which is also
            // selected and visible.
            var parts = Assert.Single(screen.BaseTables.Grids);
            Assert.Equal("Part", parts.Name);
            Assert.Equal(new[] { "Name", "Weight", "Material" }, Names(parts.Columns));
            Assert.Equal("Bolt", Assert.Single(parts.Items).Parameters["Name"].Value);
            Assert.Same(parts, screen.BaseTables.SelectedGrid);
            Assert.True(parts.Visibility);

            // Used grids lead with the name choices and leave out the name itself.
            var used = Assert.Single(screen.UsedTables.Grids);
            Assert.Equal(new[] { "UsedName", "Weight", "Material", "Count", "Components" }, Names(used.Columns));
            // The grid has no Name column, so the row has no Name parameter and the lookup gives
            // null.
            Assert.Null(used.Items[0].Parameters["Name"]);
            Assert.Equal(new[] { "Bolt" }, Choices(used.Items[0]).Item2);

            // Deleting the default table from the view leaves it and its records in the model.
            Assert.True(screen.BaseTables.DeleteTable());
            Assert.Empty(screen.BaseTables.Grids);
            Assert.Single(_model.BaseObjectTables["Part"].List);
        }

        [Fact]
        public void VariantsFormGroupsTablesByCategoryWithoutTheDefaults()
        {
            // BoltsModel registers both Part and Bolts.Part, and only Bolts.Part is expected on
            // screen under the Part category.
            var model = new BoltsModel();
            var screen = new MainDatabaseViewModelVariants(model);

            var category = Assert.Single(((TablesCollectionViewModelVariants)screen.BaseTables).GridsCollection);
            Assert.Equal(("Part", typeof(PartModel)), (category.CategoryName, category.DataType));
            var bolts = Assert.Single(category.TablesCollection);
            Assert.Equal("Bolts.Part", bolts.Name);
            Assert.Equal("M8", bolts.Items[0].Parameters["Name"].Value);
            Assert.Same(bolts, screen.BaseTables.SelectedGrid);
            // The default table leaves the screen only.
            Assert.True(model.BaseObjectTables.ContainsKey("Part"));

            var used = Assert.Single(((TablesCollectionViewModelVariants)screen.UsedTables).GridsCollection);
            Assert.Equal(typeof(UsedPartModel), used.DataType);
            // Each used type still gets a category, even when it holds no named table.
            Assert.Empty(used.TablesCollection);
        }

        [Fact]
        public void RowsAddedAndDeletedInAGridGoInAndOutOfTheModel()
        {
            var screen = new MainDatabaseViewModelVariants(_model);
            // A new table without arguments is named Part 1, and as the asserts show, it shares
            // the list of the default Part table.
            var grid = ((TablesCollectionViewModelVariants)screen.BaseTables).AddTable();

            // Each new row adds its record to the model as well as to the grid, and the two rows
            // get different names.
            var first = grid.AddRow();
            var second = grid.AddRow();
            Assert.Equal(new[] { first.Model, second.Model }, _model.BaseObjectTables["Part"].List);
            Assert.Same(_model.BaseObjectTables["Part 1"].List, _model.BaseObjectTables["Part"].List);
            Assert.NotEqual(((PartModel)first.Model).Name, ((PartModel)second.Model).Name);
            Assert.Equal(((PartModel)second.Model).Name, second.Parameters["Name"].Value);

            // Deleting a row takes the record out of the model's list as well as the row out of
            // the grid, and ClearRecords below does the same for all rows.
            grid.DeleteRow(first);
            Assert.Equal(new[] { second.Model }, _model.BaseObjectTables["Part"].List);
            Assert.Equal(new[] { second }, grid.Items);

            grid.ClearRecords();
            Assert.Empty(_model.BaseObjectTables["Part"].List);
            Assert.Empty(grid.Items);
        }

        [Fact]
        public void RenamingToATakenNameIsMadeUniqueAndTheUsedChoicesFollow()
        {
            AddParts("Bolt", "Nut");
            _model.AddModel(new UsedPartModel { Name = "Nut" });
            var screen = new MainDatabaseViewModelSingle(_model);
            // Rows follow catalogue order, so index 1 is Nut.
            var nut = screen.BaseTables.Grids[0].Items[1];

            // Bolt is taken, so the record is renamed Bolt 1, and the parameter shows that final
            // name rather than the one typed.
            nut.Parameters["Name"].Value = "Bolt";
            Assert.Equal("Bolt 1", ((PartModel)nut.Model).Name);
            Assert.Equal("Bolt 1", nut.Parameters["Name"].Value);
            // The used entry keeps its name, offered first as it is no longer in the catalogue.
            Assert.Equal(new[] { "Nut", "Bolt", "Bolt 1" }, Choices(screen.UsedTables.Grids[0].Items[0]).Item2);
        }

        [Fact]
        public void PickingAUsedNameCopiesTheMasterAndEditingACopiedValueMakesItCustom()
        {
            AddParts("Bolt");
            var screen = new MainDatabaseViewModelSingle(_model);
            // A new row in the used grid puts its record in the model's default used table and
            // offers every master name.
            var row = screen.UsedTables.Grids[0].AddRow();
            var used = (UsedPartModel)row.Model;
            Assert.Contains(used, _model.UsedObjectTables["Part"].List);
            Assert.Equal(new[] { "Bolt" }, Choices(row).Item2);

            // A name is picked by assigning a new ValueVariantsString that holds the choice and
            // the same list. The entry then copies steel from its master.
            row.Parameters["UsedName"].Value = new ValueVariantsString("Bolt", Choices(row).Item2);
            Assert.Equal("Bolt", used.Name);
            Assert.Equal("steel", row.Parameters["Material"].Value);

            // A value of the used entry's own keeps the link; a changed copy of the master's ends it.
            row.Parameters["Count"].Value = 3;
            Assert.Equal("Bolt", used.Name);
            row.Parameters["Material"].Value = "brass";
            Assert.NotEqual("Bolt", used.Name);
            // The new custom name becomes the chosen value of the row's choices.
            Assert.Equal(used.Name, Choices(row).Item1);
            Assert.Equal("brass", used.Material);
        }

        [Fact]
        public void ComponentListsShowAsNestedGridsThatFollowRenames()
        {
            AddParts("Bolt", "Nut");
            // The Components list of this assembly shows as a nested grid of UsedPartModel rows.
            var assembly = new UsedPartModel { Name = "Nut" };
            assembly.Components.Add(new UsedPartModel { Name = "Bolt" });
            _model.AddModel(assembly);
            var screen = new MainDatabaseViewModelSingle(_model);
            var grid = screen.UsedTables.Grids[0];

            var components = Assert.IsType<ParameterTypedCollectionViewModel>(grid.Items[0].Parameters["Components"]);
            Assert.Equal(typeof(UsedPartModel), components.Type);
            var component = Assert.Single(components.Collection.Items);
            Assert.Contains("UsedName", Names(components.Collection.Columns));

            // A renamed master is offered in the nested grid too.
            screen.BaseTables.Grids[0].Items[0].Parameters["Name"].Value = "Screw";
            // The component keeps the name Bolt, listed first because it is no longer a master,
            // followed by the catalogue names Screw and Nut.
            Assert.Equal(new[] { "Bolt", "Screw", "Nut" }, Choices(component).Item2);

            // A saved hierarchy gives the nested grids their columns, and is written back as read.
            var hierarchy = new MemoryStream();
            var nestedColumns = new List<ColumnViewModel> { new ColumnViewModel { Name = "UsedName" }, new ColumnViewModel { Name = "Count" } };
            // A column that has nested Columns describes the nested grid of the same name; here
            // Components is cut down to UsedName and Count.
            new XmlSerializer(typeof(List<ColumnViewModel>)).Serialize(hierarchy, new List<ColumnViewModel> { new ColumnViewModel { Name = "Components", Columns = nestedColumns } });
            hierarchy.Position = 0;
            // Applying the hierarchy rebuilds the nested grid with just those columns and keeps
            // its single row.
            HierarchicalDataGridViewModel.DeserializeHierarchy(hierarchy, grid);
            var nested = ((ParameterTypedCollectionViewModel)grid.Items[0].Parameters["Components"]).Collection;
            Assert.Equal(new[] { "UsedName", "Count" }, Names(nested.Columns));
            Assert.Single(nested.Items);

            var saved = new MemoryStream();
            // Written back out, the hierarchy reads as one top-level column, Components, with the
            // same two nested columns.
            grid.SerializeHierarchy(saved);
            saved.Position = 0;
            var column = Assert.Single(HierarchicalDataGridViewModel.DeserializeColumns(saved));
            Assert.Equal("Components", column.Name);
            Assert.Equal(new[] { "UsedName", "Count" }, Names(column.Columns));
        }

        [Fact]
        public void VariantsFormAddsAndDeletesTables()
        {
            var screen = new MainDatabaseViewModelVariants(_model);
            var tables = (TablesCollectionViewModelVariants)screen.BaseTables;

            // Each new table takes the next free number after the default name and becomes the
            // selected grid.
            var first = tables.AddTable();
            var second = tables.AddTable();
            Assert.Equal(new[] { "Part 1", "Part 2" }, tables.Grids.Select(item => item.Name));
            Assert.Same(second, tables.SelectedGrid);
            Assert.True(_model.BaseObjectTables.ContainsKey("Part 2"));

            // Deleting the selected table leaves neither the grid nor its table behind.
            Assert.True(tables.DeleteTable(second, true));
            Assert.False(_model.BaseObjectTables.ContainsKey("Part 2"));
            Assert.Equal(new[] { first }, tables.Grids);
            Assert.Same(first, tables.SelectedGrid);

            // A table of another type opens its own category.
            var tools = tables.AddTable(null, typeof(ToolModel));
            Assert.Equal("Tool", tables.SelectedGrids.CategoryName);
            Assert.Equal(new[] { first, tools }, tables.AllGrids);

            var used = ((TablesCollectionViewModelVariants)screen.UsedTables).AddTable();
            // Used tables are numbered on their own, so the first is Part 1 as well, and its key
            // points to the same table object as Part.
            Assert.Equal("Part 1", used.Name);
            Assert.Same(_model.UsedObjectTables["Part 1"], _model.UsedObjectTables["Part"]);
        }

        [Fact]
        public void ValidationGathersTheErrorsOfEveryGrid()
        {
            var screen = new MainDatabaseViewModelVariants(_model);
            var tables = (TablesCollectionViewModelVariants)screen.BaseTables;
            var parts = tables.AddTable();
            // In Part 1, row 1 has no name and row 2 is Bolt; the Tool row below adds nothing to
            // the message.
            parts.AddRow();
            parts.AddRow().Parameters["Name"].Value = "Bolt";
            tables.AddTable(null, typeof(ToolModel)).AddRow();

            string message = null;
            bool result = true;
            // Any error clears result, and the message gives the table, the row counted from 1,
            // the column and the text.
            tables.Validate(ref message, ref result);
            Assert.False(result);
            Assert.Equal("Part 1, row 1, Name: A part needs a name", message);

            parts.Items[0].Parameters["Name"].Value = "Nut";
            message = null;
            result = true;
            // Once every row has a name, result stays true and message stays null.
            tables.Validate(ref message, ref result);
            Assert.True(result);
            Assert.Null(message);
        }

        // Saves both collections into one archive, as the screen's Save does, and loads it back.
        private static void SaveAndLoad(MainDatabaseViewModel screen, MainDatabaseViewModel loaded)
        {
            string file = Path.Combine(Path.GetTempPath(), "PartsDatabase.Tests.zip");
            // The using blocks dispose the zip, which completes the archive before Load opens the
            // file.
            using (var stream = new FileStream(file, FileMode.Create))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                screen.BaseTables.Save(archive, false);
                screen.UsedTables.Save(archive, true);
            }

            loaded.Load(file, true, true);
            File.Delete(file);
        }

        [Fact]
        public void SingleFormLoadPutsTheLoadedRecordsInTheModel()
        {
            AddParts("Bolt", "Nut");
            _model.AddModel(new UsedPartModel { Name = "Nut" });

            var model = new PartsManagementModel();
            var loaded = new MainDatabaseViewModelSingle(model);
            SaveAndLoad(new MainDatabaseViewModelSingle(_model), loaded);

            // The loaded used entry is offered the loaded master names, so loading connected it to
            // them.
            Assert.Equal(new[] { "Bolt", "Nut" }, Choices(loaded.UsedTables.Grids[0].Items[0]).Item2);
            var row = loaded.BaseTables.Grids[0].AddRow();
            row.Parameters["Name"].Value = "Nut";
            // Nut is already held by a loaded record, so the new name is numbered; this shows the
            // loaded records are in the model's table.
            Assert.Equal("Nut 1", ((PartModel)row.Model).Name);

            // A file that is no archive leaves the model and its grids as they were.
            string text = Path.Combine(Path.GetTempPath(), "PartsDatabase.Tests.txt");
            File.WriteAllText(text, "no archive");
            // A plain text file is rejected as invalid zip data.
            Assert.Throws<InvalidDataException>(() => loaded.Load(text, true, true));
            File.Delete(text);
            // Bolt, Nut and the added row make three records, in the model and in the grid alike.
            Assert.Equal(3, model.BaseObjectTables["Part"].List.Count);
            Assert.Equal(3, loaded.BaseTables.Grids[0].Items.Count);
        }

        [Fact]
        public void ATableRegisteredUnderANameKeepsItThroughSaveAndLoad()
        {
            var loaded = new MainDatabaseViewModelVariants(new PartsManagementModel());
            SaveAndLoad(new MainDatabaseViewModelVariants(new BoltsModel()), loaded);

            // The table and its record come from the archive, because the loaded screen's own
            // model has no Bolts table.
            var bolts = loaded.GetBaseTable("Bolts", typeof(PartModel));
            Assert.Equal("Bolts.Part", bolts.Name);
            Assert.Equal("M8", Assert.Single(bolts.Items).Parameters["Name"].Value);
        }

        [Fact]
        public void SavedArchiveLoadsBackWithTheSameTablesRecordsAndColumns()
        {
            var screen = new MainDatabaseViewModelVariants(_model);
            var parts = ((TablesCollectionViewModelVariants)screen.BaseTables).AddTable();
            parts.AddRow().Parameters["Name"].Value = "Bolt";
            var nut = parts.AddRow();
            nut.Parameters["Name"].Value = "Nut";
            nut.Parameters["Material"].Value = "steel";
            ((PartModel)nut.Model).Weight.DisplayValue = 0.05;
            var used = ((TablesCollectionViewModelVariants)screen.UsedTables).AddTable();
            var fitted = used.AddRow();
            // Picking Nut copies steel from it, while Count stays the entry's own value.
            fitted.Parameters["UsedName"].Value = new ValueVariantsString("Nut", Choices(fitted).Item2);
            fitted.Parameters["Count"].Value = 2;
            ((UsedPartModel)fitted.Model).Components.Add(new UsedPartModel { Name = "Bolt" });

            var model = new PartsManagementModel();
            var loaded = new MainDatabaseViewModelVariants(model);
            SaveAndLoad(screen, loaded);

            // Only the saved Part 1 table comes back, with the same name, columns and record
            // order.
            var loadedParts = Assert.Single(loaded.BaseTables.AllGrids);
            Assert.Equal("Part 1", loadedParts.Name);
            Assert.Equal(Names(parts.Columns), Names(loadedParts.Columns));
            Assert.Equal(new[] { "Bolt", "Nut" }, loadedParts.Items.Select(item => ((PartModel)item.Model).Name));
            // The weight is compared to twelve decimal places.
            Assert.Equal(0.05, ((PartModel)loadedParts.Items[1].Model).Weight.DisplayValue, 12);

            var loadedUsed = Assert.Single(loaded.UsedTables.AllGrids);
            Assert.Equal("Part 1", loadedUsed.Name);
            Assert.Equal(Names(used.Columns), Names(loadedUsed.Columns));
            var loadedFitted = (UsedPartModel)Assert.Single(loadedUsed.Items).Model;
            Assert.Equal(("Nut", 2, "steel"), (loadedFitted.Name, loadedFitted.Count, loadedFitted.Material));
            // The component list is saved with its entry and comes back as a row of the nested
            // grid.
            var component = Assert.Single(((ParameterTypedCollectionViewModel)loadedUsed.Items[0].Parameters["Components"]).Collection.Items);
            Assert.Equal("Bolt", ((UsedPartModel)component.Model).Name);

            // The loaded records are the model's, and the used entry is offered the loaded names.
            Assert.Equal(loadedParts.Items.Select(item => item.Model), model.BaseObjectTables["Part"].List);
            Assert.Equal(new[] { loadedFitted }, model.UsedObjectTables["Part"].List);
            Assert.Equal(new[] { "Bolt", "Nut" }, Choices(loadedUsed.Items[0]).Item2);
        }
    }
}
