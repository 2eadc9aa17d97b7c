// Stand-in for the SQLiteNetExtensions package (not served): the children calls the app's chat
// storage makes, done on sqlite-net by reflection over the [OneToMany] and [ForeignKey]
// attributes. A child row belongs to its parent through the child's [ForeignKey(parent type)]
// property, which holds the parent's primary key.
namespace SQLiteNetExtensions.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    public static class WriteOperations
    {
        /// <summary>
        /// Inserts or replaces the element; one whose AutoIncrement key is unset is inserted, taking
        /// a new key. With recursive, its CascadeInsert children are written too, each pointing at
        /// it; children no longer in its lists lose their foreign key.
        /// </summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            var key = conn.GetMapping(element.GetType()).PK;
            if (key != null && key.IsAutoInc && Equals(key.GetValue(element), Activator.CreateInstance(key.ColumnType))) conn.Insert(element);
            else conn.InsertOrReplace(element);
            if (!recursive) return;

            foreach (var relationship in Relationship.Of(element.GetType(), CascadeOperation.CascadeInsert))
            {
                var parentKey = conn.GetMapping(element.GetType()).PK.GetValue(element);
                var childMapping = conn.GetMapping(relationship.ChildType);
                var foreignKeyColumn = childMapping.FindColumnWithPropertyName(relationship.ForeignKey.Name).Name;
                conn.Execute($"update \"{childMapping.TableName}\" set \"{foreignKeyColumn}\" = null where \"{foreignKeyColumn}\" = ?", parentKey);

                foreach (var child in (IEnumerable)relationship.Property.GetValue(element) ?? new object[0])
                {
                    relationship.ForeignKey.SetValue(child, parentKey);
                    conn.InsertOrReplaceWithChildren(child, true);
                }
            }
        }

        /// <summary>
        /// Deletes the objects; with recursive, first their loaded CascadeDelete children.
        /// </summary>
        public static void DeleteAll(this SQLiteConnection conn, IEnumerable objects, bool recursive = false)
        {
            foreach (var element in objects)
            {
                if (recursive)
                {
                    foreach (var relationship in Relationship.Of(element.GetType(), CascadeOperation.CascadeDelete))
                    {
                        conn.DeleteAll((IEnumerable)relationship.Property.GetValue(element) ?? new object[0], true);
                    }
                }
                conn.Delete(element);
            }
        }
    }

    public static class ReadOperations
    {
        /// <summary>
        /// The rows that match the filter (all without one), each with its children; with
        /// recursive, the CascadeRead children's children too.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var table = conn.Table<T>();
            var elements = (filter == null ? table : table.Where(filter)).ToList();
            foreach (var element in elements)
            {
                conn.GetChildren(element, recursive);
            }
            return elements;
        }

        /// <summary>
        /// Fills the element's [OneToMany] lists with the rows whose foreign key holds its primary
        /// key.
        /// </summary>
        public static void GetChildren<T>(this SQLiteConnection conn, T element, bool recursive = false)
        {
            var parentKey = conn.GetMapping(element.GetType()).PK.GetValue(element);
            foreach (var relationship in Relationship.Of(element.GetType(), CascadeOperation.None))
            {
                var childMapping = conn.GetMapping(relationship.ChildType);
                var foreignKeyColumn = childMapping.FindColumnWithPropertyName(relationship.ForeignKey.Name).Name;
                var children = (IList)Activator.CreateInstance(relationship.Property.PropertyType);
                foreach (var child in conn.Query(childMapping, $"select * from \"{childMapping.TableName}\" where \"{foreignKeyColumn}\" = ?", parentKey))
                {
                    if (recursive && relationship.Attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeRead))
                    {
                        conn.GetChildren(child, true);
                    }
                    children.Add(child);
                }
                relationship.Property.SetValue(element, children);
            }
        }
    }

    /// <summary>
    /// A [OneToMany] List property of a parent type and the child's [ForeignKey] to that parent.
    /// </summary>
    internal class Relationship
    {
        public PropertyInfo Property { get; private set; }
        public OneToManyAttribute Attribute { get; private set; }
        public Type ChildType { get; private set; }
        public PropertyInfo ForeignKey { get; private set; }

        /// <summary>
        /// The type's one-to-many relationships whose cascade operations include the given one.
        /// </summary>
        public static IEnumerable<Relationship> Of(Type parentType, CascadeOperation cascade)
        {
            return from property in parentType.GetRuntimeProperties()
                   let attribute = property.GetCustomAttribute<OneToManyAttribute>(true)
                   where attribute != null && attribute.CascadeOperations.HasFlag(cascade)
                   let childType = property.PropertyType.GetGenericArguments()[0]
                   select new Relationship
                   {
                       Property = property,
                       Attribute = attribute,
                       ChildType = childType,
                       ForeignKey = childType.GetRuntimeProperties().Single(it => it.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType == parentType)
                   };
        }
    }
}
