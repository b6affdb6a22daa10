namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueVariantsFileSystemInfo"), Serializable]
    public class ValueVariantsFileSystemInfo : ValueVariants<System.IO.FileSystemInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsFileSystemInfo"/> class.
        /// </summary>
        public ValueVariantsFileSystemInfo()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsFileSystemInfo"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariantsFileSystemInfo(System.IO.FileSystemInfo value, System.Collections.Generic.IEnumerable<System.IO.FileSystemInfo> variants)
            : base()
        {
            // Fields are set directly, so the collection type is recorded lazily when
            // TypeOfCollection is first read, not here.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsFileSystemInfo"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueVariantsFileSystemInfo(ValueVariantsFileSystemInfo reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueVariantsInt"), Serializable]
    public class ValueVariantsInt : ValueVariants<int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsInt"/> class.
        /// </summary>
        public ValueVariantsInt()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsInt"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariantsInt(int value, System.Collections.Generic.IEnumerable<int> variants)
            : base()
        {
            // Fields are set directly, so the collection type is recorded lazily when
            // TypeOfCollection is first read, not here.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsInt"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueVariantsInt(ValueVariantsInt reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueVariantsString"), Serializable]
    public class ValueVariantsString : ValueVariants<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsString"/> class.
        /// </summary>
        public ValueVariantsString()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsString"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariantsString(string value, System.Collections.Generic.IEnumerable<string> variants)
            : base()
        {
            // Fields are set directly, so the collection type is recorded lazily when
            // TypeOfCollection is first read, not here.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsString"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueVariantsString(ValueVariantsString reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueVariantsObject"), Serializable]
    public class ValueVariantsObject : ValueVariants<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsObject"/> class.
        /// </summary>
        public ValueVariantsObject()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsObject"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariantsObject(object value, System.Collections.Generic.IEnumerable<object> variants)
            : base()
        {
            // Fields are set directly, so the collection type is recorded lazily when
            // TypeOfCollection is first read, not here.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariantsObject"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueVariantsObject(ValueVariantsObject reference)
            : base(reference)
        {
        }
    }
}

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType, Serializable]
    public class ValueSwitchableVariants<T> : SerializableTuple<T, T[]>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariants<T>"/> class.
        /// </summary>
        public ValueSwitchableVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariants<T>"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueSwitchableVariants(T value, T[] variants)
            : base()
        {
            // Variants are a plain array, which XmlSerializer handles directly. No collection-type
            // bookkeeping or rebuilding is needed, unlike ValueVariants.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariants<T>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueSwitchableVariants(ValueSwitchableVariants<T> reference)
            : base(reference)
        {
        }

        /// <summary>
        /// Gets or sets selected value.
        /// </summary>
        [XmlIgnore]
        public override T Item1
        {
            get
            {
                return this._item1;
            }
            set
            {
                this._item1 = value;
            }
        }

        /// <summary>
        /// Gets or sets switchable value.
        /// </summary>
        [XmlIgnore]
        public override T[] Item2
        {
            get
            {
                return this._item2;
            }
            set
            {
                this._item2 = value;
            }
        }

        /// <summary>
        /// Gets or sets selected value.
        /// </summary>
        [XmlElement("Value")]
        public T SelectedValue
        {
            // The selected value is written as a Value element, as the variants are, so an object
            // value can be stored too.
            get
            {
                return this._item1;
            }
            set
            {
                this._item1 = value;
            }
        }

        /// <summary>
        /// Gets or switchable value.
        /// </summary>
        [XmlElement("SwitchableVariants")]
        public T[] Variants
        {
            // This returns the stored array itself, so changes through it change this instance.
            get
            {
                return this._item2;
            }
            set
            {
                this._item2 = value;
            }
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueSwitchableVariantsString"), Serializable]
    public class ValueSwitchableVariantsString : ValueSwitchableVariants<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsString"/> class.
        /// </summary>
        public ValueSwitchableVariantsString()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsString"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueSwitchableVariantsString(string value, string[] variants)
            : base()
        {
            // Fields are set directly. The array is stored as given and shared with the caller.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsString"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueSwitchableVariantsString(ValueSwitchableVariantsString reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType("ValueSwitchableVariantsObject"), Serializable]
    public class ValueSwitchableVariantsObject : ValueSwitchableVariants<object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsObject"/> class.
        /// </summary>
        public ValueSwitchableVariantsObject()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsObject"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueSwitchableVariantsObject(object value, object[] variants)
            : base()
        {
            // Fields are set directly. The array is stored as given and shared with the caller.
            this._item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueSwitchableVariantsObject"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueSwitchableVariantsObject(ValueSwitchableVariantsObject reference)
            : base(reference)
        {
        }
    }
}

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Specific for unit value variants.
    /// </summary>
    [XmlType("UnitValueVariants"), Serializable]
    public class UnitValueVariants : ValueVariants<UnitValue, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValueVariants"/> class.
        /// </summary>
        public UnitValueVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValueVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public UnitValueVariants(UnitValue value, IEnumerable<string> variants)
            : base(value, variants)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValueVariants"/> class.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public UnitValueVariants(UnitValueVariants reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Specific for unit value variants.
    /// </summary>
    [XmlType("BaseValueUnitVariants"), Serializable]
    public class BaseValueUnitVariants : ValueVariants<BaseValueUnit, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnitVariants"/> class.
        /// </summary>
        public BaseValueUnitVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnitVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public BaseValueUnitVariants(BaseValueUnit value, IEnumerable<string> variants)
            : base(value, variants)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnitVariants"/> class.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public BaseValueUnitVariants(BaseValueUnitVariants reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Specific for unit value variants.
    /// </summary>
    [XmlType("TypeValueVariants"), Serializable]
    public class TypeValueVariants : ValueVariants<TypeValue, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValueVariants"/> class.
        /// </summary>
        public TypeValueVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValueVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public TypeValueVariants(TypeValue value, IEnumerable<string> variants)
            : base(value, variants)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValueVariants"/> class.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public TypeValueVariants(TypeValueVariants reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Specific for unit value variants.
    /// </summary>
    [XmlType("BaseValueTypeVariants"), Serializable]
    public class BaseValueTypeVariants : ValueVariants<BaseValueType, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueTypeVariants"/> class.
        /// </summary>
        public BaseValueTypeVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueTypeVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public BaseValueTypeVariants(BaseValueType value, IEnumerable<string> variants)
            : base(value, variants)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueTypeVariants"/> class.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public BaseValueTypeVariants(BaseValueTypeVariants reference)
            : base(reference)
        {
        }
    }

    /// <summary>
    /// Specific for unit value variants.
    /// </summary>
    [XmlType("TypeUnitValueVariants"), Serializable]
    public class TypeUnitValueVariants : ValueVariants<TypeUnitValue, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeUnitValueVariants"/> class.
        /// </summary>
        public TypeUnitValueVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeUnitValueVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public TypeUnitValueVariants(TypeUnitValue value, IEnumerable<string> variants)
            : base(value, variants)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeUnitValueVariants"/> class.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public TypeUnitValueVariants(TypeUnitValueVariants reference)
            : base(reference)
        {
        }
    }
}
