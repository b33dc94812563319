using System;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts {
	public class CmsPostHeader : ICmsPostPart {
		public string Title { get; set; }
		public XElement Description { get; set; }

		public DateTime PublishDate { get; set; }
		public string SlugName { get; set; }
		public string Author { get; set; }
		public string Category { get; set; }

		public bool Favorite { get; set; }

		public CmsPostTags Tags { get; private set; }
		public CmsPost Post { get; private set; }

		private CmsPostHeader() {
			this.Tags = new CmsPostTags(this);
		}

		public CmsPostHeader(CmsPost parentPost)
			: this() {
			this.Post = parentPost;
		}

		public void LoadXml(XElement xml) {
			Title = xml.Element("Title").Value();
			Description = xml.Element("Description");
			PublishDate = xml.Element("Date").Value().ToDateTime();

			Tags.LoadXml(xml.Element("Tags"));
			SlugName = xml.Element("Slug").Value();
			Author = xml.Element("Author").Value();
			Category = xml.Element("Category").Value();

			Favorite = xml.Element("Favorite").Value().ToBool();
		}

		public XElement GetXml() {
			if (this.SlugName.IsNullOrEmpty()) {
				SlugName = this.Title.RemovePolishChars().Trim().Replace(" ", "-").ToLower();
			}

			return new XElement(
				"Header",
				new XElement("Title", new XText(this.Title)),
				this.Description,
				new XElement("Date", new XText(this.PublishDate.ToShortDateString())),

				new XElement("Author", this.Author),
				new XElement("Category", this.Category),

				Tags.GetXml(),
				new XElement("Slug", this.SlugName),

				 new XElement("Favorite", this.Favorite)
			);
		}
	}
}
