/*
 * Unit tests of the parts model's rules. Every test works on the _model field, and the helpers add
 * catalogue and used records to the model's default tables. Each test then checks, through return
 * values and the records themselves, how names are made unique, how used entries copy and follow
 * their masters, how records and tables are removed, how table keys are formed, and how records
 * survive an XML round trip.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using CommonConverters;
using DataBaseCore;
using Xunit;

namespace PartsDatabase.Tests
{
    public class DataBaseCoreTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test starts with its
        /// own model and tables.
        /// </summary>
        private readonly PartsManagementModel _model = new PartsManagementModel();

        /// <summary>
        /// AddModel may renumber a taken name, so callers read Name from the returned record, not
        /// from the argument.
        /// </summary>
        private PartModel AddPart(string name, string material = "steel")
        {
            var part = new PartModel { Name = name, Material = material };
            _model.AddModel(part);
            return part;
        }

        /// <summary>
        /// The entry is added first and then updated against the same model, which is what copies
        /// its master's values and fills its name choices.
        /// </summary>
        private UsedPartModel AddUsed(string name)
        {
            var used = new UsedPartModel { Name = name };
            _model.AddModel(used);
            used.UpdateModel(_model, true);
            return used;
        }

        /// <summary>
        /// This is the live list of the default PartModel table, so records added or removed
        /// through the model show up here at once.
        /// </summary>
        private IList<BaseModel> Parts => _model.BaseObjectTables["Part"].List;

        [Fact]
        public void CatalogueNamesAreMadeUnique()
        {
            var bolt = new PartModel { Name = "Bolt" };
            var other = new PartModel { Name = "Bolt" };
            // AddModel returns false when it keeps the name and true when it numbers it: the first
            // Bolt stays, the second becomes Bolt 1 and the third becomes Bolt 2.
            Assert.False(_model.AddModel(bolt));
            Assert.True(_model.AddModel(other));
            Assert.Equal("Bolt 1", other.Name);
            Assert.Equal("Bolt 2", AddPart("Bolt").Name);
            // Numbering does not reorder the table, so records stay in the order they were added.
            Assert.Equal(new object[] { bolt, other }, Parts.Take(2));

            // Used entries may repeat a name.
            var used = new UsedPartModel { Name = "Bolt" };
            // Neither used Bolt is renamed, so both calls return false, and both are kept, which
            // gives two entries.
            Assert.False(_model.AddModel(used));
            Assert.False(_model.AddModel(new UsedPartModel { Name = "Bolt" }));
            Assert.Equal(2, _model.UsedObjectTables["Part"].List.Count);
        }

        [Fact]
        public void UsedEntryCopiesItsMasterAndOffersTheMasterNames()
        {
            var bolt = AddPart("Bolt", "steel");
            bolt.Weight.DisplayValue = 0.2;
            AddPart("Nut", "brass");

            var used = AddUsed("Nut");
            Assert.Equal("brass", used.Material);
            // Item1 is the chosen name and Item2 lists the master names in catalogue order.
            Assert.Equal(new[] { "Bolt", "Nut" }, used.UsedName.Item2);
            Assert.Equal("Nut", used.UsedName.Item1);
            // NeedsUpdate reports a pending change once: true on the first call after set-up,
            // false on the next.
            Assert.True(used.NeedsUpdate());
            Assert.False(used.NeedsUpdate());

            // A name missing from the catalogue is offered first, so it still shows.
            var lost = AddUsed("Washer");
            Assert.Null(lost.Material);
            // Washer has no master, so Material stays null and Washer is put in front of Bolt and
            // Nut.
            Assert.Equal(new[] { "Washer", "Bolt", "Nut" }, lost.UsedName.Item2);

            // A model set up later connects the used records it already holds to their masters.
            used.Material = null;
            _model.SetConnections();
            Assert.Equal("brass", used.Material);

            // The model the caller passes is the one read, even when another was set up since.
            var moved = new UsedPartModel { Name = "Bolt" };
            new PartsManagementModel();
            moved.UpdateModel(_model);
            Assert.Equal("steel", moved.Material);

            // An entry with no name yet copies nothing.
            var label = new UsedLabelModel();
            label.UpdateModel(_model);
            Assert.Null(label.Name);
        }

        [Fact]
        public void RenamingAMasterToATakenNameMakesItUniqueAndTheChoicesFollow()
        {
            AddPart("Bolt");
            var nut = AddPart("Nut");
            var used = AddUsed("Bolt");

            nut.Name = "Bolt";
            // True means the name had to be renumbered, and the used entry's choices now show Bolt
            // 1 where Nut was. A second call finds nothing to change and returns false.
            Assert.True(nut.UpdateReferences(_model));
            Assert.Equal("Bolt 1", nut.Name);
            Assert.Equal(new[] { "Bolt", "Bolt 1" }, used.UsedName.Item2);
            Assert.False(nut.UpdateReferences(_model));

            // A hierarchical table whose root has no parent still gets the fresh choices.
            string name = "Tree";
            var root = new UsedSubPartModel { Name = "Bolt" };
            // The name goes in by ref, and the final true makes the used table hierarchical; its
            // only record is a root with no parent.
            _model.InitUsedGrid(ref name, typeof(UsedSubPartModel), new List<UsedBaseModel> { root }, true);
            nut.Name = "Nut";
            // Nut is free, so no renumbering happens and the call returns false, yet the root's
            // choices are still refreshed.
            Assert.False(nut.UpdateReferences(_model));
            Assert.Equal(new[] { "Bolt", "Nut" }, root.UsedName.Item2);
        }

        [Fact]
        public void EditedUsedEntryGetsACustomName()
        {
            AddPart("Bolt");
            var used = AddUsed("Bolt");
            var other = AddUsed("Bolt");
            // Gives the second entry the name the first would take next, so the first must move on
            // to 2. With a blank CustomName that name is Bolt 1; otherwise it is Bolt, then
            // CustomName, then 1.
            other.Name = "Bolt " + (string.IsNullOrWhiteSpace(UsedPartModel.CustomName) ? "" : UsedPartModel.CustomName + " ") + "1";

            // Material is copied from the master, so changing it gives the linked entry a unique
            // name ending in the next free number, and Item1 follows the new name.
            Assert.True(used.MakeNameCustom("Material", _model));
            Assert.StartsWith("Bolt ", used.Name);
            Assert.EndsWith(" 2", used.Name);
            Assert.Equal(used.Name, used.UsedName.Item1);

            // A property the master lacks leaves a named entry as it is.
            var named = AddUsed("Bolt");
            // Count is not a property of the master, so MakeNameCustom returns false and the name
            // stays Bolt.
            Assert.False(named.MakeNameCustom("Count", _model));
            Assert.Equal("Bolt", named.Name);

            // So does a name set after construction, as loading sets it.
            var loaded = new UsedPartModel { Name = "Bolt" };
            Assert.False(loaded.MakeNameCustom("Count", _model));
            Assert.Equal("Bolt", loaded.Name);
            // This entry's Name is a number, and editing Name itself leaves it as it is.
            var slot = new UsedSlotModel { Name = 5 };
            Assert.False(slot.MakeNameCustom("Name", _model));
            Assert.Equal(5, slot.Name);

            // Without a used table for the type, only the master names are avoided.
            Assert.True(_model.UsedObjectTables.Remove("Part"));
            var blank = new UsedPartModel();
            // The entry has no name yet, and with only the master names to avoid, the numbering
            // starts at 1.
            Assert.True(blank.MakeNameCustom("Material", _model));
            Assert.EndsWith(" 1", blank.Name);
        }

        [Fact]
        public void RemovedMasterLeavesTheTableAndTheChoices()
        {
            var bolt = AddPart("Bolt");
            AddPart("Nut");
            var used = AddUsed("Nut");

            // Removal also drops Bolt from the used entry's choices. A second removal finds
            // nothing and returns false.
            Assert.True(_model.RemoveModel(bolt));
            Assert.DoesNotContain(bolt, Parts);
            Assert.Equal(new[] { "Nut" }, used.UsedName.Item2);
            Assert.False(_model.RemoveModel(bolt));

            Assert.True(_model.RemoveModels(new object[] { used }));
            Assert.Empty(_model.UsedObjectTables["Part"].List);

            // A table a grid keeps in its own collection loses the record too.
            string name = "Bolts";
            var nut = new PartModel { Name = "M8" };
            var bolts = new ObservableCollection<BaseModel> { nut };
            // The grid's own collection becomes the list of the Bolts.Part table, so removing a
            // record under that key empties the collection.
            _model.InitBaseGrid(ref name, typeof(PartModel), bolts, true);
            Assert.True(_model.RemoveModel(nut, "Bolts.Part"));
            Assert.Empty(bolts);
        }

        [Fact]
        public void TablesAreKeyedByNameAndTypeAndCanBeDeleted()
        {
            string name = "Bolts";
            // The key is the table name, a dot, then the type name without Model; an empty name
            // gives the bare default key.
            Assert.Equal("Bolts.Part", _model.MakeKey(ref name, typeof(PartModel)));
            name = "";
            Assert.Equal("Part", _model.MakeKey(ref name, typeof(PartModel)));
            // A name equal to the type's default table is numbered, so the two stay apart.
            name = "Part";
            // Part would collide with the default key Part, so the ref name is rewritten to Part 1
            // and the key becomes Part 1.Part.
            Assert.Equal("Part 1.Part", _model.MakeKey(ref name, typeof(PartModel)));
            Assert.Equal("Part 1", name);

            name = "Bolts";
            IList<BaseModel> bolts = new List<BaseModel> { new PartModel { Name = "M8" } };
            // The passed list becomes the table's list and is not copied, as the Assert.Same below
            // checks.
            var table = _model.InitBaseGrid(ref name, typeof(PartModel), bolts, true);
            Assert.Equal("Bolts.Part", table.Key);
            Assert.Same(bolts, _model.BaseObjectTables["Bolts.Part"].List);

            // A second grid of the same key joins the existing table.
            IList<BaseModel> more = new List<BaseModel> { new PartModel { Name = "M10" } };
            name = "Bolts";
            // On a key that already exists, this overload adds the new records to the registered
            // list and points more at that list, so bolts ends up with two records.
            _model.InitBaseGrid(ref name, typeof(PartModel), ref more, true);
            Assert.Same(bolts, more);
            Assert.Equal(2, bolts.Count);

            name = "Flat";
            // The last argument decides SupportHierarchical, which is false here.
            Assert.False(_model.InitBaseGrid(ref name, typeof(PartModel), new List<BaseModel>(), false).Value.SupportHierarchical);

            name = "Fitted";
            Assert.Equal("Fitted.Part", _model.InitUsedGrid(ref name, typeof(UsedPartModel), new List<UsedBaseModel>(), true).Key);
            // Once a key is gone, deleting it again returns false, and deleting the named table
            // leaves the default Part table in place.
            Assert.True(_model.DeleteTable("Fitted.Part", typeof(UsedPartModel)));
            Assert.True(_model.DeleteTable("Bolts.Part", typeof(PartModel)));
            Assert.False(_model.DeleteTable("Bolts.Part", typeof(PartModel)));
            Assert.False(_model.BaseObjectTables.ContainsKey("Bolts.Part"));
            Assert.True(_model.BaseObjectTables.ContainsKey("Part"));
        }

        [Fact]
        public void ModelsRoundTripThroughXmlFiles()
        {
            var bolt = AddPart("Bolt", "steel");
            // A gram unit is set so that the round trip checks the unit string as well as the
            // value.
            bolt.Weight = new BaseValueTypeUnit(0, (int)UnitType.Mass, "g") { DisplayValue = 25 };
            var used = AddUsed("Bolt");
            used.Count = 4;
            string file = Path.Combine(Path.GetTempPath(), "PartsDatabase.Tests.part.xml");

            Assert.True(bolt.Serialize(file));
            var part = Assert.IsType<PartModel>(BaseModel.Deserialize(typeof(PartModel), file));
            Assert.Equal(("Bolt", "steel", "g"), (part.Name, part.Material, part.Weight.Unit));
            // The weight is compared to nine decimal places, not exactly.
            Assert.Equal(25, part.Weight.DisplayValue, 9);

            Assert.True(used.Serialize(file));
            var usedCopy = Assert.IsType<UsedPartModel>(BaseModel.Deserialize(typeof(UsedPartModel), file));
            // Material is read back from the file; this copy never meets a model after loading.
            Assert.Equal(("Bolt", 4, "steel"), (usedCopy.Name, usedCopy.Count, usedCopy.Material));

            File.Delete(file);
            // A missing file makes Deserialize return null, and a path below a file makes
            // Serialize return false.
            Assert.Null(BaseModel.Deserialize(typeof(PartModel), file));
            Assert.False(bolt.Serialize(Path.Combine(file, "no", "such", "folder")));
        }
    }
}
