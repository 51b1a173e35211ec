// Stand-in of the LANVARO host framework: the model attributes. The host's editor and database read them;
// of these, the stand-in's EntityHelper reads the persisted ones, InsertPath and ComponentParentReference.
using System;

namespace CALRIBEX.LANVARO.Model.Attribute
{
	public enum Availability
	{
		Get,
		None,
		Readonly
	}

	public class PersistedEntityAttribute : System.Attribute
	{
	}

	public class SettingsItemAttribute : System.Attribute
	{
		public SettingsItemAttribute(string group, string name)
		{
		}
	}

	public class ArtworkAttribute : System.Attribute
	{
		public ArtworkAttribute(string name)
		{
		}
	}

	public class PersistedStateAttribute : System.Attribute
	{
	}

	public class PersistedPropertyAttribute : System.Attribute
	{
		public int Length { get; set; }
	}

	public class PersistedCollectionAttribute : System.Attribute
	{
	}

	public class SearchableAttribute : System.Attribute
	{
	}

	public class DefaultSortValueAttribute : System.Attribute
	{
	}

	public class RequiredAttribute : System.Attribute
	{
	}

	public class InsertPathAttribute : System.Attribute
	{
	}

	public class ConditionalAvailabilityAttribute : System.Attribute
	{
		public ConditionalAvailabilityAttribute(string property, object value)
		{
		}
	}

	public class PropertyContextAttribute : System.Attribute
	{
		public PropertyContextAttribute(params string[] context)
		{
		}
	}

	public class AvailabilityAttribute : System.Attribute
	{
		public AvailabilityAttribute(Availability availability)
		{
		}
	}

	public class ComponentParentReferenceAttribute : System.Attribute
	{
	}

	public class FilterAttribute : System.Attribute
	{
		public FilterAttribute(Type filter)
		{
		}
	}

	public class QuickFilterAttribute : System.Attribute
	{
	}

	public class ModelMethodAttribute : System.Attribute
	{
	}
}
