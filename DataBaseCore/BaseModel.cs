/*
 * Provides the abstract root of the model classes: a ManagementModel shared by all instances
 * through a static field, type-name lookup that climbs the class hierarchy until a base-object
 * table is registered under the name, and XML serialization to streams or files. UpdateReferences
 * ties these together. It first makes a master entry's name unique within its base table. It then
 * has the entries of every used table whose type matches or derives from the matching used table's
 * type rebuild their name choices from the master list, and does the same for each value held in a
 * matching property of a hierarchical table's entries. Derived classes supply the naming rules
 * through MakeNameUnique and NameBoxed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataBaseCore
{
    [Serializable]
    [XmlType("BaseModel")]
    public abstract class BaseModel
    {
        #region static variables
        /// <summary>
        /// Shared by all model instances; every method here that takes a null ManagementModel falls
        /// back to this one.
        /// </summary>
        [NonSerialized]
        protected static ManagementModel _managementModel = null;
        #endregion

        #region variables
        /// <summary>
        /// Set by derived classes, for example by UsedBaseModel.SetProperties, and read and cleared
        /// by NeedsUpdate; being a protected field, it is not written by XmlSerializer.
        /// </summary>
        [NonSerialized]
        protected bool _needsUpdate;
        #endregion

        #region static properties
        [XmlIgnore]
        public static ManagementModel ManagementModel
        {
            get { return _managementModel; }
            set
            {
                if (!ReferenceEquals(_managementModel, value))
                {
                    _managementModel = value;
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Implementations give this entry a name no other entry of table holds, skipping reference
        /// (normally this entry itself) in the comparison, and return true only if the name was
        /// changed.
        /// </summary>
        public abstract bool MakeNameUnique<T>(IList<T> table, T reference = null, bool number = false) where T : BaseModel;

        public abstract object NameBoxed();

        /// <summary>
        /// Uses the runtime type's own short name without climbing the hierarchy, unlike
        /// ExtendedTypeName.
        /// </summary>
        public string TypeName() => ManagementModel.TypeNameShort(GetType());

        public virtual string ExtendedTypeName() => ExtendedTypeName(_managementModel);

        /// <summary>
        /// Climbs from the runtime type towards System.Object until a short name is a key of
        /// BaseObjectTables. Example: for class B : A where only A's short name is registered, the
        /// loop moves to A and returns its name. With no management model at all, the runtime
        /// type's own name is returned; if no ancestor is registered, the loop ends after trying
        /// System.Object and returns that name.
        /// </summary>
        public string ExtendedTypeName(ManagementModel managementModel)
        {
            Type type = GetType();
            string name = ManagementModel.TypeNameShort(type);
            if (managementModel == null)
            {
                managementModel = _managementModel;
            }
            if (managementModel != null)
            {
                while (!managementModel.BaseObjectTables.ContainsKey(name))
                {
                    type = type.BaseType;
                    if (type == null)
                    {
                        break;
                    }
                    name = ManagementModel.TypeNameShort(type);
                }
            }
            return name;
        }

        /// <summary>
        /// Used models resolve to the registered ancestor name so they find their master table; all
        /// other models use their own type name.
        /// </summary>
        public string ProperTypeName()
        {
            if (this is UsedBaseModel)
            {
                return ExtendedTypeName();
            }
            else
            {
                return TypeName();
            }
        }

        /// <summary>
        /// True for the same type or any class derived from it.
        /// </summary>
        public bool IsTypeReferencedType(Type type, Type refType) => type == refType || type.IsSubclassOf(refType);

        /// <summary>
        /// Returns whether this entry was renamed; the reference refreshes that follow run
        /// regardless of that result. The default table name is TypeName, not the extended name.
        /// </summary>
        public bool UpdateReferences(ManagementModel managementModel = null, string name = null)
        {
            bool result = false;
            if (managementModel == null)
            {
                managementModel = _managementModel;
            }
            if (managementModel != null)
            {
                if (name == null)
                {
                    name = TypeName();
                }
                // The tables' indexer gives null for an unknown type name, which leaves the names
                // as they are.
                var baseTable = managementModel.BaseObjectTables[name];
                if (baseTable != null)
                {
                    var baseList = baseTable.List;
                    if (baseList != null)
                    {
                        // Passing this as reference keeps the entry's own slot in baseList from
                        // counting as a clash.
                        result = MakeNameUnique(baseList, this);

                        // The exact key wins; otherwise the first used table whose key contains
                        // the name as a substring is taken, and when none does, the default pair
                        // yields a null Value.
                        var usedTable = managementModel.UsedObjectTables[name]
                            ?? managementModel.UsedObjectTables.FirstOrDefault((item) => item.Key.Contains(name)).Value;
                        if (usedTable != null)
                        {
                            // Includes the found table itself, since a type counts as referencing
                            // itself.
                            var sameUsedTables = managementModel.UsedObjectTables
                                .Where((item) => IsTypeReferencedType(item.Value.Type, usedTable.Type))
                                .Select((item) => item.Value).ToArray();
                            foreach (var sameUsedTable in sameUsedTables)
                            {
                                var sameUsedList = sameUsedTable.List;
                                if (sameUsedList != null)
                                {
                                    foreach (var sameUsed in sameUsedList)
                                    {
                                        // Each used entry rebuilds its name variants from the
                                        // master list, so a rename made above becomes selectable
                                        // there.
                                        sameUsed.SetPartName(baseList);
                                    }
                                }
                            }

                            // Hierarchical tables hold used models inside properties of their
                            // entries rather than as entries, so those properties are searched
                            // separately.
                            var hierarchicalTables = managementModel.UsedObjectTables
                                .Where((item) => item.Value.SupportHierarchical)
                                .Select((item) => item.Value).ToArray();
                            if (hierarchicalTables.Length > 0)
                            {
                                foreach (var hierarchicalTable in hierarchicalTables)
                                {
                                    var properties = hierarchicalTable.Type.GetProperties();
                                    // Matches properties declared as the used type or a subclass
                                    // of it.
                                    bool isUsedTypeProperty(System.Reflection.PropertyInfo prop) => IsTypeReferencedType(prop.PropertyType, usedTable.Type);
                                    var props = properties.Where(isUsedTypeProperty).ToArray();
                                    var hierarchicalList = hierarchicalTable.List;
                                    if (hierarchicalList != null)
                                    {
                                        foreach (var hierarchicalEntry in hierarchicalList)
                                        {
                                            foreach (var prop in props)
                                            {
                                                var value = prop.GetValue(hierarchicalEntry) as UsedBaseModel;
                                                // An unset property, such as a root's parent, is skipped.
                                                value?.SetPartName(baseList);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Read-and-clear: a second call returns false until _needsUpdate is set again.
        /// </summary>
        public virtual bool NeedsUpdate()
        {
            var result = _needsUpdate;
            _needsUpdate = false;
            return result;
        }
        #endregion

        #region services

        #region xml serialization
        /// <summary>
        /// The FillNamespaces hook lets subclasses add prefixes; the default adds none.
        /// </summary>
        protected XmlSerializerNamespaces Namespaces()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            FillNamespaces(ns);
            return ns;
        }

        protected virtual void FillNamespaces(XmlSerializerNamespaces ns) { }

        public void Serialize(System.IO.Stream stream) => Serialize(this, stream);

        public bool Serialize(string fileName) => Serialize(this, fileName);

        public static void Serialize<T>(T obj, System.IO.Stream stream) where T : BaseModel
        {
            // The serializer is built for the runtime type, so derived-class members are written.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(stream, obj, obj.Namespaces());
        }

        /// <summary>
        /// FileMode.Create replaces an existing file; any exception while opening or writing yields
        /// false instead of propagating.
        /// </summary>
        public static bool Serialize<T>(T obj, string filename) where T : BaseModel
        {
            bool result = true;
            try
            {
                using (var stream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
                {
                    Serialize(obj, stream);
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// type must be the concrete type that was written; a result that is not a BaseModel comes
        /// back as null.
        /// </summary>
        public static BaseModel Deserialize(Type type, System.IO.Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(stream) as BaseModel;
        }

        /// <summary>
        /// Returns null on any failure, such as a missing file or malformed XML.
        /// </summary>
        public static BaseModel Deserialize(Type type, string filename)
        {
            BaseModel result = null;
            try
            {
                using (var stream = new System.IO.FileStream(filename, System.IO.FileMode.Open))
                {
                    result = Deserialize(type, stream);
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }
        #endregion

        #endregion
    }
}
