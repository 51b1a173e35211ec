/*
 * PublishedContentCollection is a named, labelled node in a tree of content sets. Each node
 * carries a selection and a hierarchy that links it to its parent and children. Collections are
 * found by walking a Path of names downward from a root, and GetPath rebuilds that Path by walking
 * upward, so the two are inverses.
 */
using System.Collections.Generic;
using System.Linq;
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.CMS.Model.CMS
{
	[PersistedEntity]
	[SettingsItem("CMS", "Contentsets")]
	[Artwork("markers")]
	public class PublishedContentCollection : Entity, ITree
	{
		[PersistedState]
		[Required]
		[Searchable]
		public virtual string Name { get; set; }

		[PersistedState]
		[Required]
		[Searchable]
		public virtual string Label { get; set; }

		[PersistedState]
		public virtual PublishedContentSelection Selection { get; set; }

		[PersistedState]
		[InsertPath]
		public virtual PublishedContentSelectionHierarchy Hierarchy { get; set; }

		public static PublishedContentCollection GetByName(string name)
		{
			return EntityStore.Query<PublishedContentCollection>().Where(i => i.Name == name).SingleOrDefault();
		}

		private static PublishedContentCollection GetRootByName(string name)
		{
			return EntityStore.Query<PublishedContentCollection>().Where(i => i.Hierarchy.IsRootNode && i.Name == name).SingleOrDefault();
		}

		public static PublishedContentCollection GetByPath(PublishedContentCollection root, Path path)
		{
			// An empty path means the root itself, which may be null if no root was found.
			if (path.Count == 0)
				return root;

			PublishedContentCollection cur = root;
			foreach (string item in path)
			{
				if (cur == null || cur.Hierarchy == null)
					return null;
				// Children are matched by exact Name. SingleOrDefault throws if two siblings share
				// a name, and returns null if none matches, which ends the walk.
				cur = cur.Hierarchy.Children.Where(i => i.Name == item).SingleOrDefault();
				if (cur == null)
					return null;
			}

			return cur;
		}

		/// <summary>
		/// The first segment names a root node and the rest is resolved under it. For
		/// ["site","news","local"], the code finds root "site", then its child "news", then that
		/// child's child "local".
		/// </summary>
		public static PublishedContentCollection GetByPath(Path path)
		{
			if (path.Count == 0)
				return null;

			var rootName = path.First();
			var subPath = new Path(path.Skip(1));

			return GetByPath(GetRootByName(rootName), subPath);
		}

		/// <summary>
		/// The method collects names from this node up through each Parent until it reaches null,
		/// then reverses them. A node "news" under root "site" gives the Path ["site","news"],
		/// which GetByPath(Path) resolves back to this node.
		/// </summary>
		public virtual Path GetPath()
		{
			List<string> list = new List<string>();
			PublishedContentCollection cur = this;
			while (cur != null)
			{
				list.Add(cur.Name);
				cur = cur.Hierarchy.Parent;
			}
			list.Reverse();
			return new Path(list.ToArray());
		}

		public virtual System.Guid? GetParentID()
		{
			// Root nodes report no parent even if Parent is set.
			if (Hierarchy != null && !Hierarchy.IsRootNode && Hierarchy.Parent != null)
			{
				return Hierarchy.Parent.ID;
			}

			return null;
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
