// Stand-in of the LANVARO host framework: content pointers, paths and the model's type and query helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALRIBEX.LANVARO.Mapping;

namespace CALRIBEX.LANVARO.Model
{
	/// <summary>
	/// Addresses content as {id}[/{property}...] or {type path}[/{id}][/{property}...].
	/// </summary>
	public class ContentPointer
	{
		public bool HasIdentifier { get; private set; }
		public Guid Identifier { get; private set; }
		public ClassMapping Mapping { get; private set; }
		internal List<string> Properties { get; private set; }

		/// <summary>
		/// The class of the items the pointer's properties lead to; the addressed class where there are none.
		/// </summary>
		public ClassMapping NavigationClass
		{
			get
			{
				var type = Mapping.ContentType;
				foreach (var name in Properties)
				{
					type = GetProperty(type, name).PropertyType;
					var items = type.GetInterfaces().Append(type).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
					if (type != typeof(string) && items != null)
					{
						type = items.GetGenericArguments()[0];
					}
				}
				return new ClassMapping(type);
			}
		}

		public static ContentPointer Parse(string path)
		{
			var parts = new Queue<string>(path.Split('/', StringSplitOptions.RemoveEmptyEntries));
			var pointer = new ContentPointer();
			Type type = null;
			if (parts.Count > 0 && !Guid.TryParse(parts.Peek(), out _))
			{
				var typePath = parts.Dequeue();
				type = MappingStore.GetEntityType(typePath) ?? throw new ArgumentException($"No entity type {typePath}.");
			}
			if (parts.Count > 0 && Guid.TryParse(parts.Peek(), out var id))
			{
				parts.Dequeue();
				pointer.HasIdentifier = true;
				pointer.Identifier = id;
				type = type ?? EntityStore.Load<IEntity>(id)?.GetType() ?? throw new ArgumentException($"No entity {id}.");
			}
			pointer.Mapping = new ClassMapping(type ?? throw new ArgumentException("The pointer is empty."));
			pointer.Properties = parts.ToList();
			return pointer;
		}

		internal static PropertyInfo GetProperty(Type type, string name)
		{
			return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
				?? throw new ArgumentException($"{type.Name} has no property {name}.");
		}
	}

	public class Path : IEnumerable<string>
	{
		private readonly List<string> _parts;

		public Path(IEnumerable<string> parts)
		{
			_parts = parts.ToList();
		}

		public int Count
		{
			get { return _parts.Count; }
		}

		public IEnumerator<string> GetEnumerator()
		{
			return _parts.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override string ToString()
		{
			return ToString('.');
		}

		public string ToString(char separator)
		{
			return string.Join(separator, _parts);
		}
	}

	public static class TypeExtensions
	{
		/// <summary>
		/// The last part of the type's namespace and its name, e.g. CMS.PublishedContent.
		/// </summary>
		public static Path GetPath(this Type type)
		{
			return new Path(new[] { type.Namespace.Split('.').Last(), type.Name });
		}

		public static bool Inherits<T>(this Type type)
		{
			return typeof(T).IsAssignableFrom(type);
		}
	}

	public static class LinqModelExtensions
	{
		/// <summary>
		/// A number that the seed alone decides, for an order that the same seed repeats.
		/// </summary>
		public static int Random(IQueryable query, long seed)
		{
			return new System.Random((int)(seed & int.MaxValue)).Next();
		}

		public static IQueryable<T> OrderByRandom<T>(this IQueryable<T> query)
		{
			return query.OrderBy(i => Guid.NewGuid());
		}
	}
}
