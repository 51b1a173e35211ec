// Stand-in of the LANVARO host framework: the API contracts, the request and response that the host hands
// an API, value conversion and the JSON writer.
using System;
using System.Collections.Specialized;
using System.Globalization;
using CALRIBEX.LANVARO.API.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CALRIBEX.LANVARO.API
{
	public interface IValueContainer
	{
		string GetValue(string name);
		T GetValue<T>(string name);
	}

	/// <summary>
	/// An API that the host serves without sign-in.
	/// </summary>
	public interface IAnonymousApi
	{
	}

	public interface IAPIContext
	{
		APIRequest Request { get; }
		APIResponse Response { get; }
	}

	public class APIContext : IAPIContext
	{
		public APIContext(APIRequest request)
		{
			this.Request = request;
			this.Response = new APIResponse();
		}

		public APIRequest Request { get; private set; }
		public APIResponse Response { get; private set; }
	}

	public static class ValueConverter
	{
		/// <summary>
		/// Reads invariant text as the given type: numbers, Guid, bool, enums (by name or number) and dates.
		/// </summary>
		public static object FromStringValue(Type type, string value)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(Guid))
			{
				return Guid.Parse(value);
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, value, true);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public static class APIWriter
	{
		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver()
		};

		public static void WriteObject(APIResponse response, object value)
		{
			response.Body = JsonConvert.SerializeObject(value, Settings);
		}
	}
}

namespace CALRIBEX.LANVARO.API.Request
{
	/// <summary>
	/// RequestPath is the pointer, the URL's part after the API's name; the values are the query string's.
	/// </summary>
	public class APIRequest : IValueContainer
	{
		private readonly NameValueCollection _values;

		public APIRequest(string requestPath, string host, NameValueCollection values)
		{
			this.RequestPath = requestPath;
			this.Host = host;
			_values = values;
		}

		public string RequestPath { get; private set; }
		public string Host { get; private set; }

		/// <summary>
		/// The values that the host's paging and search would read; the stand-in has neither.
		/// </summary>
		public IValueContainer GetQuery()
		{
			return this;
		}

		public string GetValue(string name)
		{
			return _values[name];
		}

		public T GetValue<T>(string name)
		{
			var value = GetValue(name);
			return string.IsNullOrEmpty(value) ? default(T) : (T)ValueConverter.FromStringValue(typeof(T), value);
		}
	}

	public class APIResponse
	{
		public string Body { get; set; }
	}
}
