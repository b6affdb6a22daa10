/*
 * Extends a value-with-variants tuple with a minimum and a maximum, both exposed as the
 * MinBaseValue and MaxBaseValue XML attributes. The three-parameter base adds the two bound slots
 * to ValueVariants, which keeps the value and the variant list. The one-parameter base fixes the
 * variants to strings and the bounds to double, and makes a default instance unbounded. Each
 * concrete class binds that base to one value tuple type and only forwards its constructors. No
 * code here checks the value against the bounds.
 */
using AutoDataGrid.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    /// <summary>
    /// Adds slots three and four to the value and variant list held by ValueVariants; both are
    /// bounds of type T3.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class ValueVariantsRange<T1, T2, T3> :
        ValueVariants<T1, T2>,
        ISerializableTuple<T1, IEnumerable<T2>, T3, T3>
    {
        protected T3 _item3;
        protected T3 _item4;

        /// <summary>
        /// The generic default leaves both bounds at default(T3), for example 0 and 0 when T3 is
        /// double, unlike the derived default.
        /// </summary>
        protected ValueVariantsRange() : base()
        {
            _item3 = default(T3);
            _item4 = default(T3);
        }

        protected ValueVariantsRange(T1 tuple, IEnumerable<T2> variants, T3 minValue, T3 maxValue) : base(tuple, variants) 
        {
            _item3 = minValue;
            _item4 = maxValue;
        }

        /// <summary>
        /// Base copies the value and variants first, then the bounds are copied; a reference-type
        /// T3 would be shared, not cloned.
        /// </summary>
        protected ValueVariantsRange(ValueVariantsRange<T1, T2, T3> reference): base(reference)
        {
            _item3 = reference._item3;
            _item4 = reference._item4;
        }

        /// <summary>
        /// Sets only the bounds; with no explicit initializer, C# runs the parameterless
        /// ValueVariants constructor for the value and variants.
        /// </summary>
        protected ValueVariantsRange(T3 val3, T3 val4)
        {
            _item3 = val3;
            _item4 = val4;
        }

        /// <summary>
        /// Item3 and Item4 are plain, non-virtual properties kept out of the XML; the bounds are
        /// written only through MinBaseValue and MaxBaseValue.
        /// </summary>
        [XmlIgnore]
        public T3 Item3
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
        public T3 Item4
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
        /// Serialized as MinBaseValue whatever the value tuple's unit, since no conversion is done
        /// here.
        /// </summary>
        [XmlAttribute("MinBaseValue")]
        public T3 MinBaseValue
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

        [XmlAttribute("MaxBaseValue")]
        public T3 MaxBaseValue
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
    /// Fixes variants to strings and bounds to double for all concrete types below.
    /// </summary>
    [Serializable]
    [XmlType]
    public abstract class ValueVariantsRange<T>:
        ValueVariantsRange<T, string, double>
    {
        /// <summary>
        /// The bounds-only constructor makes a default instance unbounded: negative infinity
        /// through positive infinity.
        /// </summary>
        protected ValueVariantsRange() : base(double.NegativeInfinity, double.PositiveInfinity)
        {
        }

        protected ValueVariantsRange(T tuple, IEnumerable<string> variants, double minValue, double maxValue) : base(tuple, variants, minValue, maxValue)
        {
        }

        protected ValueVariantsRange(ValueVariantsRange<T> reference) : base(reference)
        {
        }

        protected ValueVariantsRange(double val3, double val4) : base(val3, val4)
        {
        }
    }

    [Serializable]
    [XmlType("UnitValueVariantsRange")]
    public class UnitValueVariantsRange:
        ValueVariantsRange<UnitValue>
    {
        /// <summary>
        /// The parameterless constructor reaches the infinite-bound default of
        /// ValueVariantsRange&lt;T&gt;.
        /// </summary>
        public UnitValueVariantsRange()
        {
        }

        /// <summary>
        /// Value, variants and bounds are passed through unchanged; min above max is not rejected.
        /// </summary>
        public UnitValueVariantsRange(UnitValue value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public UnitValueVariantsRange(UnitValueVariantsRange reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("BaseValueUnitVariantsRange")]
    public class BaseValueUnitVariantsRange: 
        ValueVariantsRange<BaseValueUnit>
    {
        public BaseValueUnitVariantsRange()
        {
        }

        /// <summary>
        /// Same forwarding as the other concrete types; only the value tuple type differs.
        /// </summary>
        public BaseValueUnitVariantsRange(BaseValueUnit value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public BaseValueUnitVariantsRange(BaseValueUnitVariantsRange reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("TypeValueVariantsRange")]
    public class TypeValueVariantsRange: 
        ValueVariantsRange<TypeValue>
    {
        public TypeValueVariantsRange()
        {
        }

        public TypeValueVariantsRange(TypeValue value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public TypeValueVariantsRange(TypeValueVariantsRange reference) : base(reference)
        {
        }
    }

    [Serializable]
    [XmlType("BaseValueTypeVariantsRange")]
    public class BaseValueTypeVariantsRange : 
        ValueVariantsRange<BaseValueType>
    {
        public BaseValueTypeVariantsRange()
        {
        }

        public BaseValueTypeVariantsRange(BaseValueType value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public BaseValueTypeVariantsRange(BaseValueTypeVariantsRange reference) : base(reference)
        {
        }
    }

    /// <summary>
    /// UnitValueVariantsRange for a value that keeps its quantity type.
    /// </summary>
    [Serializable]
    [XmlType("TypeUnitValueVariantsRange")]
    public class TypeUnitValueVariantsRange : 
        ValueVariantsRange<TypeUnitValue>
    {
        public TypeUnitValueVariantsRange()
        {
        }

        /// <summary>
        /// The value arrives as a TypeUnitValue; its own unit data is not compared with the bounds.
        /// </summary>
        public TypeUnitValueVariantsRange(TypeUnitValue value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public TypeUnitValueVariantsRange(TypeUnitValueVariantsRange reference) : base(reference)
        {
        }
    }

    /// <summary>
    /// BaseValueUnitVariantsRange for a value that keeps its quantity type.
    /// </summary>
    [Serializable]
    [XmlType("BaseValueTypeUnitVariantsRange")]
    public class BaseValueTypeUnitVariantsRange : 
        ValueVariantsRange<BaseValueTypeUnit>
    {
        public BaseValueTypeUnitVariantsRange()
        {
        }

        /// <summary>
        /// The value arrives as a BaseValueTypeUnit, and the bounds are stored without unit
        /// conversion.
        /// </summary>
        public BaseValueTypeUnitVariantsRange(BaseValueTypeUnit value, IEnumerable<string> variants, double min, double max) : base(value, variants, min, max)
        {
        }

        public BaseValueTypeUnitVariantsRange(BaseValueTypeUnitVariantsRange reference) : base(reference)
        {
        }
    }
}
