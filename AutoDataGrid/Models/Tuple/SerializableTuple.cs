namespace AutoDataGrid.Models.Tuple
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2> : Interfaces.ISerializableTuple<T1, T2>
    {
        /// <summary>
        /// Represents the first serializable member of the tuple.
        /// </summary>
        protected T1 _item1;

        /// <summary>
        /// Represents the second serializable member of the tuple.
        /// </summary>
        protected T2 _item2;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2>"/> class.
        /// </summary>
        public SerializableTuple()
        {
            // Items start at their type defaults, null for reference types and zero for numbers.
            // XmlSerializer needs this parameterless constructor.
            this._item1 = default(T1);
            this._item2 = default(T2);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        public SerializableTuple(T1 item1, T2 item2)
        {
            // Items are stored as given. Reference-type items are shared with the caller, not
            // cloned.
            this._item1 = item1;
            this._item2 = item2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2> reference)
        {
            // This is a shallow copy: reference-type items end up shared by both tuples. The
            // reference must not be null.
            this._item1 = reference._item1;
            this._item2 = reference._item2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2> tuple)
            : this(tuple.Item1, tuple.Item2)
        {
        }

        /// <summary>
        /// Returns <b>true</b> if tuples are equal.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>Returns <b>true</b> if objects are equal.</returns>
        public override bool Equals(object obj)
        {
            // Same instance short-circuits to true. A null or differently typed object fails the
            // type test before Compare runs, so Compare never sees null from here. Both sides
            // compare, so a narrower tuple never equals a wider one.
            if (this == obj) return true;
            return (obj is SerializableTuple<T1, T2>) && Compare(obj as SerializableTuple<T1, T2>) && (obj as SerializableTuple<T1, T2>).Compare(this);
        }

        /// <summary>
        /// Returns the hash code of the object. For further information see MSDN.
        /// </summary>
        /// <returns>Hash code integer value.</returns>
        public override int GetHashCode()
        {
            // Equal tuples share their first two items, so those items make the hash.
            return HashCode.Combine(this._item1, this._item2);
        }
 
        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public virtual bool Compare(SerializableTuple<T1, T2> reference)
        {
            // Each item pair compares with the item's own Equals. Two null items count as equal,
            // and a null item against a non-null one counts as unequal. Item1 is checked before
            // Item2, and checking stops at the first mismatch.
            return (
                ((this._item1 != null) ? this._item1.Equals(reference._item1): reference._item1 == null) && 
                ((this._item2 != null) ? this._item2.Equals(reference._item2) : reference._item2 == null));
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2>(System.Tuple<T1, T2> tuple)
        {
            // A null System.Tuple converts to a null reference instead of throwing. Every wider
            // arity below repeats this.
            return (tuple != null) ? new SerializableTuple<T1, T2>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the first item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T1 Item1
        {
            // The items are XmlIgnore here, so a bare tuple writes none of them to XML. Subclasses
            // expose named public properties that alias the same fields for serialization.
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
        /// Gets or sets the second item of the tuple. 
        /// </summary>
        [XmlIgnore]
        public virtual T2 Item2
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
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2, T3> : SerializableTuple<T1, T2>, Interfaces.ISerializableTuple<T1, T2, T3>
    {
        /// <summary>
        /// Represents the third serializable member of the tuple.
        /// </summary>
        protected T3 _item3;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3>"/> class.
        /// </summary>
        public SerializableTuple()
            : base()
        {
            // Items 1 and 2 were already defaulted by the base constructor. Each arity adds only
            // its own field.
            this._item3 = default(T3);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        /// <param name="item3">The third item value.</param>
        public SerializableTuple(T1 item1, T2 item2, T3 item3)
            : base(item1, item2)
        {
            this._item3 = item3;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2, T3> reference)
            : base(reference)
        {
            // The base copies items 1 and 2, and each arity copies just its own extra field.
            this._item3 = reference._item3;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2, T3> tuple)
            : this(tuple.Item1, tuple.Item2, tuple.Item3)
        {
        }

        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public override bool Compare(SerializableTuple<T1, T2> reference)
        {
            // Compare is a single virtual chain keyed on the two-item base type. Each level checks
            // its own item and then defers to its base, so items are compared from the highest
            // index down to Item1.
            SerializableTuple<T1, T2, T3> reference2 = reference as SerializableTuple<T1, T2, T3>;
            if (reference2 != null)
            {
                return (
                    ((this._item3 != null) ? this._item3.Equals(reference2._item3) : reference2._item3 == null) &&
                    base.Compare(reference));
            }

            // A reference that is not at least this arity never equals this tuple. Called from the
            // narrower side, though, the narrower Compare looks only at the items it knows. For
            // example, (1,2).Compare((1,2,3)) is true, while (1,2,3).Compare((1,2)) is false.
            return false;
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2, T3>(System.Tuple<T1, T2, T3> tuple)
        {
            return (tuple != null) ? new SerializableTuple<T1, T2, T3>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the third item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T3 Item3
        {
            get
            {
                return this._item3;
            }
            set
            {
                this._item3 = value;
            }
        }
    }

    /// <summary>
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2, T3, T4> : SerializableTuple<T1, T2, T3>, Interfaces.ISerializableTuple<T1, T2, T3, T4>
    {
        /// <summary>
        /// Represents the fourth serializable member of the tuple.
        /// </summary>
        protected T4 _item4;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4>"/> class.
        /// </summary>
        public SerializableTuple()
            : base()
        {
            this._item4 = default(T4);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        /// <param name="item3">The third item value.</param>
        /// <param name="item4">The fourth item value.</param>
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4)
            : base(item1, item2, item3)
        {
            this._item4 = item4;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2, T3, T4> reference)
            : base(reference)
        {
            this._item4 = reference._item4;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2, T3, T4> tuple)
            : this(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4)
        {
        }

        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public override bool Compare(SerializableTuple<T1, T2> reference)
        {
            // The same pattern one arity higher: Item4 is checked first, then items 3, 2 and 1
            // through the base chain.
            SerializableTuple<T1, T2, T3, T4> reference2 = reference as SerializableTuple<T1, T2, T3, T4>;
            if (reference2 != null)
            {
                return (
                    ((this._item4 != null) ? this._item4.Equals(reference2._item4) : reference2._item4 == null) &&
                    base.Compare(reference));
            }

            return false;
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2, T3, T4>(System.Tuple<T1, T2, T3, T4> tuple)
        {
            return (tuple != null) ? new SerializableTuple<T1, T2, T3, T4>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the fourth item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T4 Item4
        {
            get
            {
                return this._item4;
            }
            set
            {
                this._item4 = value;
            }
        }
    }

    /// <summary>
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2, T3, T4, T5> : SerializableTuple<T1, T2, T3, T4>, Interfaces.ISerializableTuple<T1, T2, T3, T4, T5>
    {
        /// <summary>
        /// Represents the fifth serializable member of the tuple.
        /// </summary>
        protected T5 _item5;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5>"/> class.
        /// </summary>
        public SerializableTuple()
            : base()
        {
            this._item5 = default(T5);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        /// <param name="item3">The third item value.</param>
        /// <param name="item4">The fourth item value.</param>
        /// <param name="item5">The fifth item value.</param>
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
            : base(item1, item2, item3, item4)
        {
            this._item5 = item5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2, T3, T4, T5> reference)
            : base(reference)
        {
            this._item5 = reference._item5;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2, T3, T4, T5> tuple)
            : this(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5)
        {
        }

        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public override bool Compare(SerializableTuple<T1, T2> reference)
        {
            // Item5 is checked first, then the lower items through the base chain.
            SerializableTuple<T1, T2, T3, T4, T5> reference2 = reference as SerializableTuple<T1, T2, T3, T4, T5>;
            if (reference2 != null)
            {
                return (
                    ((this._item5 != null) ? this._item5.Equals(reference2._item5) : reference2._item5 == null) &&
                    base.Compare(reference));
            }

            return false;
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2, T3, T4, T5>(System.Tuple<T1, T2, T3, T4, T5> tuple)
        {
            return (tuple != null) ? new SerializableTuple<T1, T2, T3, T4, T5>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the fifth item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T5 Item5
        {
            get
            {
                return this._item5;
            }
            set
            {
                this._item5 = value;
            }
        }
    }

    /// <summary>
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2, T3, T4, T5, T6> : SerializableTuple<T1, T2, T3, T4, T5>, Interfaces.ISerializableTuple<T1, T2, T3, T4, T5, T6>
    {
        /// <summary>
        /// Represents the sixth serializable member of the tuple.
        /// </summary>
        protected T6 _item6;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6>"/> class.
        /// </summary>
        public SerializableTuple()
            : base()
        {
            this._item6 = default(T6);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        /// <param name="item3">The third item value.</param>
        /// <param name="item4">The fourth item value.</param>
        /// <param name="item5">The fifth item value.</param>
        /// <param name="item6">The sixth item value.</param>
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6)
            : base(item1, item2, item3, item4, item5)
        {
            this._item6 = item6;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2, T3, T4, T5, T6> reference)
            : base(reference)
        {
            this._item6 = reference._item6;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2, T3, T4, T5, T6> tuple)
            : this(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item6)
        {
        }

        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public override bool Compare(SerializableTuple<T1, T2> reference)
        {
            // Item6 is checked first, then the lower items through the base chain.
            SerializableTuple<T1, T2, T3, T4, T5, T6> reference2 = reference as SerializableTuple<T1, T2, T3, T4, T5, T6>;
            if (reference2 != null)
            {
                return (
                    ((this._item6 != null) ? this._item6.Equals(reference2._item6) : reference2._item6 == null) &&
                    base.Compare(reference));
            }

            return false;
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2, T3, T4, T5, T6>(System.Tuple<T1, T2, T3, T4, T5, T6> tuple)
        {
            return (tuple != null) ? new SerializableTuple<T1, T2, T3, T4, T5, T6>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the sixth item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T6 Item6
        {
            get
            {
                return this._item6;
            }
            set
            {
                this._item6 = value;
            }
        }
    }
    
    /// <summary>
    /// Represents an serializable Tuple.
    /// </summary>
    /// <typeparam name="T1">First tuple item type.</typeparam>
    /// <typeparam name="T2">Second tuple item type.</typeparam>
    [XmlType, Serializable]
    public class SerializableTuple<T1, T2, T3, T4, T5, T6, T7> : SerializableTuple<T1, T2, T3, T4, T5, T6>, Interfaces.ISerializableTuple<T1, T2, T3, T4, T5, T6, T7>
    {
        /// <summary>
        /// Represents the seventh serializable member of the tuple.
        /// </summary>
        protected T7 _item7;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6, T7>"/> class.
        /// </summary>
        public SerializableTuple()
            : base()
        {
            this._item7 = default(T7);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6, T7>"/> class.
        /// </summary>
        /// <param name="item1">The first item value.</param>
        /// <param name="item2">The second item value.</param>
        /// <param name="item3">The third item value.</param>
        /// <param name="item4">The fourth item value.</param>
        /// <param name="item5">The fifth item value.</param>
        /// <param name="item6">The sixth item value.</param>
        /// <param name="item7">The seventh item value.</param>
        public SerializableTuple(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5, T6 item6, T7 item7)
            : base(item1, item2, item3, item4, item5, item6)
        {
            this._item7 = item7;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6, T7>"/> class.
        /// </summary>
        /// <param name="reference">Reference to the other object which values will be copied.</param>
        public SerializableTuple(SerializableTuple<T1, T2, T3, T4, T5, T6, T7> reference)
            : base(reference)
        {
            this._item7 = reference._item7;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableTuple<T1, T2, T3, T4, T5, T6, T7>"/> class.
        /// </summary>
        /// <param name="tuple">Tuple which values will be copied.</param>
        public SerializableTuple(System.Tuple<T1, T2, T3, T4, T5, T6, T7> tuple)
            : this(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item6, tuple.Item7)
        {
        }

        /// <summary>
        /// Wether the objects are equal.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        public override bool Compare(SerializableTuple<T1, T2> reference)
        {
            // Item7 is checked first, then items 6 down to 1 through the base chain.
            SerializableTuple<T1, T2, T3, T4, T5, T6, T7> reference2 = reference as SerializableTuple<T1, T2, T3, T4, T5, T6, T7>;
            if (reference2 != null)
            {
                return (
                    ((this._item7 != null) ? this._item7.Equals(reference2._item7) : reference2._item7 == null) &&
                    base.Compare(reference));
            }

            return false;
        }

        /// <summary>
        /// Returns <b>SerializableTuple</b> instance of <b>System.Tuple</b>
        /// </summary>
        /// <param name="tuple">Source tuple.</param>
        /// <returns>Destination tuple.</returns>
        public static implicit operator SerializableTuple<T1, T2, T3, T4, T5, T6, T7>(System.Tuple<T1, T2, T3, T4, T5, T6, T7> tuple)
        {
            // As at the lower arities, null converts to null.
            return (tuple != null) ? new SerializableTuple<T1, T2, T3, T4, T5, T6, T7>(tuple) : null;
        }

        /// <summary>
        /// Gets or sets the seventh item of the tuple.
        /// </summary>
        [XmlIgnore]
        public virtual T7 Item7
        {
            get
            {
                return this._item7;
            }
            set
            {
                this._item7 = value;
            }
        }
    }
}
