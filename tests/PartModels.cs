using System.Collections.Generic;
using System.ComponentModel;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using CommonConverters;
using DataBaseCore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PartsDatabase.Tests
{
    // The models a caller of the library defines: a catalogue part, a used part that refers to it
    // by name, and the management model that registers their tables.
    public class PartModel : BaseModelString, IDataErrorInfo
    {
        public BaseValueTypeUnit Weight { get; set; } = new BaseValueTypeUnit(0, (int)UnitType.Mass, "kg");

        public string Material { get; set; }

        string IDataErrorInfo.Error => null;

        string IDataErrorInfo.this[string column] => column == "Name" && string.IsNullOrWhiteSpace(Name) ? "A part needs a name" : null;
    }

    // A second catalogue type, shown in a category of its own.
    public class ToolModel : BaseModelString
    {
    }

    public class UsedPartModel : UsedBaseModelString
    {
        public UsedPartModel() { }

        public UsedPartModel(UsedPartModel reference) : base(reference)
        {
            Weight = reference.Weight;
            Material = reference.Material;
            Count = reference.Count;
            Components = reference.Components;
        }

        public BaseValueTypeUnit Weight { get; set; }

        public string Material { get; set; }

        public int Count { get; set; }

        // The used parts an assembly is made of, shown as a nested grid.
        public List<UsedPartModel> Components { get; set; } = new List<UsedPartModel>();

        public override UsedBaseModel Clone() => new UsedPartModel(this);
    }

    // A used part under a parent part, as a hierarchical table holds it; a root has none.
    public class UsedSubPartModel : UsedPartModel
    {
        public UsedPartModel Parent { get; set; }
    }

    // A catalogue record and a used record named by number.
    public class SlotModel : BaseModelInt
    {
    }

    public class UsedSlotModel : UsedBaseModelInt
    {
        public override UsedBaseModel Clone() => new UsedSlotModel();
    }

    // A used record named by a string through the generic template alone.
    public class UsedLabelModel : UsedBaseModelTemplate<string>
    {
        public override UsedBaseModel Clone() => throw new System.NotSupportedException();
        protected override bool IsEmptyName() => throw new System.NotSupportedException();
        protected override void SetDefaultName() => throw new System.NotSupportedException();
        protected override string CreateCustomName(ref int count, string custom = null) => throw new System.NotSupportedException();
        protected override void SetNameReference<M>(IList<M> table, M reference, ref string targetName, ref bool result, bool number = false) => throw new System.NotSupportedException();
        protected override void SetNameOther<M>(IList<M> table, ref string targetName, ref bool result, string custom = null, bool number = false) => throw new System.NotSupportedException();
        protected override void SetNameOther(IEnumerable<string> table, ref string targetName, ref bool result, string custom = null, bool number = false) => throw new System.NotSupportedException();
    }

    public class PartsManagementModel : ManagementModel
    {
        public override void SetDataTables()
        {
            BaseObjectTables.Add(new List<BaseModel>(), typeof(PartModel));
            UsedObjectTables.Add(new List<UsedBaseModel>(), typeof(UsedPartModel));
        }
    }
}
