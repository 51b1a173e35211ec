/*
 * Builds listing queries and the URLs that fetch them. ListingFilterUrlBuilder holds named filter
 * values and a random sort seed, and serves as the IValueContainer that filters read. It also owns
 * one ListingEndpoint per content collection whose selection has results under those values.
 * Endpoints call back into their builder, so results and URLs reflect the filters at call time.
 * PublishedContentFilter keeps a static registry of one filter per content type, and Apply filters
 * first and then optionally sorts using the context's sortseed. The FilterDefinition classes
 * describe the choices a filter offers, and select items with no options are hidden.
 */
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Mapping;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Path = CALRIBEX.LANVARO.Model.Path;

namespace CALRIBEX.LANVARO.CMS.Filter
{
	public class ListingFeature
	{
		public ListingFeature(string icon, string title)
		{
			this.Icon = icon;
			this.Title = title;
		}

		public string Icon { get; set; }
		public string Title { get; set; }
	}
	
	public class PublishedContentTeaser
	{
		public Guid ID { get; set; }
		public string Category { get; set; }
		public string Type { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public object AdditionalProperties { get; set; }

		public List<string> Images { get; set; }
		public List<string> Tags { get; set; }
		public string Url { get; set; }
		public string City { get; set; }

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
	
	/// <summary>
	/// Ties one content collection to the builder that created it. Each call re-reads the builder,
	/// so later SetFilter calls change what this endpoint returns.
	/// </summary>
	public class ListingEndpoint
	{
		private string _baseUrl;
		private ListingFilterUrlBuilder _owner;
		private PublishedContentCollection _set;
				
		public ListingEndpoint(ListingFilterUrlBuilder owner, PublishedContentCollection set, string baseUrl)
		{
			this._owner = owner;
			this._set = set;
			this._baseUrl = baseUrl;
		}

		public string Name
		{
			get
			{
				return _set.Name;
			}
		}
		
		public string Label
		{
			get
			{
				return _set.Label;
			}
		}
		
		public IQueryable<T> GetResults<T>() where T : PublishedContent
		{
			
			// The cast throws InvalidCastException unless the element type of the returned query
			// is T or a type derived from T.
			return (IQueryable<T>)this._set.Selection.GetResults(this._owner);
		}

		public bool HasResults()
		{
			return this._set.Selection.HasResults(this._owner);
		}

		/// <summary>
		/// For example, base /lanvaro/api/ota/teaser/{id}/selection/results/ with filter city=x and
		/// seed 42 gives that base followed by ?city=x&amp;sortseed=42.
		/// </summary>
		public string GetApiUrl()
		{
			var filterUrl = this._owner.GetFilterUrl();
			if(!String.IsNullOrEmpty(filterUrl))
			{
				return $"{this._baseUrl}?{filterUrl}";
			}
			return this._baseUrl;
		}
	}
	
	public class ListingFilterUrlBuilder : IValueContainer
	{
		/// <summary>
		/// Each SetFilter overload replaces an existing key, so each name holds at most one value.
		/// </summary>
		private Dictionary<string, string> _filters = new Dictionary<string, string>();
		private List<ListingEndpoint> _endpoints = new List<ListingEndpoint>();
		/// <summary>
		/// Chosen once per builder in the range 1 to 999, because Random.Next excludes the upper
		/// bound. Every URL from this builder therefore carries the same seed.
		/// </summary>
		private int _sortSeed;
		
		public ListingFilterUrlBuilder()
		{
			var random = new Random();
			_sortSeed = random.Next(1, 1000);
		}
		
		/// <summary>
		/// Keys and values are URL-encoded, and sortseed is appended last. For example, {region: "a
		/// b"} with seed 42 gives region=a+b&amp;sortseed=42.
		/// </summary>
		public string GetFilterUrl()
		{
			var items = new List<string>();
			foreach(var item in this._filters)
			{
				items.Add($"{HttpUtility.UrlEncode(item.Key)}={HttpUtility.UrlEncode(item.Value)}");
			}
			items.Add($"sortseed={this._sortSeed}");
			return String.Join("&", items);
		}

		/// <summary>
		/// Null or empty values are stored as given, unlike the Guid overload. GetValue&lt;T&gt;
		/// later reads such values as absent.
		/// </summary>
		public void SetFilter(string name, string value)
		{
			if(_filters.ContainsKey(name))
			{
				_filters[name] = value;
			}
			else
			{
				_filters.Add(name, value);
			}
		}
		
		/// <summary>
		/// Joins the IDs with commas, so two Guids become "g1,g2". Null or empty input leaves any
		/// existing value for the name untouched instead of clearing it.
		/// </summary>
		public void SetFilter(string name, IEnumerable<Guid> values)
		{
			string value = null;
			if(values != null && values.Count() > 0)
			{
				value = string.Join(",", values);
			}

			if(!String.IsNullOrEmpty(value))
			{
				if(_filters.ContainsKey(name))
				{
					_filters[name] = value;
				}
				else
				{
					_filters.Add(name, value);
				}
			}
		}
		
		/// <summary>
		/// Stores only the entity's ID as a string. A null entity leaves the filter unchanged.
		/// </summary>
		public void SetFilter(string name, IEntity value)
		{
			if(value != null)
			{
				var stringValue = value.ID.ToString();
				SetFilter(name, stringValue);
			}
		}
		
		/// <summary>
		/// HasResults is re-evaluated on every enumeration, so an endpoint drops out when filters
		/// set later leave it empty. Each enumeration runs one count query per endpoint.
		/// </summary>
		public IEnumerable<ListingEndpoint> Endpoints
		{
			get
			{
				return _endpoints.AsReadOnly().Where(i => i.HasResults());
			}
		}
		
		public bool HasEndpoints()
		{
			return Endpoints.Count() > 0;
		}

		/// <summary>
		/// If the name lookup yields null, the overload below adds nothing.
		/// </summary>
		public void AddEndpoint(string name)
		{
			var set = PublishedContentCollection.GetByName(name);
			this.AddEndpoint(set);
		}
		
		/// <summary>
		/// Results are checked against the filters set so far, so set filters before adding
		/// endpoints. A collection with no selection or no results is skipped without error. Adding
		/// the same collection twice adds two endpoints.
		/// </summary>
		public void AddEndpoint(PublishedContentCollection set)
		{
			if(set != null && set.Selection != null && set.Selection.HasResults(this))
			{
				var endpoint = $"/lanvaro/api/ota/teaser/{set.ID}/selection/results/";
				this._endpoints.Add(new ListingEndpoint(this, set, endpoint));
			}
		}
		
		/// <summary>
		/// set must not be null, because its Hierarchy is read directly. Each child goes through
		/// the same results check as AddEndpoint.
		/// </summary>
		public void AddChildEndpoints(PublishedContentCollection set)
		{
			var children = set.Hierarchy.Children;
			foreach(var child in children)
			{
				this.AddEndpoint(child);
			}
		}
		
		/// <summary>
		/// Missing names give null, which GetValue&lt;T&gt; turns into default(T).
		/// </summary>
		public string GetValue(string name)
		{
			if(this._filters.ContainsKey(name))
			{
				return this._filters[name];
			}
			return null;
		}
		
		/// <summary>
		/// An absent or empty value returns default(T), for example 0 for int, without calling the
		/// converter.
		/// </summary>
		public T GetValue<T>(string name)
		{
			var stringValue = GetValue(name);
			if(String.IsNullOrEmpty(stringValue))
			{
				return default(T);
			}
			return (T)ValueConverter.FromStringValue(typeof(T), stringValue);
		}
	}
	
	/// <summary>
	/// Wraps another container and reports the listed names as unset, so a filter can be evaluated
	/// as if those values were absent. All other names pass through unchanged.
	/// </summary>
	public class ValueContainerWithForbiddenValue : IValueContainer
	{
		private List<string> _forbiddenTags;
		private IValueContainer _values;
		
		/// <summary>
		/// An explicit null array becomes an empty list, so nothing is hidden.
		/// </summary>
		public ValueContainerWithForbiddenValue(IValueContainer values, params string[] forbiddenTags)
		{
			this._values = values;
			if(forbiddenTags == null)
			{
				this._forbiddenTags = new List<string>();
			}
			else
			{
				this._forbiddenTags = forbiddenTags.ToList();
			}
		}
		
		public string GetValue(string name)
		{
			if(this._forbiddenTags.Contains(name))
			{
				return null;
			}
			return this._values.GetValue(name);
		}
		
		/// <summary>
		/// Hidden names read as null here and therefore yield default(T).
		/// </summary>
		public T GetValue<T>(string name)
		{
			var stringValue = GetValue(name);
			if(String.IsNullOrEmpty(stringValue))
			{
				return default(T);
			}
			return (T)ValueConverter.FromStringValue(typeof(T), stringValue);
		}
	}

	public abstract class PublishedContentFilter
	{
		/// <summary>
		/// Static and shared by every caller, keyed by content type, with one filter instance per
		/// type.
		/// </summary>
		private static Dictionary<Type, PublishedContentFilter> _filters = new Dictionary<Type, PublishedContentFilter>();
		
		/// <summary>
		/// Registering a type again replaces its earlier filter. TFilter needs a public
		/// parameterless constructor for Activator.CreateInstance.
		/// </summary>
		public static void RegisterFilter<T, TFilter>() where T : ITeaser where TFilter : PublishedContentFilter
		{
			if(!_filters.ContainsKey(typeof(T)))
			{
				_filters.Add(typeof(T), null);
			}
			_filters[typeof(T)] = Activator.CreateInstance<TFilter>();
		}
		
		/// <summary>
		/// Lookup is by exact type, so a subclass of a registered type gets null.
		/// </summary>
		public static PublishedContentFilter GetFilter(Type type)
		{
			if(!_filters.ContainsKey(type))
			{
				return null;
			}
			return _filters[type];
		}

		protected abstract IQueryable ApplyFilter(IValueContainer context, IQueryable query);
		protected abstract IQueryable ApplySort(IValueContainer context, IQueryable query, int seed);
		protected abstract void ApplyFilterDefinition(FilterDefinition definition, IValueContainer context, IQueryable query);
		
		/// <summary>
		/// Filtering always runs before sorting. The seed is the context's sortseed value, or 0
		/// when absent, and the generic base class treats 0 as an unseeded random order.
		/// </summary>
		public IQueryable Apply(IValueContainer context, IQueryable query, bool sort)
		{
			query = ApplyFilter(context, query);
			if(sort)
			{
				int seed = context.GetValue<int>("sortseed");
				query = ApplySort(context, query, seed);
			}
			return query;
		}
		
		/// <summary>
		/// Each call builds a fresh definition, so nothing carries over between calls.
		/// </summary>
		public FilterDefinition GetFilterDefinition(IValueContainer context, IQueryable query)
		{
			var definition = new FilterDefinition();
			ApplyFilterDefinition(definition, context, query);
			return definition;
		}
	}
	
	public class FilterDefinition : FilterDefinitionBase
	{
		public List<FilterDefinitionGroup> Groups { get; set; }
		
		public FilterDefinition()
		{
			Groups = new List<FilterDefinitionGroup>();
		}
		
		/// <summary>
		/// Returns the new group so the caller can add items to it.
		/// </summary>
		public FilterDefinitionGroup AddGroup(string label)
		{
			var group = new FilterDefinitionGroup();
			group.Label = label;
			this.Groups.Add(group);
			return group;
		}
	}
	
	public class FilterDefinitionGroup : FilterDefinitionBase
	{
		public string Label { get; set; }
	}
	
	public abstract class FilterDefinitionBase
	{
		private List<FilterItem> _filters = new List<FilterItem>();
		
		/// <summary>
		/// Only items whose IsValid holds are exposed. Select items with no options disappear, and
		/// every other item kind always shows.
		/// </summary>
		public IEnumerable<FilterItem> Filters
		{
			get
			{
				return _filters.Where(i => i.IsValid());
			}
		}
		
		public NumericFilterItem AddNumeric(string name, string label)
		{
			return this.AddNumeric(name, label, false);
		}
		
		/// <summary>
		/// The Add methods append without checking for duplicate names and return the new item for
		/// further setup.
		/// </summary>
		public NumericFilterItem AddNumeric(string name, string label, bool additionalFilter)
		{
			var filter = new NumericFilterItem();
			filter.Name = name;
			filter.Label = label;
			filter.IsAdditional = additionalFilter;
			_filters.Add(filter);
			return filter;
		}
		
		public DateRangeFilterItem AddDateRange(string name, string label)
		{
			return this.AddDateRange(name, label, false);
		}
		
		public DateRangeFilterItem AddDateRange(string name, string label, bool additionalFilter)
		{
			var filter = new DateRangeFilterItem();
			filter.Name = name;
			filter.Label = label;
			filter.IsAdditional = additionalFilter;
			_filters.Add(filter);
			return filter;
		}
		
		public DateFilterItem AddDate(string name, string label)
		{
			return this.AddDate(name, label, false);
		}
		
		public DateFilterItem AddDate(string name, string label, bool additionalFilter)
		{
			var filter = new DateFilterItem();
			filter.Name = name;
			filter.Label = label;
			filter.IsAdditional = additionalFilter;
			_filters.Add(filter);
			return filter;
		}
		
		public SingleSelectFilterItem AddSingleSelect(string name, string label)
		{
			return this.AddSingleSelect(name, label, false);
		}
		
		public SingleSelectFilterItem AddSingleSelect(string name, string label, bool additionalFilter)
		{
			var filter = new SingleSelectFilterItem();
			filter.Name = name;
			filter.Label = label;
			filter.IsAdditional = additionalFilter;
			_filters.Add(filter);
			return filter;
		}
		
		public MultiSelectFilterItem AddMultiSelect(string name, string label)
		{
			return this.AddMultiSelect(name, label, false);
		}
		
		public MultiSelectFilterItem AddMultiSelect(string name, string label, bool additionalFilter)
		{
			var filter = new MultiSelectFilterItem();
			filter.Name = name;
			filter.Label = label;
			filter.IsAdditional = additionalFilter;
			_filters.Add(filter);
			return filter;
		}
	}
	
	public abstract class FilterItem
	{
		public FilterItem(FilterItemType type)
		{
			this.Type = type;
		}
		
		public bool IsAdditional { get; set; }
		public FilterItemType Type { get; private set; }
		public string Name { get; set; }
		public string Label { get; set; }
		public string LabelFormat { get; private set; }
		public string EmptyLabel { get; private set; }
						
        /// <summary>
        /// Returns the item so calls can chain. The return type is FilterItem, so the subclass's
        /// own setters are no longer reachable after this call.
        /// </summary>
        public FilterItem SetLabelFormat(string format)
        {
        	this.LabelFormat = format;
        	return this;
        }

        public FilterItem SetEmptyLabel(string label)
        {
        	this.EmptyLabel = label;
        	return this;
        }
		
		public virtual bool IsValid()
		{
			return true;
		}
	}
	
	public class SingleSelectFilterItem : FilterItem
	{
		public SingleSelectFilterItem() : base(FilterItemType.SingleSelect)
		{
			Values = new List<FilterItemValue>();
		}

		public List<FilterItemValue> Values { get; set; }
		
		/// <summary>
		/// Returns the item so several options can be chained.
		/// </summary>
		public FilterItem AddOption(string label, string value)
		{
			var item = new FilterItemValue();
			item.Label = label;
			item.Value = value;
			Values.Add(item);
			return this;
		}

		public FilterItem AddOption(string label, Guid value)
		{
			var item = new FilterItemValue();
			item.Label = label;
			item.Value = value.ToString();
			Values.Add(item);
			return this;
		}
		
		/// <summary>
		/// Each entity's ToString becomes the label and its ID the value. Null input adds nothing.
		/// </summary>
		public FilterItem AddOptions(IEnumerable<IEntity> entities)
		{
			if(entities != null)
			{
				foreach(var entity in entities)
				{
					AddOption(entity.ToString(), entity.ID);
				}
			}
			return this;
		}

		/// <summary>
		/// With no options there is nothing to choose, so Filters hides this item.
		/// </summary>
		public override bool IsValid()
		{
			return Values.Count > 0;
		}
	}
	
	public class NumericFilterItem : FilterItem
	{
	    /// <summary>
	    /// Both limits are 0 until set, and nothing checks that the minimum is not above the
	    /// maximum.
	    /// </summary>
	    public int MinValue { get; private set; }
	    public int MaxValue { get; private set; }
	    
	    public NumericFilterItem() : base(FilterItemType.Numeric)
		{
		}
		
        public NumericFilterItem SetMinValue(int value)
        {
        	MinValue = value;
        	return this;
        }
        
        public NumericFilterItem SetMaxValue(int value)
        {
        	MaxValue = value;
        	return this;
        }
	}
	
	public class DateFilterItem : FilterItem
	{
		public DateFilterItem() : base(FilterItemType.Date)
		{
		}
	}
	
	public class DateRangeFilterItem : FilterItem
	{
		public DateRangeFilterItem() : base(FilterItemType.DateRange)
		{
		}
	}
	
	public class MultiSelectFilterItem : FilterItem
	{
		public MultiSelectFilterItem() : base(FilterItemType.MultiSelect)
		{
			Values = new List<FilterItemValue>();
		}
		/// <summary>
		/// The same option handling as SingleSelectFilterItem. IsValid likewise hides the item when
		/// the list is empty.
		/// </summary>
		public List<FilterItemValue> Values { get; set; }

		public FilterItem AddOption(string label, string value)
		{
			var item = new FilterItemValue();
			item.Label = label;
			item.Value = value;
			Values.Add(item);
			return this;
		}

		public FilterItem AddOption(string label, Guid value)
		{
			var item = new FilterItemValue();
			item.Label = label;
			item.Value = value.ToString();
			Values.Add(item);
			return this;
		}
		
		public FilterItem AddOptions(IEnumerable<IEntity> entities)
		{
			if(entities != null)
			{
				foreach(var entity in entities)
				{
					AddOption(entity.ToString(), entity.ID);
				}
			}
			return this;
		}

		public override bool IsValid()
		{
			return Values.Count > 0;
		}
	}

	public class FilterItemValue
	{
		public string Value { get; set; }
		public string Label { get; set; }
	}
	
	/// <summary>
	/// Bridges the untyped abstract members to typed overrides, so subclasses work with
	/// IQueryable&lt;T&gt; directly.
	/// </summary>
	public abstract class PublishedContentFilter<T> : PublishedContentFilter where T : PublishedContent
	{
        /// <summary>
        /// The casts throw InvalidCastException unless the query's element type is T or derives
        /// from T.
        /// </summary>
        protected sealed override IQueryable ApplyFilter(IValueContainer context, IQueryable query)
        {
	        return ApplyFilter(context, (IQueryable<T>)query);
        }
        
        protected sealed override IQueryable ApplySort(IValueContainer context, IQueryable query, int seed)
        {
	        return ApplySort(context, (IQueryable<T>)query, seed);
        }
        
        protected sealed override void ApplyFilterDefinition(FilterDefinition definition, IValueContainer context, IQueryable query)
        {
	        ApplyFilterDefinition(definition, context, (IQueryable<T>)query);
        }

        /// <summary>
        /// By default it describes no filter items, leaving the definition empty.
        /// </summary>
        protected virtual void ApplyFilterDefinition(FilterDefinition definition, IValueContainer context, IQueryable<T> query)
        {
	        //do nothing
        }
        
        protected virtual IQueryable<T> ApplyFilter(IValueContainer context, IQueryable<T> query)
        {
	        return query;
        }
        
        /// <summary>
        /// A positive seed orders by LinqModelExtensions.Random applied to the seed times each
        /// item's Seed, so seed 42 and Seed 3 pass 126. A seed of zero or less falls back to
        /// OrderByRandom.
        /// </summary>
        protected virtual IQueryable<T> ApplySort(IValueContainer context, IQueryable<T> query, int seed)
        {
	        if(seed > 0)
	        {
		        return query.OrderBy(i => LinqModelExtensions.Random(query, (long)(seed * i.Seed)));
	        }
	        else
	        {
		        return query.OrderByRandom();
	        }
        }
	}
}
