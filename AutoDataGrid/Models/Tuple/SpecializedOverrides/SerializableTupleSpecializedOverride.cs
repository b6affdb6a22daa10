namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Unit specific value.
    /// </summary>
    [XmlType("UnitValue"), Serializable]
    public class UnitValue : SerializableTuple<string, double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValue"/> class.
        /// </summary>
        public UnitValue()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValue"/> class.
        /// </summary>
        /// <param name="unit">Unit label.</param>
        /// <param name="value">Type value.</param>
        public UnitValue(string unit, double value)
            : base()
        {
            // Fields are set directly, which gives the same result as the two-item base
            // constructor with (unit, value).
            this._item1 = unit;
            this._item2 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitValue"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public UnitValue(UnitValue reference)
            : base(reference)
        {
        }

        /// <summary>
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override string Item1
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
        /// Gets or sets measured value.
        /// </summary>
        [XmlIgnore]
        public override double Item2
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlAttribute("Unit")]
        public string Unit
        {
            // Unit and Value are the only members written to XML for this type, as attributes.
            // They alias _item1 and _item2, so changing one also changes Item1 or Item2.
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
        /// Gets or sets value.
        /// </summary>
        [XmlAttribute("Value")]
        public double Value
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
    }

    /// <summary>
    /// Unit specific value.
    /// </summary>
    [XmlType("BaseValueUnit"), Serializable]
    public class BaseValueUnit : SerializableTuple<double, string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnit"/> class.
        /// </summary>
        public BaseValueUnit()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnit"/> class.
        /// </summary>
        /// <param name="unit">Unit label.</param>
        /// <param name="value">Type value.</param>
        public BaseValueUnit(double value, string unit)
            : base()
        {
            // The parameter order is value first, then unit. The value goes to Item1 and the unit
            // to Item2, the reverse of UnitValue.
            this._item2 = unit;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueUnit"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public BaseValueUnit(BaseValueUnit reference)
            : base(reference)
        {
        }

        /// <summary>
        /// Gets or sets measured value.
        /// </summary>
        [XmlIgnore]
        public override double Item1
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override string Item2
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
        /// Gets or sets value.
        /// </summary>
        [XmlAttribute("BaseValue")]
        public double BaseValue
        {
            // BaseValue and Unit are the XML attributes. They alias _item1 and _item2 in that
            // order.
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlAttribute("Unit")]
        public string Unit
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
    }

    /// <summary>
    /// Unit specific value.
    /// </summary>
    [XmlType("TypeValue"), Serializable]
    public class TypeValue : SerializableTuple<int, double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValue"/> class.
        /// </summary>
        public TypeValue()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValue"/> class.
        /// </summary>
        /// <param name="unitType">Unit type.</param>
        /// <param name="value">Type value.</param>
        public TypeValue(int unitType, double value)
            : base()
        {
            // The integer unit type is Item1 and the double value is Item2.
            this._item1 = unitType;
            this._item2 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeValue"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public TypeValue(TypeValue reference)
            : base(reference)
        {
        }

        /// <summary>
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override int Item1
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
        /// Gets or sets measured value.
        /// </summary>
        [XmlIgnore]
        public override double Item2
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlAttribute("UnitType")]
        public int UnitType
        {
            // UnitType and Value are the XML attributes and alias _item1 and _item2.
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
        /// Gets or sets value.
        /// </summary>
        [XmlAttribute("Value")]
        public double Value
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
    }

    /// <summary>
    /// Unit specific value.
    /// </summary>
    [XmlType("BaseValueType"), Serializable]
    public class BaseValueType : SerializableTuple<double, int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueType"/> class.
        /// </summary>
        public BaseValueType()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueType"/> class.
        /// </summary>
        /// <param name="unitType">Unit type.</param>
        /// <param name="value">Type value.</param>
        public BaseValueType(double value, int unitType)
            : base()
        {
            // The value goes to Item1 and the integer unit type to Item2, the reverse of
            // TypeValue.
            this._item2 = unitType;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseValueType"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public BaseValueType(BaseValueType reference)
            : base(reference)
        {
        }

        /// <summary>
        /// Gets or sets measured value.
        /// </summary>
        [XmlIgnore]
        public override double Item1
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override int Item2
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
        /// Gets or sets value.
        /// </summary>
        [XmlAttribute("BaseValue")]
        public double BaseValue
        {
            // BaseValue and UnitType are the XML attributes and alias _item1 and _item2.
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
        /// Gets or sets label unit item.
        /// </summary>
        [XmlAttribute("UnitType")]
        public int UnitType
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
    }

    /// <summary>
    /// Collection specific value.
    /// </summary>
    [XmlType("CollectionType"), Serializable]
    public class CollectionType : SerializableTuple<System.Collections.IEnumerable, Type>
    {
        /// <summary>
        /// Represents type of collection.
        /// </summary>
        protected Type _collectionType;

        /// <summary>
        /// Represents the string enumeration item.
        /// </summary>
        protected List<object> _collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionType"/> class.
        /// </summary>
        public CollectionType()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionType"/> class.
        /// </summary>
        /// <param name="value">Collection value.</param>
        /// <param name="unitType">Type of collection items.</param>
        public CollectionType(System.Collections.IEnumerable value, Type unitType)
            : base()
        {
            // The collection is assigned through the Item1 setter so that its runtime type is
            // recorded. That type is used later to rebuild the same kind of collection after
            // loading from XML.
            this._item2 = unitType;
            this.Item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionType"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public CollectionType(CollectionType reference)
            : base(reference)
        {
            // The base copy constructor does not know about _collectionType, so it is copied here.
            // _collection is not copied and is rebuilt on demand from the shared Item1.
            this._collectionType = reference._collectionType;
        }

        /// <summary>
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override System.Collections.IEnumerable Item1
        {
            get
            {
                // After XML loading only the flat list is filled. The first read of Item1 rebuilds
                // the real collection from it.
                this.UpdateItem1();
                return this._item1;
            }
            set
            {
                this._item1 = value;
                // Each assignment re-records the runtime type. A null assignment keeps the
                // previously recorded type.
                this.UpdateCollectionType();
            }
        }

        /// <summary>
        /// Gets or sets collection type item.
        /// </summary>
        [XmlIgnore]
        public override Type Item2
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
        /// Gets or sets collection type item.
        /// </summary>
        [XmlIgnore]
        public Type Type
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
        /// Gets or sets type of collection.
        /// </summary>
        [XmlElement("TypeOfCollection")]
        public string TypeOfCollection
        {
            get
            {
                // The type is computed lazily here in case Item1 was set without going through the
                // setter. With no collection it comes out as an empty string.
                if (this._collectionType == null)
                {
                    this.UpdateCollectionType();
                }

                return (this._collectionType != null) ? this._collectionType.AssemblyQualifiedName : string.Empty;
            }
            set
            {
                // Type.GetType returns null for a name it cannot resolve. Rebuilding Item1 depends
                // on this value being resolved.
                this._collectionType = Type.GetType(value);
            }
        }

        /// <summary>
        /// Gets or sets collection.
        /// </summary>
        [XmlElement("CollectionItem")]
        public List<object> Collection
        {
            get
            {
                // The flat list is built once from Item1 and then kept. Later changes to the Item1
                // collection do not show in this list while it is held.
                this.UpdateCollection();
                return this._collection;
            }
            set
            {
                this._collection = value;
            }
        }

        /// <summary>
        /// Gets or sets type of collection items.
        /// </summary>
        [XmlElement("ItemType")]
        public string TypeName
        {
            get
            {
                // This reads the item type's name, so Item2 must be set before the object is
                // written to XML.
                return this._item2.AssemblyQualifiedName;
            }
            set
            {
                this._item2 = Type.GetType(value);
            }
        }

        /// <summary>
        /// Updates type from collection.
        /// </summary>
        protected void UpdateCollectionType()
        {
            // A null collection leaves the recorded type unchanged.
            if (this._item1 != null)
                this._collectionType = this._item1.GetType();
        }

        /// <summary>
        /// Updates collection from collection.
        /// </summary>
        protected void UpdateCollection()
        {
            // Items are copied as objects in enumeration order. An empty collection gives an empty
            // list, and a null one gives no list.
            if (this._collection == null && this._item1 != null)
            {
                this._collection = new List<object>();
                foreach (var item in this._item1)
                    this._collection.Add(item);
            }
        }

        /// <summary>
        /// Updates items from collection.
        /// </summary>
        protected void UpdateItem1()
        {
            // Rebuilding happens only when the real collection is missing and a flat list exists.
            // Once Item1 is set, this does nothing.
            if (this._item1 == null && this._collection != null)
            {
                // A missing or unresolvable type name rebuilds a plain list.
                this._collectionType = this._collectionType ?? typeof(List<object>);
                // If collection type is array:
                if (this._collectionType.IsArray)
                {
                    // For array types the result is always object[], whatever the recorded element
                    // type.
                    this._item1 = this._collection.ToArray();
                }
                else
                {
                    // Constructors are tried in order: one taking IEnumerable, then
                    // IEnumerable<object>, then IList<object>, then List<object>. The first match
                    // wins.
                    ConstructorInfo collectionTypeConstructor = 
                            this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.IEnumerable) });
                    if (collectionTypeConstructor == null)
                    {
                        collectionTypeConstructor = this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.IEnumerable<object>) });
                        if (collectionTypeConstructor == null)
                        {
                            collectionTypeConstructor = 
                                this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.IList<object>) }) ??
                                this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.List<object>) });
                        }
                    }

                    if (collectionTypeConstructor != null)
                    {
                        // If the constructed object is not an IEnumerable, the as-cast leaves
                        // Item1 null.
                        this._item1 = collectionTypeConstructor.Invoke(new object[] { this._collection }) as System.Collections.IEnumerable;
                    }
                }

                // The flat list is cleared whether or not a constructor was found. If none
                // matched, both Item1 and the list are left null.
                this._collection = null;
            }
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType, Serializable]
    public class ValueVariants<T1, T2> : SerializableTuple<T1, System.Collections.Generic.IEnumerable<T2>>
    {
        /// <summary>
        /// Represents type of collection.
        /// </summary>
        protected Type _collectionType;

        /// <summary>
        /// Represents the string enumeration item.
        /// </summary>
        protected List<T2> _collection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants<T1, T2>"/> class.
        /// </summary>
        public ValueVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants<T1, T2>"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariants(T1 value, System.Collections.Generic.IEnumerable<T2> variants)
            : base()
        {
            // Variants go through the Item2 setter so their runtime type is recorded for
            // rebuilding after loading from XML.
            this.Item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants<T1, T2>"/> class from other instance.
        /// </summary>
        /// <param name="reference">Instance to be cloned.</param>
        public ValueVariants(ValueVariants<T1, T2> reference)
            : base(reference)
        {
            // The base copy does not cover the recorded collection type, so it is copied here. The
            // variants collection itself is shared, not cloned.
            this._collectionType = reference._collectionType;
        }

        /// <summary>
        /// Gets or sets label unit item.
        /// </summary>
        [XmlIgnore]
        public override T1 Item1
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
        /// Gets or sets measured value.
        /// </summary>
        [XmlIgnore]
        public override System.Collections.Generic.IEnumerable<T2> Item2
        {
            get
            {
                // After XML loading only the Variants list is filled. The first read of Item2
                // rebuilds the collection of the recorded type.
                this.UpdateItem2();
                return this._item2;
            }
            set
            {
                this._item2 = value;
                this.UpdateCollectionType();
            }
        }

        /// <summary>
        /// Pick value.
        /// </summary>
        [XmlElement("Value")]
        public T1 SelectedValue
        {
            // The selected value is written as a Value element. Unlike the unit types, it is not
            // an attribute, so complex types such as UnitValue can be stored.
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
        /// Gets or sets type of collection.
        /// </summary>
        [XmlElement("TypeOfCollection")]
        public string TypeOfCollection
        {
            get
            {
                // The type is computed lazily because subclass constructors assign _item2 directly
                // and bypass the setter. With no variants it comes out as an empty string.
                if (this._collectionType == null)
                {
                    this.UpdateCollectionType();
                }

                return (this._collectionType != null) ? this._collectionType.AssemblyQualifiedName : string.Empty;
            }
            set
            {
                // An unresolvable name yields null.
                this._collectionType = Type.GetType(value);
            }
        }

        /// <summary>
        /// Gets or sets type of collection items.
        /// </summary>
        [XmlElement("VariantItem")]
        public List<T2> Variants
        {
            get
            {
                // A copy is made once from Item2 and then kept. Later changes to Item2 are not
                // reflected while it is held.
                this.UpdateCollection();
                return this._collection;
            }
            set
            {
                this._collection = value;
            }
        }

        /// <summary>
        /// Updates type from collection.
        /// </summary>
        protected void UpdateCollectionType()
        {
            if (this._item2 != null)
                this._collectionType = this._item2.GetType();
        }

        /// <summary>
        /// Updates collection from collection.
        /// </summary>
        protected void UpdateCollection()
        {
            if (this._collection == null && this._item2 != null)
            {
                // The List<T2> copy constructor enumerates the variants once, in order.
                this._collection = new List<T2>(this._item2);
            }
        }

        /// <summary>
        /// Updates items from collection.
        /// </summary>
        protected void UpdateItem2()
        {
            if (this._item2 == null && this._collection != null)
            {
                // A missing or unresolvable type name rebuilds a plain list.
                this._collectionType = this._collectionType ?? typeof(List<T2>);
                // If collection type is array:
                if (this._collectionType.IsArray)
                {
                    // For array types the result is a T2[] holding the list's elements.
                    this._item2 = this._collection.ToArray();
                }
                else
                {
                    // Constructors are tried in order: IEnumerable, then IEnumerable<T2>, then
                    // IList<T2>, then List<T2>. The first match wins.
                    ConstructorInfo collectionTypeConstructor =
                            this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.IEnumerable) });
                    if (collectionTypeConstructor == null)
                    {
                        collectionTypeConstructor = this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.IEnumerable<T2>) });
                        if (collectionTypeConstructor == null)
                        {
                            collectionTypeConstructor =
                                this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.IList<T2>) }) ??
                                this._collectionType.GetConstructor(new Type[] { typeof(System.Collections.Generic.List<T2>) });
                        }
                    }

                    if (collectionTypeConstructor != null)
                    {
                        this._item2 = collectionTypeConstructor.Invoke(new object[] { this._collection }) as IEnumerable<T2>;
                    }
                }

                // The list is cleared whatever happened. If no constructor matched, Item2 stays
                // null.
                this._collection = null;
            }
        }
    }

    /// <summary>
    /// Represents variants specific value.
    /// </summary>
    [XmlType, Serializable]
    public class ValueVariants<T> : ValueVariants<T, T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants"/> class.
        /// </summary>
        public ValueVariants()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants"/> class.
        /// </summary>
        /// <param name="value">Value to be selected.</param>
        /// <param name="variants">Variants for element to select.</param>
        public ValueVariants(T value, System.Collections.Generic.IEnumerable<T> variants)
            : base()
        {
            // This uses the Item2 setter, so the collection type is recorded immediately.
            this.Item2 = variants;
            this._item1 = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueVariants"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public ValueVariants(ValueVariants<T> reference)
            : base(reference)
        {
        }
    }
}
