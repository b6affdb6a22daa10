/*
 * Keeps a registry of named data-grid tables in two dictionaries, one for base models and one for
 * used models that link to them, and sends each add or removal to the right dictionary by the
 * model's runtime type. The constructor creates both dictionaries and runs InitTables. InitTables
 * publishes this instance through the static BaseModel.ManagementModel, lets the subclass fill
 * tables in SetDataTables, and then has every used item relink itself in SetConnections. Table
 * keys are short type names prefixed by the static UniqueMark, and named grids get keys of the
 * form "name.TypeShort".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple;

namespace DataBaseCore
{
	public abstract class ManagementModel
	{
		#region Reference to unique model part

		/// <summary>
		/// Prefix put before every short type key; it is static, so all instances share it, and the
		/// static constructor sets it to empty.
		/// </summary>
		protected static string _uniqueMark;
		public static string UniqueMark { get { return _uniqueMark; } }

		#endregion

		#region Serializable

		protected TablesDictionary <BaseModel> _baseObjectTables;
		public TablesDictionary <BaseModel> BaseObjectTables
		{
			get { return _baseObjectTables; }
			set { _baseObjectTables = value; }
		}
		
		protected TablesDictionary <UsedBaseModel> _usedObjectTables;
		public TablesDictionary <UsedBaseModel> UsedObjectTables
		{
			get { return _usedObjectTables; }
			set { _usedObjectTables = value; }
		}

		#endregion

		static ManagementModel ()
		{
			_uniqueMark = string.Empty;
		}

		public ManagementModel ()
		{
			_baseObjectTables = new TablesDictionary <BaseModel>     ();
			_usedObjectTables = new TablesDictionary <UsedBaseModel> ();

			InitTables ();
		}

		public void InitTables ()
		{
			// Set before SetDataTables so models handled during table setup can already reach this
			// instance through the static property; a later instance replaces it for all models.
			BaseModel.ManagementModel     = this;

			SetDataTables ();
			SetConnections ();
		}

		public void SetConnections ()
		{
			// Set again because SetConnections is public and can be called without InitTables.
			BaseModel.ManagementModel = this;
			// Each used item is told to relink to this model; unlike Clear, this loop does not
			// skip null lists.
			foreach ( var table in _usedObjectTables )
				foreach ( var item in table.Value.List )
					item.UpdateModel (this, true);
		}

		#region Used/removed models to tables

		public bool AddModel (object model)
		{
			// UsedBaseModel is tested first because it derives from BaseModel
			// (TablesDictionary<UsedBaseModel> meets the T : BaseModel constraint), so the reverse
			// order would file used models into base tables. Any other object returns false.
			if (model is UsedBaseModel)
				return AddModel (model, _usedObjectTables);
			else if (model is BaseModel) {
				var result = AddModel (model, _baseObjectTables);
				(model as BaseModel).UpdateReferences (this, null);
				return result;
			}
			return false;
		}

		public bool AddModels (IEnumerable <object> models)
		{
			bool result = false;
			foreach (var model in models)
				result = AddModel(model) || result;

			return result;
		}

		public bool RemoveModel (object model, string tableName = null)
		{
			if (model is UsedBaseModel)
				return RemoveModel (model, _usedObjectTables, tableName);
			else if (model is BaseModel) {
				var result = RemoveModel (model, _baseObjectTables, tableName);
				(model as BaseModel).UpdateReferences (this, null);
				return result;
			}
			return false;
		}

		public bool RemoveModels (IEnumerable <object> models, string tableName = null)
		{
			// The whole sequence is routed by its first element's type; an empty sequence returns
			// false.
			if (models.FirstOrDefault() is UsedBaseModel)
				return RemoveModels (models, _usedObjectTables, tableName);
			else if (models.FirstOrDefault() is BaseModel) {
				var result = RemoveModels (models, _baseObjectTables, tableName);
				(models.LastOrDefault() as BaseModel).UpdateReferences (this, null);
				return result;
			}
			return false;
		}

		public bool AddModel <T> (object model, TablesDictionary <T> tables, string name = null) where T : BaseModel
		{
			// Returns what MakeNameUnique reported, not whether the model was stored: a used model
			// is stored yet gives false, and a missing table or null list stores nothing and gives
			// false.
			bool result = false;
			var obj = model as T;
			if ( obj != null  &&  tables != null ) {
				if ( name  ==  null )
					name = obj.ProperTypeName ();

				if ( tables.ContainsKey (name) ) {
					var table = tables[name];
					var list = table.List;
					if (list != null) {
						// Only base models are renamed to be unique within the table, using the
						// table's SetNumber flag.
						if ( !(obj is UsedBaseModel) )
							result = obj.MakeNameUnique (list, null, table.SetNumber);
						list.Add (obj);
					}
				}
			}
			return result;
		}

		public bool RemoveModel <T> (object model, Dictionary <string, TableModel <T>> tables, string tableName = null) where T : BaseModel
		{
			bool result = false;
			var obj = model as T;
			if ( obj != null  &&  tables != null ) {
				// Looks first in the table keyed by the model's ProperTypeName, then in the named
				// table only if that removed nothing.
				var key = obj.ProperTypeName ();
				if ( tables.ContainsKey (key) ) {
					var list = tables[key].List;
					if (list != null)
						result = list.Remove (obj);
				}

				if ( !result  &&  tableName != null  &&   tables.ContainsKey (tableName) ) {
					var list = tables[tableName].List;
					if (list != null)
						result = list.Remove (obj);
				}
			}

			return result;
		}

		public bool RemoveModels <T> (IEnumerable <object> models, Dictionary <string, TableModel <T>> tables, string tableName = null) where T : BaseModel
		{
			bool result = false;
			foreach (var model in models)
				result = RemoveModel <T> (model, tables, tableName) || result;

			return result;
		}

		#endregion

		public void Clear (bool clearBase = true, bool clearUsed = true)
		{
			// The flags sit inside the filter, so a false flag skips every table of that kind;
			// tables stay registered and only their lists are emptied.
			foreach ( var table in _baseObjectTables.Where (item => clearBase  &&  item.Value.List != null) )
				table.Value.List.Clear ();
			foreach ( var table in _usedObjectTables.Where (item => clearUsed  &&  item.Value.List != null) )
				table.Value.List.Clear ();
		}

		public static string TypeNameShort (Type type)
		{
			// Strips every "Used" and "Model" from the type name: with an empty mark,
			// UsedPumpModel and PumpModel both give "Pump", so used and base types share keys.
			return type != null  ?  _uniqueMark + type.Name.Replace ("Used", string.Empty).Replace ("Model", string.Empty)  :  null;
		}

		public string ExtendedTypeNameShort (Type type)
		{
			if (type != null) {
				string key = _uniqueMark + type.Name.Replace ("Used", string.Empty).Replace ("Model", string.Empty);

				// For used-model subclasses, walks up base types until a key exists in the base
				// tables; UsedValveModel deriving from UsedPumpModel gives "Pump" when no "Valve"
				// table exists. The walk ends at UsedBaseModel itself, whose key is returned even
				// if absent; non-used types return their short name directly.
				while (type.IsSubclassOf (typeof(UsedBaseModel))  &&  !_baseObjectTables.ContainsKey (key) ) {
					type = type.BaseType;
					if (type == null)
						break;
					key = _uniqueMark +  type.Name.Replace ("Used", string.Empty).Replace ("Model", string.Empty);
				}
				return key;
			}
			return null;
		}

		public static string ExtendedTypeNameShort (Type type, ManagementModel managementModel)
		{
			if (managementModel != null)
				return managementModel.ExtendedTypeNameShort (type);
			return null;
		}

		public string MakeKey (ref string name, Type type)
		{
			// Only a name equal to the default key is numbered, and numbering is forced: "Pump"
			// for PumpModel becomes "Pump 1", or the next number not already a key, and the caller
			// sees it through ref.
			if ( name  ==  ExtendedTypeNameShort (type) ) {
				if ( IsUsedType (type) )
					name = UsedObjectTables.MakeKeyUnique (name, 1, true);
				else
					name = BaseObjectTables.MakeKeyUnique (name, 1, true);
			}

			// The result is "name.TypeShort", e.g. "Pump 1.Pump"; a blank name yields just the
			// short type name and a null type leaves "name.".
			return  (string.IsNullOrWhiteSpace (name) ? string.Empty : name + ".")  +  (type != null ? TypeNameShort (type) : string.Empty);
		}

		public KeyValuePair <string, TableModel<BaseModel>> InitBaseGrid (ref string name, Type type, IList <BaseModel> models, bool supportHierarchical)
		{
			return BaseObjectTables.Add (models, type, MakeKey (ref name, type), supportHierarchical);
		}
			
		public void InitBaseGrid (ref string name, Type type, ref IList <BaseModel> models, bool supportHierarchical)
		{
			var key = MakeKey (ref name, type);
			// If the key already exists, the models are appended to that table, and models is then
			// pointed at the stored list so the caller works on the table's own list.
			BaseObjectTables.Add (models, type, key, supportHierarchical);
			models = BaseObjectTables[key].List;
		}

		public KeyValuePair <string, TableModel <UsedBaseModel>> InitUsedGrid (ref string name, Type type, IList <UsedBaseModel> models, bool supportHierarchical)
		{
			return UsedObjectTables.Add (models, type, MakeKey (ref name, type), supportHierarchical);
		}

		public void InitUsedGrid (ref string name, Type type, ref IList <UsedBaseModel> models, bool supportHierarchical)
		{
			var key = MakeKey (ref name, type);
			UsedObjectTables.Add (models, type, key, supportHierarchical);
			models = UsedObjectTables[key].List;
		}

		public static bool IsUsedType (Type type)
		{
			bool result; 
			var  usedModelType = typeof (UsedBaseModel);
            // Compares the type and each ancestor with UsedBaseModel; type must not be null, as
            // the loop reads BaseType before any check.
            do {
				result = type == usedModelType;
				type   = type.BaseType;
			} while (!result  &&  type != null);
			return result;
		}

		public bool DeleteTable (string name, Type type)
		{
			// The name is removed as a dictionary key, so it must be the full table key, such as
			// one MakeKey produced.
			if ( IsUsedType (type) )
				return UsedObjectTables.Remove (name);
			return BaseObjectTables.Remove (name);
		}

		public void ClearTables ()
		{
			// Unlike Clear, this removes the table entries themselves; ResetDataTables rebuilds
			// them through InitTables.
			_baseObjectTables.Clear ();
			_usedObjectTables.Clear ();
		}

		/// <summary>
		/// Clears all tables and initializes them again
		/// </summary>
		public virtual void ResetDataTables ()
		{
			ClearTables ();
			InitTables ();
		}

		public abstract void SetDataTables ();
	}

	#region TableModel

	/// <summary>
	/// Base information for setup view/data grid
	/// </summary>
	public class TableModel <T> where T : BaseModel
	{
		/// <summary>
		/// Stored as given and may be null; AddModel, RemoveModel and Clear skip tables whose list
		/// is null.
		/// </summary>
		public IList <T>     List;
		public Type          Type;
		public bool          SupportHierarchical = true;
		/// <summary>
		/// Passed to MakeNameUnique when a base model is added; false unless a caller sets it.
		/// </summary>
		public bool          SetNumber;

		public TableModel (IList <T> list, Type type, bool supportHierarchical = true)
		{
			List                = list;
			Type                = type;
			SupportHierarchical = supportHierarchical;
		}
	}
	#endregion

	public class TablesDictionary <T> : Dictionary <string, TableModel<T>> where T : BaseModel
	{
		#region Number

		protected bool _number;

		public bool Number
		{
			get { return _number; }
			set { _number = value; }
		}

		#endregion

		#region Constructors

		public TablesDictionary () {}

		public TablesDictionary (Dictionary <string, TableModel <T>> reference) : base (reference) {}

		#endregion

		public string MakeKeyUnique (string key, int initNumber, bool force = false)
		{
			string result = key;
			// With force a number is appended even to a free key: ("Pump", 1) gives "Pump 1", then
			// "Pump 2" while taken; without force a free key comes back unchanged.
			if ( force )
				result = key + " " + initNumber++;
			while ( ContainsKey (result) )
				result = key + " " + initNumber++;

			return result;
		}
			
		public KeyValuePair <string, TableModel<T>> Add (IList <T> objects, Type type, string name = null, bool supportHierarchical = true)
		{
			string key = ManagementModel.TypeNameShort (type);
			string tableKey = name  ??  key;

			// An existing table gets the objects appended one by one; otherwise the given list
			// itself becomes the new table's list.
			if ( ContainsKey (tableKey) ) {
				if (objects != null)
					foreach (var item in objects)
						this[tableKey].List.Add (item);
			} else
				Add (tableKey, new TableModel<T> (objects, type, supportHierarchical));

			// Every base type also gets a default empty table under its short key; used types do
			// not.
			if ( !ContainsKey (key)   &&   !ManagementModel.IsUsedType (type) )
				Add (key, new TableModel<T> (new List <T> (), type, supportHierarchical));

			// Finds the entry by linear search so a KeyValuePair can be returned.
			return this.FirstOrDefault (item => item.Key == tableKey);
		}

		public KeyValuePair <string, TableModel<T>> Add (T sample, string name = null, bool supportHierarchical = true)
		{
			var type = sample.GetType ();
			// Only the sample's runtime type is used; the sample itself is not stored.
			return Add (new List <T> (), type, name, supportHierarchical);
		}

		public void Add (string key, TableModel <T> value, Type type, ManagementModel managementModel = null)
		{
			// Base Dictionary.Add, so a duplicate key throws ArgumentException before the
			// default-table check.
			Add (key, value);
			CheckDefaultTable (type, managementModel);
		}

		public void CheckDefaultTable (Type type, ManagementModel managementModel = null)
		{
			// The key follows ExtendedTypeNameShort when a management model is given, else
			// TypeNameShort; nothing is added for used types or existing keys.
			string key = ( managementModel == null ) ? ManagementModel.TypeNameShort (type) : managementModel.ExtendedTypeNameShort (type);
			if ( !ContainsKey (key)  &&  !ManagementModel.IsUsedType (type) )
				Add (key, new TableModel<T> (new List <T> (), type));
		}

		public void RemoveCategory (string keyCore)
		{
			if (keyCore != null) {
				// Keys are copied with ToArray because removing entries while enumerating Keys
				// would throw; an empty prefix matches and removes every table.
				var keys = Keys.Where (item => item.StartsWith (keyCore)).ToArray ();
				foreach (var key in keys)
					this.Remove (key);
			}
		}

		/// <summary>
		/// Hides the base indexer: reading a missing key returns null instead of throwing, and
		/// writing adds or replaces. It applies only through a TablesDictionary-typed reference,
		/// not through the Dictionary parameters of RemoveModel.
		/// </summary>
		public new TableModel <T> this [string key]
		{
			get
			{
				if ( ContainsKey (key) )
					return base[key];
				return null;
			}
			set 
			{ 
				if ( ContainsKey (key) )
					base[key] = value;
				else
					Add (key, value);
			}
		}
	}
}
