/*
 * Used model whose string _name selects a base model by name and is kept unique among sibling used
 * models by appending counters. SetPartName builds the choosable names from the base objects,
 * putting the current name first when no base object carries it. RemoveAdditionalName later drops
 * that extra entry once another value is selected.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;

#endregion

namespace DataBaseCore
{
	[Serializable]
	[XmlType("UsedModelString")]
	public abstract class UsedBaseModelString : UsedBaseModelTemplate <string>
	{
		#region Vars

		/// <summary>
		/// Name kept in the choice list only because no base object has it; null when there is
		/// none.
		/// </summary>
		protected string _additionalName;

		#endregion

		#region Constructors

		protected UsedBaseModelString () {}

		protected UsedBaseModelString (UsedBaseModelString reference) : base (reference)
		{
		}

		#endregion

		public override void SetPartName <T> (IList <T> baseObjects)
		{
			// Every base object must be a BaseModelTemplate<string>, else the cast gives null and
			// reading Name throws.
			var names     = baseObjects.Select (item => (item as BaseModelTemplate<string>).Name).ToList ();

			if ( _name != null  &&  !names.Contains (_name) ) {
				 _additionalName = _name;
				 names.Insert (0, _additionalName);
			}

			UsedName = new ValueVariantsString (_name, names);
		}

		public override bool CheckEmptyName ()
		{
			return !string.IsNullOrWhiteSpace (_name);
		}

		public override T GetBase <T> (IList <T> baseObjects)
		{
			// First base object whose Name equals _name, or default when none does.
			return baseObjects.FirstOrDefault (item => (item as BaseModelTemplate <string>).Name == _name);
		}

		#region Set name

		protected override void SetNameReference <M> (IList <M> table, M reference, ref string targetName, ref bool result, bool number = false)
		{
			int    count = 0;
			string name  = targetName;
			// Items are compared by reference, so the reference item itself never counts as a
			// clash; each clash draws a new candidate from CreateCustomName.
			while ( table.FirstOrDefault (item  =>  (object) item != (object) reference   &&   (item as UsedBaseModelString)._name == name) != null ) {
				name = CreateCustomName (ref count);
				result     = true;
			}
			targetName = name;
		}

		protected override void SetNameOther <M> (IList <M> table, ref string targetName, ref bool result, string custom = "", bool number = false)
		{
			SetNameOther (table.Select (item => (item as UsedBaseModelString)._name), ref targetName, ref result, custom, number);
		}

		protected override void SetNameOther (IEnumerable <string> names, ref string targetName, ref bool result, string custom = "", bool number = false)
		{
			int count = 0;
			string name = targetName;
			// A blank name is replaced as well as a taken one.
			while ( string.IsNullOrWhiteSpace (name)   ||   names.Contains (name) ) {
				name   = CreateCustomName (ref count, custom);
				result = true;
			}

			targetName = name;
		}

		protected override string CreateCustomName (ref int count, string custom = "")
		{
			// The counter is pre-incremented, so _name "Pump" gives "Pump 1", then "Pump 2"; with
			// custom "copy", "Pump copy 1". The base is this model's own _name, not targetName.
			return _name + " "  +  (string.IsNullOrWhiteSpace (custom) ? string.Empty : custom + " ")  +  ++count;
		}

		protected override void SetDefaultName ()
		{
			_name = "";
		}

		#endregion

		protected override bool IsEmptyName ()
		{
			// Whitespace-only names are reset to the empty default before true is returned.
			if ( string.IsNullOrWhiteSpace (_name) ) {
				SetDefaultName ();
				return true;
			}

			return false;
		}

		protected override void RemoveAdditionalName ()
		{
			// The extra name stays while it is still selected; otherwise it is dropped from a
			// writable List<string> of variants, which is then replaced by a fresh copy.
			if ( _usedName.Item1 != _additionalName ) {
				IList <string> names = _usedName.Item2 as List <string>;
				if ( names != null  &&  !names.IsReadOnly ) {
					names.Remove (_additionalName);
					_usedName.Item2 = new List <string> (names);
				}

				_additionalName = null;
			}
		}

		public override string ExtendedTypeName ()
		{
			return ExtendedTypeName (_managementModel);
		}

	}
}
