/*
 * Gives string-named master models their uniqueness rule: on a clash the name becomes the current
 * Name, a space and a counter starting at 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataBaseCore
{
    [Serializable]
    [XmlType("BaseModelString")]
    public abstract class BaseModelString : BaseModelTemplate<string>
    {
        #region methods
        /// <summary>
        /// Example: Name "Pump" is also held by another entry, so "Pump 1" is tried, then "Pump 2"
        /// if that is taken too; the reference entry is skipped so it never clashes with itself.
        /// </summary>
        protected override void SetNameReference<M>(IList<M> table, M reference, ref string targetName, ref bool result, bool number = false)
        {
            int id = 1;
            string name = targetName;
            while (table.FirstOrDefault((item) => !ReferenceEquals(item, reference) && (item as BaseModelTemplate<string>).Name == name) != null)
            {
                name = Name + " " + (id++);
                result = true;
            }
            targetName = name;
        }

        /// <summary>
        /// With number set, a numbered name is forced even without a clash, so "Pump" becomes at
        /// least "Pump 1"; no entry is skipped here.
        /// </summary>
        protected override void SetNameOther<M>(IList<M> table, ref string targetName, ref bool result, bool number)
        {
            int id = 1;
            string name = targetName;
            if (number)
            {
                name = Name + " " + (id++);
                result = true;
            }
            while (table.FirstOrDefault((item) => (item as BaseModelTemplate<string>).Name == name) != null)
            {
                name = Name + " " + (id++);
                result = true;
            }
            targetName = name;
        }

        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);
        #endregion
    }
}
