/*
 * Range tuples holding a value with a minimum and maximum, in several layouts. ValueRange<T>
 * writes its three slots as XML elements, and its typed subclasses seed the default bounds with
 * the widest values the type has. The four-slot types add a unit string or an integer unit type
 * and write everything as attributes; they differ in slot order and in whether the numbers are
 * named as base values. No class here converts units or checks that the value lies within its
 * bounds. The default constructors that set bounds leave any other slot at its type default.
 */
using System;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Slot layout: Item1 value, Item2 minimum, Item3 maximum. Because they are elements rather
    /// than attributes, T may be a nullable type, as in ValueRangeDoubleNull.
    /// </summary>
    [Serializable]
    [XmlType]
    public class ValueRange<T> :
        SerializableTuple<T, T, T>
    {
        public ValueRange()
        {
        }

        /// <summary>
        /// No ordering check is made: a value outside the bounds, or a minimum above the maximum,
        /// is stored as given.
        /// </summary>
        public ValueRange(T value, T minValue, T maxValue)
        {
            _item1 = value;
            _item2 = minValue;
            _item3 = maxValue;
        }

        public ValueRange(ValueRange<T> reference) : base(reference)
        {
        }

        /// <summary>
        /// Sets only the bounds; the value becomes default(T), which is 0 for int, null for double?
        /// and DateTime.MinValue for DateTime.
        /// </summary>
        public ValueRange(T minValue, T maxValue)
        {
            _item1 = default(T);
            _item2 = minValue;
            _item3 = maxValue;
        }

        /// <summary>
        /// ItemN is XML-ignored so each slot is written once, under Value, MinValue or MaxValue.
        /// </summary>
        [XmlIgnore]
        public override T Item1
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlIgnore]
        public override T Item2
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlIgnore]
        public override T Item3
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlElement("Value")]
        public T Value
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlElement("MinValue")]
        public T MinValue
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlElement("MaxValue")]
        public T MaxValue
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }
    }

    [Serializable]
    [XmlType("ValueRangeInt")]
    public class ValueRangeInt : ValueRange<int>
    {
        /// <summary>
        /// Default instance: value 0, bounds int.MinValue through int.MaxValue.
        /// </summary>
        public ValueRangeInt():base(int.MinValue, int.MaxValue)
        {
        }

        public ValueRangeInt(int value, int minValue, int maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeInt(ValueRangeInt reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("ValueRangeUInt")]
    public class ValueRangeUInt : ValueRange<uint>
    {
        /// <summary>
        /// Default instance: the value 0 is the same as the minimum, uint.MinValue.
        /// </summary>
        public ValueRangeUInt(): base(uint.MinValue, uint.MaxValue)
        {
        }

        public ValueRangeUInt(uint value, uint minValue, uint maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeUInt(ValueRangeUInt reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("ValueRangeFloat")]
    public class ValueRangeFloat : ValueRange<float>
    {
        /// <summary>
        /// Default bounds are the float infinities, so any finite value fits.
        /// </summary>
        public ValueRangeFloat() : base(float.NegativeInfinity, float.PositiveInfinity)
        {
        }

        public ValueRangeFloat(float value, float minValue, float maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeFloat(ValueRangeFloat reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("ValueRangeDouble")]
    public class ValueRangeDouble : ValueRange<double>
    {
        public ValueRangeDouble() : base(double.NegativeInfinity, double.PositiveInfinity)
        {
        }

        public ValueRangeDouble(double value, double minValue, double maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeDouble(ValueRangeDouble reference) : base(reference)
        {
        }
    }

    /// <summary>
    /// ValueRangeDouble with a nullable value.
    /// </summary>
    [Serializable]
    [XmlType("ValueRangeDoubleNull")]
    public class ValueRangeDoubleNull : ValueRange<double?>
    {
        /// <summary>
        /// Default instance: value null, bounds negative and positive infinity.
        /// </summary>
        public ValueRangeDoubleNull() : base(double.NegativeInfinity, double.PositiveInfinity)
        {
        }

        /// <summary>
        /// The bounds stay non-nullable in this constructor and widen to double? when stored.
        /// </summary>
        public ValueRangeDoubleNull(double? value, double minValue, double maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeDoubleNull(ValueRangeDoubleNull reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("ValueRangeDateTime")]
    public class ValueRangeDateTime : ValueRange<DateTime>
    {
        /// <summary>
        /// Default instance: the value is default(DateTime), which equals the minimum
        /// DateTime.MinValue.
        /// </summary>
        public ValueRangeDateTime() : base(DateTime.MinValue, DateTime.MaxValue)
        {
        }

        public ValueRangeDateTime(DateTime value, DateTime minValue, DateTime maxValue) : base(value, minValue, maxValue)
        {
        }

        public ValueRangeDateTime(ValueRangeDateTime reference) : base(reference)
        {
        }
    }

    /// <summary>
    /// Slot layout: Item1 unit string, Item2 value, Item3 minimum, Item4 maximum, each written as
    /// an XML attribute.
    /// </summary>
    [Serializable]
    [XmlType("UnitValueRange")]
    public class UnitValueRange :
        SerializableTuple<string, double, double, double>
    {
        /// <summary>
        /// Default instance: unit null, value 0, bounds negative through positive infinity.
        /// </summary>
        public UnitValueRange()
        {
            _item3 = double.NegativeInfinity;
            _item4 = double.PositiveInfinity;
        }

        /// <summary>
        /// Stores the arguments as given; no conversion and no bounds check.
        /// </summary>
        public UnitValueRange(string unit, double value, double minValue, double maxValue)
        {
            _item1 = unit;
            _item2 = value;
            _item3 = minValue;
            _item4 = maxValue;
        }
        public UnitValueRange(UnitValueRange reference) : base(reference)
        {
        }

        [XmlIgnore]
        public override string Item1
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlIgnore]
        public override double Item2
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlIgnore]
        public override double Item3
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlIgnore]
        public override double Item4
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }

        [XmlAttribute("Unit")]
        public string Unit
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlAttribute("Value")]
        public double Value
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlAttribute("MinValue")]
        public double MinValue
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlAttribute("MaxValue")]
        public double MaxValue
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }
    }

    /// <summary>
    /// Same three numbers and unit string as UnitValueRange, but with the unit in the last slot and
    /// the numbers named as base values.
    /// </summary>
    [Serializable]
    [XmlType("BaseValueRangeUnit")]
    public class BaseValueRangeUnit :
        SerializableTuple<double, double, double, string>
    {
        /// <summary>
        /// Default instance: value 0, minimum negative infinity, maximum positive infinity, unit
        /// null.
        /// </summary>
        public BaseValueRangeUnit()
        {
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
        }

        public BaseValueRangeUnit(double value, double minValue, double maxValue, string unit)
        {
            _item1 = value;
            _item2 = minValue;
            _item3 = maxValue;
            _item4 = unit;
        }
        public BaseValueRangeUnit(BaseValueRangeUnit reference) : base(reference)
        {
        }

        [XmlIgnore]
        public override double Item1
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlIgnore]
        public override double Item2
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlIgnore]
        public override double Item3
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlIgnore]
        public override string Item4
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }

        /// <summary>
        /// The base-value names are labels only; the number is stored and serialized unchanged.
        /// </summary>
        [XmlAttribute("BaseValue")]
        public double BaseValue
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlAttribute("MinBaseValue")]
        public double MinBaseValue
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlAttribute("MaxBaseValue")]
        public double MaxBaseValue
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlAttribute("Unit")]
        public string Unit
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }
    }

    /// <summary>
    /// Like UnitValueRange but keyed by an integer unit type in Item1 instead of a unit string.
    /// </summary>
    [Serializable]
    [XmlType("TypeValueRange")]
    public class TypeValueRange :
        SerializableTuple<int, double, double, double>
    {
        /// <summary>
        /// Default instance: unit type 0, value 0, bounds negative through positive infinity.
        /// </summary>
        public TypeValueRange()
        {
            _item3 = double.NegativeInfinity;
            _item4 = double.PositiveInfinity;
        }

        public TypeValueRange(int unitType, double value, double minValue, double maxValue)
        {
            _item1 = unitType;
            _item2 = value;
            _item3 = minValue;
            _item4 = maxValue;
        }
        public TypeValueRange(TypeValueRange reference) : base(reference)
        {
        }

        [XmlIgnore]
        public override int Item1
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlIgnore]
        public override double Item2
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlIgnore]
        public override double Item3
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlIgnore]
        public override double Item4
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }

        [XmlAttribute("UnitType")]
        public int UnitType
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlAttribute("Value")]
        public double Value
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlAttribute("MinValue")]
        public double MinValue
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlAttribute("MaxValue")]
        public double MaxValue
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }
    }

    /// <summary>
    /// Like BaseValueRangeUnit but with an integer unit type in the last slot instead of a unit
    /// string.
    /// </summary>
    [Serializable]
    [XmlType("BaseValueRangeType")]
    public class BaseValueRangeType :
        SerializableTuple<double, double, double, int>
    {
        /// <summary>
        /// Default instance: value 0, unit type 0, minimum negative infinity, maximum positive
        /// infinity.
        /// </summary>
        public BaseValueRangeType()
        {
            _item2 = double.NegativeInfinity;
            _item3 = double.PositiveInfinity;
        }

        public BaseValueRangeType(double value, double minValue, double maxValue, int unitType)
        {
            _item1 = value;
            _item2 = minValue;
            _item3 = maxValue;
            _item4 = unitType;
        }
        public BaseValueRangeType(BaseValueRangeType reference) : base(reference)
        {
        }

        [XmlIgnore]
        public override double Item1
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlIgnore]
        public override double Item2
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlIgnore]
        public override double Item3
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        [XmlIgnore]
        public override int Item4
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }

        [XmlAttribute("BaseValue")]
        public double BaseValue
        {
            get
            {
                return _item1;
            }
            set
            {
                _item1 = value;
            }
        }

        [XmlAttribute("MinBaseValue")]
        public double MinBaseValue
        {
            get
            {
                return _item2;
            }
            set
            {
                _item2 = value;
            }
        }

        [XmlAttribute("MaxBaseValue")]
        public double MaxBaseValue
        {
            get
            {
                return _item3;
            }
            set
            {
                _item3 = value;
            }
        }

        /// <summary>
        /// Written as the UnitType attribute even though it occupies the fourth slot.
        /// </summary>
        [XmlAttribute("UnitType")]
        public int UnitType
        {
            get
            {
                return _item4;
            }
            set
            {
                _item4 = value;
            }
        }
    }
}
