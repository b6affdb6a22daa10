/*
 * Holds a quantity as a value in its base unit together with an integer unit type and a unit
 * string, and exposes it converted into the selected unit. The generic template maps the three
 * tuple slots to named properties, and only UnitType and Unit are written as XML attributes. The
 * two concrete types add DisplayValue, which calls CommonConverters.UnitConverter with the stored
 * unit type and unit each time it is read or written. Changing UnitType or Unit therefore changes
 * what DisplayValue returns without touching the stored base value. The nullable variant writes a
 * plain double so the value can still be an XML attribute.
 */
using System;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Slot layout: Item1 is the value in the base unit, Item2 the unit type, Item3 the unit
    /// string.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class BaseValueTypeUnitTemplate<T>: 
        SerializableTuple<T, int, string>
    {
        public BaseValueTypeUnitTemplate()
        {
        }

        /// <summary>
        /// Writes the protected fields directly, so no conversion happens here: the value given
        /// must already be in the base unit.
        /// </summary>
        public BaseValueTypeUnitTemplate(T value, int unitType, string unit)
        {
            _item1 = value;
            _item2 = unitType;
            _item3 = unit;
        }

        /// <summary>
        /// Copying is left entirely to the SerializableTuple copy constructor.
        /// </summary>
        public BaseValueTypeUnitTemplate(BaseValueTypeUnitTemplate<T> reference) : base(reference)
        {
        }

        /// <summary>
        /// The ItemN overrides are XML-ignored so each slot is written at most once, under its
        /// named attribute.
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
        public override int Item2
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
        public override string Item3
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
        /// BaseValue is a second name for Item1 and is not serialized; XML carries the converted
        /// value instead.
        /// </summary>
        [XmlIgnore]
        public T BaseValue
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

        [XmlAttribute("UnitType")]
        public int UnitType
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

        [XmlAttribute("Unit")]
        public string Unit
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
        public abstract T DisplayValue
        { get; set; }
    }

    [Serializable]
    [XmlType("BaseValueTypeUnit")]
    public class BaseValueTypeUnit : BaseValueTypeUnitTemplate<double>
    {
        public BaseValueTypeUnit()
        {
        }

        public BaseValueTypeUnit(double value, int unitType, string unit) : base(value, unitType, unit)
        {
        }

        public BaseValueTypeUnit(BaseValueTypeUnit reference) : base(reference)
        {
        }

        /// <summary>
        /// The Value attribute holds the value in the selected unit, so deserializing it converts
        /// back to the base unit using whatever unit type and unit are set at that moment.
        /// </summary>
        [XmlAttribute("Value")]
        public override double DisplayValue
        {
            get
            {
                return CommonConverters.UnitConverter.ToSelectedUnit(_item1, _item2, _item3);
            }
            set
            {
                // The incoming value is in the selected unit and is stored after conversion to the
                // base unit.
                _item1 = CommonConverters.UnitConverter.ToBaseUnit(value, _item2, _item3);
            }
        }
    }

    [Serializable]
    [XmlType("BaseValueTypeUnitNull")]
    public class BaseValueTypeUnitNull : BaseValueTypeUnitTemplate<double?>
    {
        public BaseValueTypeUnitNull()
        {
        }

        public BaseValueTypeUnitNull(double? value, int unitType, string unit) : base(value, unitType, unit)
        {
        }
        public BaseValueTypeUnitNull(BaseValueTypeUnitNull reference) : base(reference)
        {
        }

        /// <summary>
        /// Ignored by XML because XmlSerializer does not support nullable types as attributes;
        /// SerializationDisplayValue carries the value instead.
        /// </summary>
        [XmlIgnore]
        public override double? DisplayValue
        {
            get
            {
                // A null base value is passed to the converter as 0, so the getter never reports
                // null from a null store.
                return CommonConverters.UnitConverter.ToSelectedUnit(_item1.HasValue ? _item1.Value : 0d, _item2, _item3);
            }
            set
            {
                // Assigning null stores the base-unit conversion of 0, not null.
                _item1 = CommonConverters.UnitConverter.ToBaseUnit(value.HasValue ? value.Value : 0d, _item2, _item3);
            }
        }

        /// <summary>
        /// Plain double mirror of DisplayValue for the Value attribute; a null base value is
        /// written as converted 0, and reading it back stores a non-null number, so null does not
        /// survive a round trip.
        /// </summary>
        [XmlAttribute("Value")]
        public double SerializationDisplayValue
        {
            get
            {
                return CommonConverters.UnitConverter.ToSelectedUnit(_item1.HasValue ? _item1.Value : 0d, _item2, _item3); ;
            }
            set
            {
                _item1 = CommonConverters.UnitConverter.ToBaseUnit(value, _item2, _item3);
            }
        }
    }
}
