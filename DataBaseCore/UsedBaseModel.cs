/*
 * Models entries that refer to a master entry by name. The master table is found through
 * ExtendedTypeName, the master names become the entry's selectable variants (UsedName), and
 * choosing a different name copies the master's same-named properties into the entry.
 * UsedBaseModel defines the lookup flow from GetBaseObjects through GetBaseModel to SetProperties
 * and leaves matching and naming to subclasses. UsedBaseModelTemplate keeps the name and variants
 * for a comparable, convertible type, and UsedBaseModelInt fixes it to integers where 0 means no
 * name and new names count upward. Construction already calls GetNames, so the variants reflect
 * the shared ManagementModel at that moment.
 */
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataBaseCore
{
    [Serializable]
    [XmlType("UsedModel")]
    public abstract class UsedBaseModel : BaseModel
    {
        #region variables
        protected bool _isNameUpdate;
        #endregion

        #region constructors
        /// <summary>
        /// Runs GetNames before any derived constructor body; during this call _name is still
        /// default, so the UsedName setter sees no change and copies no properties.
        /// </summary>
        protected UsedBaseModel()
        {
            GetNames();
        }

        /// <summary>
        /// Chains to this(), so names are fetched once more; derived copy constructors then
        /// overwrite the state with the reference's.
        /// </summary>
        protected UsedBaseModel(UsedBaseModel reference) : this() { }
        #endregion

        #region methods
        public bool IsNameUpdate() => _isNameUpdate;

        public void SetNameUpdate(bool nameUpdate)
        {
            _isNameUpdate = nameUpdate;
        }

        public abstract UsedBaseModel Clone();

        /// <summary>
        /// Copies each public property of model onto the same-named property of this type, except
        /// Name, so the entry keeps its own name.
        /// </summary>
        public virtual void SetProperties(BaseModel model)
        {
            if (model != null)
            {
                var type = GetType();
                var modelType = model.GetType();
                foreach (var modelProperty in modelType.GetProperties())
                {
                    var property = type.GetProperties().LastOrDefault((item) => item.Name == modelProperty.Name);
                    if (property != null && property.Name != "Name")
                    {
                        property.SetValue(this, modelProperty.GetValue(model));
                    }
                }
            }
            // Set even when model is null, so NeedsUpdate reports true after every call.
            _needsUpdate = true;
        }
        #endregion

        #region update methods
        /// <summary>
        /// By ref, so the caller's local is replaced by the shared model when it is null.
        /// </summary>
        protected void FixManagementModel(ref ManagementModel managementModel)
        {
            if (managementModel == null)
            {
                managementModel = _managementModel;
            }
        }

        public void UpdateModel(ManagementModel managementModel = null, bool updateList = false)
        {
            FixManagementModel(ref managementModel);
            if (managementModel != null)
            {
                // Properties are copied only when a name is set.
                if (CheckEmptyName())
                {
                    SetPropertiesFromSource(managementModel, updateList);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no management model or no table is registered under the
        /// extended type name.
        /// </summary>
        public IList<BaseModel> GetBaseObjects(ManagementModel managementModel = null)
        {
            FixManagementModel(ref managementModel);
            if (managementModel != null)
            {
                string type = ExtendedTypeName(managementModel);
                if (managementModel.BaseObjectTables.ContainsKey(type))
                {
                    TableModel<BaseModel> table = managementModel.BaseObjectTables[type];
                    if (table != null)
                    {
                        return table.List;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With updateList the variants are first rebuilt from the master list; the result is the
        /// master whose name matches, or null.
        /// </summary>
        public BaseModel GetBaseModel(ManagementModel managementModel = null, bool updateList = false)
        {
            IList<BaseModel> baseObjects = GetBaseObjects(managementModel);
            if (baseObjects != null)
            {
                if (updateList)
                {
                    SetPartName(baseObjects);
                }
                return GetBase(baseObjects);
            }
            return null;
        }

        public void SetPropertiesFromSource(ManagementModel managementModel = null, bool updateList = false)
        {
            SetProperties(GetBaseModel(managementModel, updateList));
        }

        /// <summary>
        /// Without a master table the entry still gets variants, holding its current name and an
        /// empty list.
        /// </summary>
        public void GetNames(ManagementModel managementModel = null)
        {
            var baseObjects = GetBaseObjects(managementModel);
            if (baseObjects != null)
            {
                SetPartName(baseObjects);
            }
            else
            {
                SetDefaultNames();
            }
        }

        public abstract void SetPartName<T>(IList<T> baseObjects) where T : BaseModel;

        public abstract T GetBase<T>(IList<T> baseObjects) where T : BaseModel;

        /// <summary>
        /// Implementations below return true when the name is set, that is not the default value.
        /// </summary>
        public abstract bool CheckEmptyName();

        public abstract bool MakeNameCustom(string parameterName, ManagementModel managementModel = null);

        protected abstract void SetDefaultNames();

        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);
        #endregion
    }

    [Serializable]
    [XmlType]
    public abstract class UsedBaseModelTemplate<T> : UsedBaseModel where T : IComparable, IConvertible
    {
        #region variables
        /// <summary>
        /// Initialised by the field initializer, which runs before the base constructor's GetNames
        /// call, so the variants exist at that point.
        /// </summary>
        [NonSerialized]
        protected ValueVariants<T> _usedName = new ValueVariants<T>(default(T), new List<T>());
        protected T _name;
        #endregion

        #region constructors
        /// <summary>
        /// The base chain fetches names again; this body then replaces the variants with a copy of
        /// the reference's and takes its name.
        /// </summary>
        protected UsedBaseModelTemplate(UsedBaseModelTemplate<T> reference) : base(reference)
        {
            _usedName = new ValueVariants<T>(reference._usedName);
            _name = reference._name;
        }
        #endregion

        #region properties

        #region anys
        [XmlIgnore]
        public ValueVariants<T> UsedName
        {
            // Refetches the variants if they were cleared.
            get
            {
                if (_usedName == null)
                {
                    GetNames();
                }
                return _usedName;
            }
            protected set
            {
                _usedName = value;
                // A name chosen among the variants becomes the entry's name, and the master's
                // properties are copied.
                if (value != null && !Equals(value.Item1, _name))
                {
                    _name = value.Item1;
                    SetPropertiesFromSource();
                }
            }
        }

        [XmlAttribute("Name")]
        public T Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        #region statics
        /// <summary>
        /// Static per closed generic type, so UsedBaseModelTemplate&lt;int&gt; and
        /// UsedBaseModelTemplate&lt;string&gt; each hold their own value; MakeNameCustom passes it
        /// as custom.
        /// </summary>
        protected static T _customName = default(T);
        public static T CustomName { get => _customName; set => _customName = value; }
        #endregion

        #endregion

        #region methods

        #region anys
        protected abstract bool IsEmptyName();

        protected virtual void RemoveAdditionalName() { }

        protected abstract void SetDefaultName();

        protected abstract T CreateCustomName(ref int count, T custom = default(T));

        protected UsedBaseModelTemplate()
        {
            _name = default(T);
        }
        #endregion

        #region interface implements

        #region nametype method part
        /// <summary>
        /// Item1 is the current _name, so the setter's change check fails and no properties are
        /// copied here.
        /// </summary>
        public override void SetPartName<M>(IList<M> baseObjects)
        {
            var list = baseObjects.Select((item) => (item as BaseModelTemplate<T>).Name).ToList();
            UsedName = new ValueVariants<T>(_name, list);
        }

        public override bool CheckEmptyName()
        {
            return !Equals(_name, default(T));
        }

        /// <summary>
        /// Returns the first master whose name equals _name, or null if none does.
        /// </summary>
        public override M GetBase<M>(IList<M> baseObjects)
        {
            return baseObjects.FirstOrDefault((item) => (item as BaseModelTemplate<T>).Name.Equals(_name));
        }

        /// <summary>
        /// Same flow as BaseModelTemplate.MakeNameUnique but writes _name directly, and the full
        /// comparison receives default(T) as custom.
        /// </summary>
        public override bool MakeNameUnique<M>(IList<M> table, M reference = null, bool number = false)
        {
            bool result = false;
            T name = _name;
            if (table != null)
            {
                if (reference != null)
                {
                    SetNameReference(table, reference, ref name, ref result, number);
                }
                else
                {
                    SetNameOther(table, ref name, ref result, default(T), number);
                }
            }
            if (result)
            {
                _name = name;
            }
            return result;
        }

        protected abstract void SetNameReference<M>(IList<M> table, M reference, ref T targetName, ref bool result, bool number = false) where M : BaseModel;

        protected abstract void SetNameOther<M>(IList<M> table, ref T targetName, ref bool result, T custom = default(T), bool number = false) where M : BaseModel;

        /// <summary>
        /// Assigns the field directly, bypassing the UsedName setter and its property copy.
        /// </summary>
        protected override void SetDefaultNames()
        {
            var list = new List<T>();
            _usedName = new ValueVariants<T>(_name, list);
        }

        protected abstract void SetNameOther(IEnumerable<T> table, ref T targetName, ref bool result, T custom = default(T), bool number = false);

        /// <summary>
        /// Renames this entry past every master name and every name in its own used table,
        /// returning true if it changed. Example with integers: _name 2, masters {1, 2}, used
        /// entries {2, 3} give the list {1, 2, 3}, so the name moves to 3, then 4.
        /// </summary>
        public override bool MakeNameCustom(string parameterName, ManagementModel managementModel = null)
        {
            bool result = false;
            FixManagementModel(ref managementModel);
            // Called before the lookup because, for integers, it also resets a negative name to 0.
            bool emptyName = IsEmptyName();
            BaseModel model = GetBaseModel(managementModel);
            // && binds tighter than ||, so an empty name proceeds even without a master model.
            if (model != null && model.GetType().GetProperty(parameterName) != null || emptyName)
            {
                if (_usedName != null && _usedName.Item2 != null)
                {
                    var list = new List<T>(_usedName.Item2);
                    var tableType = ExtendedTypeName(managementModel);
                    // Without a model or a used table for this type, only the master names count.
                    var usedTable = managementModel?.UsedObjectTables[tableType];
                    var targetList = usedTable != null ? usedTable.List.Select((item) => (T)item.NameBoxed()) : Enumerable.Empty<T>();
                    foreach (var item in targetList)
                    {
                        if (!list.Contains(item))
                        {
                            list.Add(item);
                        }
                    }
                    // _name is passed by ref and updated in place; the variants are rebuilt below
                    // only if it changed.
                    SetNameOther(list, ref _name, ref result, _customName, false);
                    if (result)
                    {
                        _usedName = new ValueVariants<T>(_name, _usedName.Item2);
                    }
                }
            }
            return result;
        }
        #endregion

        #region values
        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);

        public override object NameBoxed() => _name;
        #endregion

        #endregion

        #endregion
    }

    [Serializable]
    [XmlType("UsedModelInt")]
    public abstract class UsedBaseModelInt : UsedBaseModelTemplate<int>
    {
        #region methods
        protected UsedBaseModelInt() : base() { }

        #region update methods
        public override void SetPartName<T>(IList<T> baseObjects)
        {
            var list = baseObjects.Select((item) => (item as BaseModelTemplate<int>).Name).ToList();
            UsedName = new ValueVariants<int>(_name, list);
        }

        /// <summary>
        /// 0 means no name; negative values count as set here, though IsEmptyName treats them as
        /// empty.
        /// </summary>
        public override bool CheckEmptyName()
        {
            return _name != 0;
        }

        public override T GetBase<T>(IList<T> baseObjects)
        {
            return baseObjects.FirstOrDefault((item) => (item as BaseModelTemplate<int>).Name == _name);
        }
        #endregion

        #region name editing
        protected override void SetNameReference<M>(IList<M> table, M reference, ref int targetName, ref bool result, bool number = false)
        {
            int name = targetName;
            // Compares the raw _name of other UsedBaseModelInt entries, skipping the reference
            // entry.
            while (table.FirstOrDefault((item) => !ReferenceEquals(item, reference) && (item as UsedBaseModelInt)._name == name) != null)
            {
                name++;
                result = true;
            }
            targetName = name;
        }

        /// <summary>
        /// Projects the entries to their names and delegates to the enumerable overload, always
        /// passing false for number.
        /// </summary>
        protected override void SetNameOther<M>(IList<M> table, ref int targetName, ref bool result, int custom = 0, bool number = false)
            => SetNameOther(table.Select((item) => (item as UsedBaseModelInt)._name), ref targetName, ref result, custom, false);

        /// <summary>
        /// Example: name 2 with table {2, 3} gives 3, then 4, and result becomes true.
        /// </summary>
        protected override void SetNameOther(IEnumerable<int> table, ref int targetName, ref bool result, int custom = 0, bool number = false)
        {
            int name = targetName;
            while (table.Contains(name))
            {
                name++;
                result = true;
            }
            targetName = name;
        }

        protected override void SetDefaultName() => _name = 0;

        /// <summary>
        /// Any value of 0 or below counts as empty and is normalised to 0, for example -3 becomes 0
        /// and true is returned.
        /// </summary>
        protected override bool IsEmptyName()
        {
            if (_name <= 0)
            {
                SetDefaultName();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pre-increments: count 4 becomes 5 and 5 is returned.
        /// </summary>
        protected override int CreateCustomName(ref int count, int custom = 0) => ++count;
        #endregion

        public override string ExtendedTypeName() => ExtendedTypeName(BaseModel._managementModel);

        #endregion
    }
}
