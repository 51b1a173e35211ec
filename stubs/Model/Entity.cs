// Stand-in of the LANVARO host framework: its entity base and the model contracts the CMS module uses.
using System;

namespace CALRIBEX.LANVARO.Model
{
	public interface IEntity
	{
		Guid ID { get; }
	}

	/// <summary>
	/// Base of every persisted entity; EntityHelper calls the hooks as it saves and deletes.
	/// </summary>
	public abstract class Entity : IEntity
	{
		public virtual Guid ID { get; set; }

		public virtual void OnCreating()
		{
		}

		protected internal virtual void OnSaving(UpdateChangeContext context)
		{
		}

		protected internal virtual void OnBeforeCreate()
		{
		}

		protected internal virtual void OnBeforeUpdate()
		{
		}

		protected internal virtual void OnBeforeDelete()
		{
		}
	}

	/// <summary>
	/// A part of an entity that is stored with it.
	/// </summary>
	public abstract class Component
	{
	}

	public class UpdateChangeContext
	{
	}

	public interface ITree
	{
	}

	public interface IUrlContainer
	{
		string GetUrl(string host);
	}

	public interface IArchivableEntity
	{
	}

	public interface IStatusContainer
	{
	}

	public class EntityStatus
	{
		public enum StatusSeverity
		{
			Info,
			Warning,
			Success
		}

		public EntityStatus(StatusSeverity severity, string text)
		{
			this.Severity = severity;
			this.Text = text;
		}

		public StatusSeverity Severity { get; private set; }
		public string Text { get; private set; }
	}
}
