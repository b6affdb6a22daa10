/*
 * Pairs one BaseValueTypeUnit with a list of string variants under the XML type name
 * BaseValueTypeUnitVariants; all construction and copying is done by ValueVariants.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AutoDataGrid.Models.Tuple.SpecializedOverrides
{
    [Serializable]
    [XmlType("BaseValueTypeUnitVariants")]
    public class BaseValueTypeUnitVariants : ValueVariants<BaseValueTypeUnit, string>
    {
        public BaseValueTypeUnitVariants()
        {          
        }

        public BaseValueTypeUnitVariants(BaseValueTypeUnit value, IEnumerable<string> variants) : base(value, variants)
        {
        }

        /// <summary>
        /// Copy construction is passed straight to the ValueVariants copy constructor.
        /// </summary>
        public BaseValueTypeUnitVariants(BaseValueTypeUnitVariants reference) : base(reference)
        {
        }
    }
}
