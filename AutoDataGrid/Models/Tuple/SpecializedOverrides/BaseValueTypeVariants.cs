/*
 * Holds a quantity as a value already in its selected unit, together with the unit type and unit
 * string, and derives the base-unit value on demand. The slot order is reversed from the
 * base-value types: unit type, unit, then value. DisplayValue returns the stored number unchanged,
 * while BaseValue converts through CommonConverters.UnitConverter in both directions using the
 * current unit type and unit. Only UnitType, Unit and Value reach the XML, so the base value is
 * always recomputed after loading. The nullable variant serializes a plain double and writes null
 * as 0.
 */
using System;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Slot layout: Item1 is the unit type, Item2 the unit string, Item3 the value in the selected
    /// unit.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class TypeUnitValueTemplate<T>:
        SerializableTuple<int, string, T>
    {
        public TypeUnitValueTemplate()
        {
        }

        /// <summary>
        /// Writes the fields directly; the value is taken as already being in the selected unit.
        /// </summary>
        public TypeUnitValueTemplate(int unitType, string unit, T value)
        {
            _item1 = unitType;
            _item2 = unit;
            _item3 = value;
        }
        public TypeUnitValueTemplate(TypeUnitValueTemplate<T> reference) : base(reference)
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
        /// Returns the stored slot with no conversion, because the stored value is the display
        /// value.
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

        /// <summary>
        /// Each concrete type defines how the base-unit value is derived from the stored display
        /// value.
        /// </summary>
        [XmlIgnore]
        public abstract T BaseValue
        { get; set; }
    }

    [Serializable]
    [XmlType("TypeUnitValue")]
    public class TypeUnitValue: TypeUnitValueTemplate<double>
    {
        public TypeUnitValue()
        {
        }

        public TypeUnitValue(int unitType, string unit, double value) : base(unitType, unit, value)
        {
        }

        public TypeUnitValue(TypeUnitValue reference) : base(reference)
        {
        }

        /// <summary>
        /// This override only attaches the Value attribute, which the XML-ignored base property
        /// cannot carry.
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

        [XmlIgnore]
        public override double BaseValue
        {
            get
            {
                // Converts the stored selected-unit value to the base unit on every read; nothing
                // is cached.
                return CommonConverters.UnitConverter.ToBaseUnit(_item3, _item1, _item2);
            }
            set
            {
                // The incoming base-unit value is converted and stored in the selected unit.
                _item3 = CommonConverters.UnitConverter.ToSelectedUnit(value, _item1, _item2);
            }
        }
    }

    [Serializable]
    [XmlType("TypeUnitValueNull")]
    public class TypeUnitValueNull : TypeUnitValueTemplate<double?>
    {
        public TypeUnitValueNull()
        {
        }

        public TypeUnitValueNull(int unitType, string unit, double? value) : base(unitType, unit, value)
        {
        }
        public TypeUnitValueNull(TypeUnitValueNull reference) : base(reference)
        {
        }

        [XmlIgnore]
        public override double? BaseValue
        {
            get
            {
                // Null is converted as 0, so BaseValue reads as the base-unit form of 0 when
                // nothing is stored.
                return CommonConverters.UnitConverter.ToBaseUnit(_item3.HasValue ? _item3.Value : 0d, _item1, _item2);
            }
            set
            {
                // Assigning null stores the selected-unit conversion of 0, not null.
                _item3 = CommonConverters.UnitConverter.ToSelectedUnit(value.HasValue ? value.Value : 0d, _item1, _item2);
            }
        }

        /// <summary>
        /// Non-nullable double for the Value attribute; a null DisplayValue is written as 0 and
        /// comes back as 0, not null.
        /// </summary>
        [XmlAttribute("Value")]
        public double SerializationDisplayValue
        {
            get
            {
                double? value = base.DisplayValue;
                if(!value.HasValue)
                    return 0;
                else
                    return base.DisplayValue.Value;
            }
            set
            {
                base.DisplayValue = value;
            }
        }
    }
}
