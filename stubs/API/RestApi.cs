// Stand-in of the LANVARO host framework: the REST API bases. The host calls Process for a GET request.
using System.Linq;
using CALRIBEX.LANVARO.Model;

namespace CALRIBEX.LANVARO.API.Rest
{
	public abstract class RestApi
	{
		public void Process(IAPIContext context)
		{
			Get(context);
		}

		protected virtual void Get(IAPIContext context)
		{
			throw new System.NotSupportedException($"{GetType().Name} answers no GET.");
		}
	}

	/// <summary>
	/// Writes the model of one entity for a pointer to it, or the list of models of the items a pointer
	/// leads to.
	/// </summary>
	public abstract class EntityRestApi<TEntity, TModel> : RestApi where TEntity : IEntity
	{
		protected override void Get(IAPIContext context)
		{
			var pointer = ContentPointer.Parse(context.Request.RequestPath);
			if (pointer.HasIdentifier && pointer.Properties.Count == 0)
			{
				APIWriter.WriteObject(context.Response, Load(context, pointer, EntityStore.Load<TEntity>(pointer.Identifier)));
				return;
			}
			var query = SecuredEntityStore.GetFilterableQuery(pointer, context.Request.GetQuery());
			query = ApplyAdditionalFilters(context, pointer, query);
			APIWriter.WriteObject(context.Response, query.Cast<TEntity>().AsEnumerable().Select(i => Load(context, pointer, i)).ToList());
		}

		protected virtual IQueryable ApplyAdditionalFilters(IAPIContext context, ContentPointer pointer, IQueryable baseQuery)
		{
			return baseQuery;
		}

		protected abstract TModel Load(IAPIContext context, ContentPointer pointer, TEntity instance);
	}
}
