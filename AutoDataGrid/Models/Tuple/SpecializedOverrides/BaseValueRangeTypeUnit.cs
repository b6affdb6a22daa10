/*
 * Holds a value with minimum and maximum bounds, an integer unit-type code and a unit name in the
 * five slots of a SerializableTuple, for both double and nullable double. The three numbers are
 * stored as UnitConverter.ToBaseUnit produces them, and DisplayValue, MinValue and MaxValue
 * convert on every read and write using the current UnitType and Unit slots. Because those setters
 * read slots 4 and 5, the unit type and unit must be in place before a value is assigned, or the
 * value is converted with the wrong unit. XML carries the converted numbers plus UnitType and Unit
 * as attributes, while the raw Item properties are ignored.
 */
using System;
using System.Xml.Serialization;
using CommonConverters;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Maps the slots to value, minimum, maximum, unit-type code and unit name; subclasses decide
    /// how the three abstract numeric accessors convert.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class BaseValueRangeTypeUnitTemplate<T>
        : SerializableTuple<T, T, T, int, string>
    {
        public BaseValueRangeTypeUnitTemplate()
        {
        }

        /// <summary>
        /// Stores the arguments as given, with no ToBaseUnit call, so the value and bounds must
        /// already be in stored form.
        /// </summary>
        public BaseValueRangeTypeUnitTemplate(
            T value,
            T minValue,
            T maxValue,
            int unitType,
            string unit
        )
        {
            _item1 = value;
            _item2 = minValue;
            _item3 = maxValue;
            _item4 = unitType;
            _item5 = unit;
        }

        public BaseValueRangeTypeUnitTemplate(BaseValueRangeTypeUnitTemplate<T> reference) : base(reference)
        {
        }

        /// <summary>
        /// The raw Item accessors are excluded from XML; the subclasses serialize the numbers in
        /// converted form instead.
        /// </summary>
        [XmlIgnore]
        public override T Item1
        {
            get { return _item1; }
            set { _item1 = value; }
        }

        [XmlIgnore]
        public override T Item2
        {
            get { return _item2; }
            set { _item2 = value; }
        }

        [XmlIgnore]
        public override T Item3
        {
            get { return _item3; }
            set { _item3 = value; }
        }

        [XmlIgnore]
        public override int Item4
        {
            get { return _item4; }
            set { _item4 = value; }
        }

        [XmlIgnore]
        public override string Item5
        {
            get { return _item5; }
            set { _item5 = value; }
        }

        /// <summary>
        /// These alias the Item4 and Item5 slots. Changing either after a value is stored leaves
        /// the stored number alone but changes what DisplayValue, MinValue and MaxValue read back.
        /// </summary>
        [XmlAttribute("UnitType")]
        public int UnitType
        {
            get { return _item4; }
            set { _item4 = value; }
        }

        [XmlAttribute("Unit")]
        public string Unit
        {
            get { return _item5; }
            set { _item5 = value; }
        }

        [XmlIgnore]
        public abstract T DisplayValue { get; set; }

        [XmlIgnore]
        public abstract T MinValue { get; set; }

        [XmlIgnore]
        public abstract T MaxValue { get; set; }
    }

    [Serializable]
    [XmlType("BaseValueRangeTypeUnit")]
    public class BaseValueRangeTypeUnit : BaseValueRangeTypeUnitTemplate<double>
    {
        /// <summary>
        /// Infinite bounds leave a new instance effectively unranged; the value slot keeps its
        /// default of 0.
        /// </summary>
        public BaseValueRangeTypeUnit()
        {
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
        }

        public BaseValueRangeTypeUnit(
            double value,
            double minValue,
            double maxValue,
            int unitType,
            string unit
        ) : base(value, minValue, maxValue, unitType, unit)
        {
        }

        public BaseValueRangeTypeUnit(BaseValueRangeTypeUnit reference) : base(reference)
        {
        }

        /// <summary>
        /// Copies the value, unit-type code and unit across without conversion and gives the copy
        /// an unbounded range.
        /// </summary>
        public BaseValueRangeTypeUnit(BaseValueTypeUnit reference)
        {
            _item1 = reference.Item1;
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
            _item4 = reference.Item2;
            _item5 = reference.Item3;
        }

        /// <summary>
        /// Converts with the current UnitType and Unit on every access; while XML is being read,
        /// this setter uses whatever unit slots have already been filled.
        /// </summary>
        [XmlAttribute("Value")]
        public override double DisplayValue
        {
            get { return UnitConverter.ToSelectedUnit(_item1, _item4, _item5); }
            set { _item1 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }

        [XmlAttribute("MinValue")]
        public override double MinValue
        {
            get { return UnitConverter.ToSelectedUnit(_item2, _item4, _item5); }
            set { _item2 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }

        [XmlAttribute("MaxValue")]
        public override double MaxValue
        {
            get { return UnitConverter.ToSelectedUnit(_item3, _item4, _item5); }
            set { _item3 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }
    }

    [Serializable]
    [XmlType("BaseValueRangeTypeUnitNull")]
    public class BaseValueRangeTypeUnitNull : BaseValueRangeTypeUnitTemplate<double?>
    {
        public BaseValueRangeTypeUnitNull()
        {
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
        }

        public BaseValueRangeTypeUnitNull(
            double value,
            double minValue,
            double maxValue,
            int unitType,
            string unit
        ) : base(value, minValue, maxValue, unitType, unit)
        {
        }

        public BaseValueRangeTypeUnitNull(BaseValueRangeTypeUnitNull reference) : base(reference)
        {
        }

        public BaseValueRangeTypeUnitNull(BaseValueTypeUnitNull reference)
        {
            _item1 = reference.Item1;
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
            _item4 = reference.Item2;
            _item5 = reference.Item3;
        }

        /// <summary>
        /// A null slot is converted as 0, and assigning null stores the converted 0, so null is not
        /// kept through these properties.
        /// </summary>
        [XmlIgnore]
        public override double? DisplayValue
        {
            get { return UnitConverter.ToSelectedUnit(_item1 ?? 0d, _item4, _item5); }
            set { _item1 = UnitConverter.ToBaseUnit(value ?? 0d, _item4, _item5); }
        }

        [XmlIgnore]
        public override double? MinValue
        {
            get { return UnitConverter.ToSelectedUnit(_item2 ?? 0d, _item4, _item5); }
            set { _item2 = UnitConverter.ToBaseUnit(value ?? 0d, _item4, _item5); }
        }

        [XmlIgnore]
        public override double? MaxValue
        {
            get { return UnitConverter.ToSelectedUnit(_item3 ?? 0d, _item4, _item5); }
            set { _item3 = UnitConverter.ToBaseUnit(value ?? 0d, _item4, _item5); }
        }

        /// <summary>
        /// XmlSerializer cannot write a nullable double as an attribute, so these plain-double
        /// properties carry the XML values and turn a null slot into the converted 0.
        /// </summary>
        [XmlAttribute("Value")]
        public double SerializationDisplayValue
        {
            get { return UnitConverter.ToSelectedUnit(_item1 ?? 0d, _item4, _item5); }
            set { _item1 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }

        [XmlAttribute("MinValue")]
        public double SerializationMinValue
        {
            get { return UnitConverter.ToSelectedUnit(_item2 ?? 0d, _item4, _item5); }
            set { _item2 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }

        [XmlAttribute("MaxValue")]
        public double SerializationMaxValue
        {
            get { return UnitConverter.ToSelectedUnit(_item3 ?? 0d, _item4, _item5); }
            set { _item3 = UnitConverter.ToBaseUnit(value, _item4, _item5); }
        }
    }
}
