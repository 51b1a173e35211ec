/*
 * Supplies the base class and helpers that the store-backed tests share. Each test instance
 * configures the site for a fixed host and registers two Venue subtypes. The helpers save
 * categories, content, tags and collections and return them, and Dispose deletes every saved
 * entity so the next test starts empty. Call runs an API GET as a request for that host and parses
 * the JSON body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CALRIBEX.LANVARO.API;
using CALRIBEX.LANVARO.API.Request;
using CALRIBEX.LANVARO.API.Rest;
using CALRIBEX.LANVARO.CMS.Model.CMS;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.CMS;
using Example;
using Newtonsoft.Json.Linq;
using Xunit;

// The entity store and the registries are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class Shop : Venue
	{
		protected override void SetFlags()
		{
			// Names one flag that a test saves and one that none does, so flag rebuilding meets
			// both cases.
			AddFlag("shop");
			AddFlag("no such flag");
		}
	}

	public class Hotel : Venue
	{
	}

	/// <summary>
	/// Sets the site up as the example does, and deletes all that a test saved.
	/// </summary>
	public abstract class StoreTest : IDisposable
	{
		protected StoreTest()
		{
			var mapping = Site.Configure("example.test");
			mapping.Model.RegisterType<Shop>();
			mapping.Model.RegisterType<Hotel>();
		}

		public void Dispose()
		{
			// The results are listed before any delete, so the loop does not run over a query that
			// the deletes change.
			foreach (var entity in EntityStore.Query<Entity>().ToList())
			{
				EntityHelper.Delete(entity);
			}
		}

		protected static T Save<T>(T entity) where T : Entity
		{
			EntityHelper.Save(entity);
			return entity;
		}

		protected static Category SaveCategory(string label, string type, Category parent = null)
		{
			// A category with no parent is marked as a root node; ModelTests relies on this for
			// RootCategoryOnly and GetParentID.
			return Save(new Category { Label = label, Type = type, Hierarchy = new CategoryHierarchy { IsRootNode = parent == null, Parent = parent } });
		}

		protected static T SaveContent<T>(string name, Category category, params Tag[] tags) where T : Venue, new()
		{
			return Save(new T { Name = name, Title = name, Categorisation = new Categorisation { Category = category, Tags = tags.ToList() } });
		}

		protected static PublishedContentSelection Selection(PublishedContentSelectionType type, params Tag[] tags)
		{
			// Every selection built here targets Venue content; the tags go into a set, so a
			// repeated tag counts once.
			return new PublishedContentSelection { ContentType = "Example.Venue", Type = type, Tags = new HashSet<Tag>(tags) };
		}

		protected static PublishedContentCollection SaveCollection(string name, PublishedContentCollection parent, PublishedContentSelection selection)
		{
			var hierarchy = new PublishedContentSelectionHierarchy { IsRootNode = parent == null, Parent = parent };
			return Save(new PublishedContentCollection { Name = name, Label = name, Hierarchy = hierarchy, Selection = selection });
		}

		protected static Tag GetTag(string name)
		{
			return EntityStore.Query<Tag>().Single(i => i.Name == name);
		}

		/// <summary>
		/// Answers a GET of the API as the host does, and reads the JSON it writes.
		/// </summary>
		protected static JToken Call(RestApi api, string pointer, string values = "")
		{
			var context = new APIContext(new APIRequest(pointer, "example.test", HttpUtility.ParseQueryString(values)));
			api.Process(context);
			return JToken.Parse(context.Response.Body);
		}
	}
}
