/*
 * PublicationSettings holds a content item's URL segment and publication status. PublishedContent
 * fills UrlName from Name when it is empty and sets Status on create and on archive.
 */
using CALRIBEX.LANVARO.Model;
using CALRIBEX.LANVARO.Model.Attribute;

namespace CALRIBEX.LANVARO.Model.CMS
{
	public class PublicationSettings
	{
		[PersistedProperty]
		public virtual string UrlName { get; set; }

		[PersistedProperty]
		[Availability(Availability.Readonly)]
		public virtual PublicationStatus Status { get; set; }
	}
}
