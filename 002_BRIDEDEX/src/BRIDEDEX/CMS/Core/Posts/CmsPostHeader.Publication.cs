/*
 * Declares the publication fields of a post header: description, publish date, slug, category and
 * favorite flag.
 */
using System;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts {
	public partial class CmsPostHeader : ICmsPostPart {
		public XElement Description { get; set; }

		public DateTime PublishDate { get; set; }
		public string SlugName { get; set; }
		public string Category { get; set; }

		public bool Favorite { get; set; }
	}
}
