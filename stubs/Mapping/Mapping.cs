// Stand-in of the LANVARO host framework: the mapping configuration that modules are applied to, and the
// mapping store that the host resolves entity types and titles from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using CALRIBEX.LANVARO.Model;

namespace CALRIBEX.LANVARO.Mapping
{
	public class ApplicationMappingConfiguration
	{
		public ApplicationMappingConfiguration()
		{
			this.Modules = new ModuleConfiguration(this);
			this.Model = new ModelConfiguration();
		}

		public ModuleConfiguration Modules { get; private set; }
		public ModelConfiguration Model { get; private set; }
	}

	public class ModuleConfiguration
	{
		private readonly ApplicationMappingConfiguration _configuration;
		private readonly List<CALRIBEX.LANVARO.Module.Module> _modules = new List<CALRIBEX.LANVARO.Module.Module>();

		internal ModuleConfiguration(ApplicationMappingConfiguration configuration)
		{
			_configuration = configuration;
		}

		public IEnumerable<CALRIBEX.LANVARO.Module.Module> Registered
		{
			get { return _modules.AsReadOnly(); }
		}

		public void RegisterModule<T>() where T : CALRIBEX.LANVARO.Module.Module, new()
		{
			var module = new T();
			_modules.Add(module);
			module.Apply(_configuration);
		}
	}

	public class ModelConfiguration
	{
		public void RegisterTitleTranslation<T>()
		{
			MappingStore.TitleResources.Add(new ResourceManager(typeof(T).FullName, typeof(T).Assembly));
		}

		public void RegisterType<T>() where T : IEntity
		{
			MappingStore.Types[typeof(T).GetPath().ToString()] = typeof(T);
		}
	}

	public static class MappingStore
	{
		internal static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
		internal static readonly List<ResourceManager> TitleResources = new List<ResourceManager>();

		public static Type GetEntityType(string path)
		{
			return path != null && Types.TryGetValue(path, out var type) ? type : null;
		}

		/// <summary>
		/// The title of a property as {Type}_{Property} in the registered translations, else its name.
		/// </summary>
		public static string GetTitle(Type type, string property)
		{
			return TitleResources.Select(i => i.GetString($"{type.Name}_{property}")).FirstOrDefault(i => i != null) ?? property;
		}
	}

	public class ClassMapping
	{
		public ClassMapping(Type type)
		{
			this.ContentType = type;
		}

		public Type ContentType { get; private set; }

		public Path Path
		{
			get { return ContentType.GetPath(); }
		}

		/// <summary>
		/// The registered base types: the direct one alone, or all of them when recursive.
		/// </summary>
		public IEnumerable<ClassMapping> GetBaseTypes(bool recursive, bool includeSelf)
		{
			var result = new List<ClassMapping>();
			if (includeSelf)
			{
				result.Add(this);
			}
			for (var type = ContentType.BaseType; type != null; type = recursive ? type.BaseType : null)
			{
				if (MappingStore.Types.ContainsValue(type))
				{
					result.Add(new ClassMapping(type));
				}
			}
			return result;
		}
	}
}
