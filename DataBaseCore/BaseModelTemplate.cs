/*
 * Stores a model's name as a generic value written as the Name XML attribute and implements
 * MakeNameUnique by handing the search to one of two abstract strategies: one that skips a
 * reference entry and one that compares against every entry. The strategies work on a copy of the
 * name and set result when they change it; the Name property is written only in that case.
 * BaseModelInt supplies the integer strategy, which counts upward from the current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataBaseCore
{
    [Serializable]
    [XmlType]
    public abstract class BaseModelTemplate<T> : BaseModel
    {
        #region variables
        protected T _name;
        #endregion

        #region constructors
        public BaseModelTemplate()
        {
            _name = default(T);
        }
        #endregion

        #region properties
        #region anys
        [XmlAttribute("Name")]
        public T Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// A null table leaves the name as it is and returns false.
        /// </summary>
        public override bool MakeNameUnique<M>(IList<M> table, M reference = null, bool number = false)
        {
            bool result = false;
            T name = Name;
            if (table != null)
            {
                if (reference != null)
                {
                    SetNameReference(table, reference, ref name, ref result, number);
                }
                else
                {
                    SetNameOther(table, ref name, ref result, number);
                }
            }
            if (result)
            {
                Name = name;
            }
            return result;
        }

        protected abstract void SetNameReference<M>(IList<M> table, M reference, ref T targetName, ref bool result, bool number = false) where M : BaseModel;

        protected abstract void SetNameOther<M>(IList<M> table, ref T targetName, ref bool result, bool number = false) where M : BaseModel;

        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);

        public override object NameBoxed() => _name;
        #endregion
    }

    [Serializable]
    [XmlType("BaseModelInt")]
    public abstract class BaseModelInt : BaseModelTemplate<int>
    {
        #region methods
        /// <summary>
        /// Example: name 3 while other entries hold 3 and 4, so the name goes to 4, then 5, and
        /// result becomes true; the reference entry's own 3 is not counted.
        /// </summary>
        protected override void SetNameReference<M>(IList<M> table, M reference, ref int targetName, ref bool result, bool number = false)
        {
            int name = targetName;
            while (table.FirstOrDefault((item) => !ReferenceEquals(item, reference) && (item as BaseModelTemplate<int>).Name == name) != null)
            {
                name++;
                result = true;
            }
            targetName = name;
        }

        /// <summary>
        /// Same upward count, but every entry of table counts, this one included if it is in the
        /// list.
        /// </summary>
        protected override void SetNameOther<M>(IList<M> table, ref int targetName, ref bool result, bool number = false)
        {
            int name = targetName;
            while (table.FirstOrDefault((item) => (item as BaseModelTemplate<int>).Name == name) != null)
            {
                name++;
                result = true;
            }
            targetName = name;
        }

        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);
        #endregion
    }
}
