// Stand-in of the LANVARO host framework: the entity store, kept in memory in place of the host's database.
// No security and no paging: SecuredEntityStore gives every item the pointer addresses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model
{
	public static class EntityStore
	{
		internal static readonly List<IEntity> Entities = new List<IEntity>();

		public static IQueryable<T> Query<T>()
		{
			return Entities.OfType<T>().AsQueryable();
		}

		/// <summary>
		/// Typed as the given type, so that the result casts to IQueryable of it or of its bases.
		/// </summary>
		public static IQueryable Query(Type type)
		{
			var ofType = typeof(Enumerable).GetMethod(nameof(Enumerable.OfType)).MakeGenericMethod(type);
			return Queryable.AsQueryable((IEnumerable)ofType.Invoke(null, new object[] { Entities }));
		}

		public static T Load<T>(Guid id) where T : IEntity
		{
			return Query<T>().FirstOrDefault(i => i.ID == id);
		}
	}

	public static class EntityHelper
	{
		public static void Save(Entity entity)
		{
			FillComponents(entity);
			var context = new UpdateChangeContext();
			if (!EntityStore.Entities.Contains(entity))
			{
				entity.ID = Guid.NewGuid();
				entity.OnCreating();
				entity.OnSaving(context);
				entity.OnBeforeCreate();
				EntityStore.Entities.Add(entity);
			}
			else
			{
				entity.OnSaving(context);
				entity.OnBeforeUpdate();
			}
		}

		public static void Delete(Entity entity)
		{
			entity.OnBeforeDelete();
			EntityStore.Entities.Remove(entity);
		}

		private static bool IsPersisted(PropertyInfo property)
		{
			return property.IsDefined(typeof(PersistedStateAttribute)) || property.IsDefined(typeof(PersistedPropertyAttribute))
				|| property.IsDefined(typeof(PersistedCollectionAttribute)) || property.IsDefined(typeof(InsertPathAttribute));
		}

		/// <summary>
		/// Does what loading from the database does: [InsertPath] components and persisted sets and lists
		/// exist, and each component refers back to its entity.
		/// </summary>
		private static void FillComponents(Entity entity)
		{
			FillCollections(entity);
			foreach (var property in entity.GetType().GetProperties().Where(IsPersisted))
			{
				var type = property.PropertyType;
				if (!type.IsClass || type == typeof(string) || typeof(IEntity).IsAssignableFrom(type))
				{
					continue;
				}
				var component = property.GetValue(entity);
				if (component == null && property.IsDefined(typeof(InsertPathAttribute)))
				{
					component = Activator.CreateInstance(type);
					property.SetValue(entity, component);
				}
				if (component != null)
				{
					FillCollections(component);
					var owner = type.GetProperties().FirstOrDefault(i => i.IsDefined(typeof(ComponentParentReferenceAttribute)));
					owner?.SetValue(component, entity);
				}
			}
		}

		private static void FillCollections(object item)
		{
			foreach (var property in item.GetType().GetProperties().Where(i => IsPersisted(i) && i.PropertyType.IsGenericType))
			{
				var definition = property.PropertyType.GetGenericTypeDefinition();
				var collection = definition == typeof(ISet<>) ? typeof(HashSet<>) : definition == typeof(IList<>) ? typeof(List<>) : null;
				if (collection != null && property.GetValue(item) == null)
				{
					property.SetValue(item, Activator.CreateInstance(collection.MakeGenericType(property.PropertyType.GetGenericArguments())));
				}
			}
		}
	}

	public static class SecuredEntityStore
	{
		/// <summary>
		/// A type pointer gives every entity of the type; an entity pointer gives what its properties lead
		/// to, e.g. {collection id}/selection/results the collection's Selection.Results.
		/// </summary>
		public static IQueryable GetFilterableQuery(ContentPointer pointer, IValueContainer query)
		{
			if (!pointer.HasIdentifier)
			{
				return EntityStore.Query(pointer.Mapping.ContentType);
			}
			object value = EntityStore.Load<IEntity>(pointer.Identifier);
			foreach (var name in pointer.Properties)
			{
				value = ContentPointer.GetProperty(value.GetType(), name).GetValue(value);
			}
			return value as IQueryable ?? ((IEnumerable)value).AsQueryable();
		}
	}
}
