/*
 * Stores a value in its selected unit together with a minimum and maximum, plus the unit type and
 * unit string, in a five-slot tuple. The template maps the slots to named properties and keeps
 * them out of the XML. The double type re-exposes DisplayValue, MinValue and MaxValue only to
 * attach XML attributes, and leaves the bounds unbounded by default. No unit conversion and no
 * range check is done here: the value may lie outside the bounds, and minimum may exceed maximum.
 * It can also be built from a TypeUnitValue, taking over its unit data and value with open bounds.
 */
using System;
using System.Xml.Serialization;
using AutoDataGrid.Models.Tuple;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Slot layout: Item1 unit type, Item2 unit string, Item3 value, Item4 minimum, Item5 maximum.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class TypeUnitValueRangeTemplate<T> :
        SerializableTuple<int, string, T, T, T>
    {
        public TypeUnitValueRangeTemplate()
        {
        }

        /// <summary>
        /// Fields are assigned without checking that minValue is not above maxValue or that value
        /// lies between them.
        /// </summary>
        public TypeUnitValueRangeTemplate(int unitType, string unit, T value, T minValue, T maxValue)
        {
            _item1 = unitType;
            _item2 = unit;
            _item3 = value;
            _item4 = minValue;
            _item5 = maxValue;
        }

        public TypeUnitValueRangeTemplate(TypeUnitValueRangeTemplate<T> reference) : base(reference)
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
        public override string Item2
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

        [XmlIgnore]
        public override T Item4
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

        [XmlIgnore]
        public override T Item5
        {
            get
            {
                return _item5;
            }
            set
            {
                _item5 = value;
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

        [XmlAttribute("Unit")]
        public string Unit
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

        /// <summary>
        /// DisplayValue, MinValue and MaxValue are virtual and XML-ignored so a concrete type can
        /// re-expose them under its own attributes.
        /// </summary>
        [XmlIgnore]
        public virtual T DisplayValue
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
        public virtual T MinValue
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

        [XmlIgnore]
        public virtual T MaxValue
        {
            get
            {
                return _item5;
            }
            set
            {
                _item5 = value;
            }
        }
    }

    [Serializable]
    [XmlType("TypeUnitValueRange")]
    public class TypeUnitValueRange : TypeUnitValueRangeTemplate<double>
    {
        /// <summary>
        /// A fresh instance is unbounded: minimum is negative infinity and maximum positive
        /// infinity, while unit type and value stay 0 and unit stays null.
        /// </summary>
        public TypeUnitValueRange()
        {
            _item4 = double.NegativeInfinity;
            _item5 = double.PositiveInfinity;
        }

        public TypeUnitValueRange(int unitType, string unit, double value, double minValue, double maxValue) : base(unitType, unit, value, minValue, maxValue)
        {
        }

        public TypeUnitValueRange(TypeUnitValueRange reference) : base(reference)
        {
        }

        /// <summary>
        /// Takes the unit type, unit and selected-unit value from the TypeUnitValue and opens the
        /// bounds to both infinities; reference must not be null.
        /// </summary>
        public TypeUnitValueRange(TypeUnitValue reference) : base()
        {
            _item1 = reference.Item1;
            _item2 = reference.Item2;
            _item3 = reference.Item3;
            _item4 = double.NegativeInfinity;
            _item5 = double.PositiveInfinity;
        }

        /// <summary>
        /// The DisplayValue, MinValue and MaxValue overrides only add attributes and pass straight
        /// through to the template.
        /// </summary>
        [XmlAttribute("Value")]
        public override double DisplayValue
        {
            get
            {
                return base.DisplayValue;
            }
            set
            {
                base.DisplayValue = value;
            }
        }

        [XmlAttribute("MinValue")]
        public override double MinValue
        {
            get
            {
                return base.MinValue;
            }
            set
            {
                base.MinValue = value;
            }
        }

        [XmlAttribute("MaxValue")]
        public override double MaxValue
        {
            get
            {
                return base.MaxValue;
            }
            set
            {
                base.MaxValue = value;
            }
        }
    }
}
