using System;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings {
	public class KeyElementItem {
		public string Name { get; set; }
		public string Url { get; set; }
		public string Image { get; set; }

		public KeyElementItem(XElement xml) {
			if (xml.IsNotNull()) {
				Name = xml.Attribute("Name").Value();
				Url = xml.Attribute("Url").Value();
				Image = xml.Attribute("Image").Value();
			}
		}
	}
}
