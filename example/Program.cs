/*
 * Starts an HttpListener on the URL from the first argument, registers and seeds the example site,
 * prints a URL for the root's node information and one for each listing endpoint, then answers
 * requests one at a time without end. Serve takes the path segment after the API prefix as the
 * API's name. It hands the rest of the path to that API as the pointer and the query string as
 * values, then writes the JSON the API leaves in the response body. An unknown name gives 404, and
 * any exception gives 500 with its message as the body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.API.Request;
using CALRIBEX.LANVARO.API.Rest;
using CALRIBEX.LANVARO.CMS.Api.Server;
using CALRIBEX.LANVARO.CMS.Filter;

namespace Example
{
	/// <summary>
	/// The start: does the host's part for the CMS module on the stand-in, and serves its three APIs
	/// at /lanvaro/api/ota/{api}/{pointer}?{values} on the URL of its first argument.
	/// </summary>
	public static class Program
	{
		private const string ApiPath = "/lanvaro/api/ota/";

		public static void Main(string[] args)
		{
			var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
			var baseUrl = url.TrimEnd('/');
			Site.Configure(new Uri(url).Authority);
			var root = Site.Seed();
			var apis = new Dictionary<string, RestApi>
			{
				["teaser"] = new TeaserApi(),
				["geojson"] = new GeoJsonApi(),
				["nodeinformation"] = new NodeInformationApi()
			};

			var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			Console.WriteLine($"Listening on {url}");
			Console.WriteLine($"Node information: {baseUrl}{ApiPath}nodeinformation/{root.ID}");
			var builder = new ListingFilterUrlBuilder();
			builder.AddEndpoint(root.Name);
			builder.AddChildEndpoints(root);
			foreach (var endpoint in builder.Endpoints)
			{
				Console.WriteLine($"{endpoint.Label}: {baseUrl}{endpoint.GetApiUrl()}");
			}

			while (true)
			{
				Serve(listener.GetContext(), apis);
			}
		}

		private static void Serve(HttpListenerContext http, Dictionary<string, RestApi> apis)
		{
			var path = http.Request.Url.AbsolutePath;
			var rest = path.StartsWith(ApiPath) ? path.Substring(ApiPath.Length) : "";
			var name = rest.Split('/')[0];
			string body;
			if (!apis.TryGetValue(name, out var api))
			{
				http.Response.StatusCode = 404;
				body = $"No API at {path}";
			}
			else
			{
				try
				{
					// Cutting off the name leaves the pointer with a leading slash, e.g.
					// /{id}/selection/results/.
					var context = new APIContext(new APIRequest(rest.Substring(name.Length), http.Request.UserHostName, http.Request.QueryString));
					api.Process(context);
					http.Response.ContentType = "application/json";
					body = context.Response.Body;
				}
				catch (Exception e)
				{
					http.Response.StatusCode = 500;
					body = e.Message;
				}
			}
			var bytes = Encoding.UTF8.GetBytes(body);
			http.Response.OutputStream.Write(bytes, 0, bytes.Length);
			http.Response.Close();
		}
	}
}
