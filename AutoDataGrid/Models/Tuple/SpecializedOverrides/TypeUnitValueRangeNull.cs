/*
 * Nullable value-and-range record whose slots run unit-type code, unit, value, minimum, maximum, a
 * different order from BaseValueRangeTypeUnit. New instances, and ones built from
 * TypeUnitValueNull, get infinite bounds. XML attributes go through plain-double wrappers over the
 * inherited nullable accessors.
 */
using System;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    [Serializable]
    [XmlType("TypeUnitValueRangeNull")]
    public class TypeUnitValueRangeNull
        : TypeUnitValueRangeTemplate<double?>
    {
        public TypeUnitValueRangeNull()
        {
            _item4 = double.NegativeInfinity;
            _item5 = double.PositiveInfinity;
        }

        public TypeUnitValueRangeNull(
            int unitType,
            string unit,
            double? value,
            double minValue,
            double maxValue
        ) : base(unitType, unit, value, minValue, maxValue)
        {
        }

        public TypeUnitValueRangeNull(TypeUnitValueRangeNull reference) : base(reference)
        {
        }

        /// <summary>
        /// Takes the type, unit and value slots as they are and sets an unbounded range.
        /// </summary>
        public TypeUnitValueRangeNull(TypeUnitValueNull reference)
        {
            _item1 = reference.Item1;
            _item2 = reference.Item2;
            _item3 = reference.Item3;
            _item4 = double.NegativeInfinity;
            _item5 = double.PositiveInfinity;
        }

        /// <summary>
        /// Null is written as 0, and the setter always passes a number, so XML cannot restore a
        /// null value.
        /// </summary>
        [XmlAttribute("Value")]
        public double SerializationDisplayValue
        {
            get { return DisplayValue ?? 0d; }
            set { DisplayValue = value; }
        }

        [XmlAttribute("MinValue")]
        public double SerializationMinValue
        {
            get { return MinValue ?? 0d; }
            set { MinValue = value; }
        }

        [XmlAttribute("MaxValue")]
        public double SerializationMaxValue
        {
            get { return MaxValue ?? 0d; }
            set { MaxValue = value; }
        }
    }
}
