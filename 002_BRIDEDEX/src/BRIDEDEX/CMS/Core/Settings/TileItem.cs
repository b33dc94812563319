/*
 * Turns one tile described in XML into HTML markup for an MVC view; the tile has Background, Color
 * and Url attributes and a Title element. The constructor only reads these values. GetHtml
 * resolves the link, writes the title into a text block, and adds a shadow block whose gradient
 * runs from the background colour at alpha 0 to alpha 0.65; HexToColor turns the hex colour into
 * rgba parts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc.Html;
using System.Web;
using System.Web.UI;
using System.Runtime.CompilerServices;

namespace BRIDEDEX.CMS.Core.Settings {
	public class TileItem {
		XElement title;

		public string Background { get; private set; }
        public string Color { get; private set; }
        public string Url { get; private set; }

		private TileItem() {
		}

		public TileItem(XElement xml)
			: this() {

			// With null xml, every value stays null.
			if (xml.IsNotNull()) {
				title = xml.Element("Title");
				Background = xml.Attribute("Background").Value();
				Color = xml.Attribute("Color").Value();
				Url = xml.Attribute("Url").Value();
			}
		}

        /// <summary>
        /// The parameter named Url hides the property, which is why the property is read as
        /// this.Url.
        /// </summary>
        internal string GetHtml( UrlHelper Url ) {
			string url = this.Url;
			// Values starting with http, https included, are used as given. Any other value gets a
			// leading slash and is resolved from the application root by Url.Content.
			if (!url.StartsWith("http")) {
				if (!url.StartsWith("/")) {
					url = "/" + url;
				}

				url = Url.Content("~/" + url);
			}

            var html = new StringBuilder();

            html.AppendLine("<div class=\"TilePanelItem\" style=\"color: " + this.Color + "; background-color: " + this.Background + ";\" href=\"" + url + "\">");
            html.AppendLine("		<div class=\"TilePanelItemText\">");
            html.AppendLine(  "			" + this.title.InnerXml() );
            html.AppendLine("		</div>");
			html.AppendLine("		<div class=\"TilePanelItemShadow\" ");

			html.AppendLine(" style=\"");

			// Each vendor line repeats the same gradient: the background at alpha 0 up to 30%,
			// rising to alpha 0.65 at the right edge.
			html.AppendLine("background: -moz-linear-gradient(left,  rgba(" + this.HexToColor(Background, "0") + ") 30%, rgba(" + this.HexToColor(Background, "0.65") + ") 100%); "); /* FF3.6+ */

			html.AppendLine("background: -webkit-gradient(linear, left top, right top, color-stop(30%,rgba(" + this.HexToColor(Background, "0") + ")), color-stop(100%,rgba(" + this.HexToColor(Background, "0.65") + "))); "); /* Chrome,Safari4+ */

			html.AppendLine("background: -webkit-linear-gradient(left,  rgba(" + this.HexToColor(Background, "0") + ") 30%,rgba(" + this.HexToColor(Background, "0.65") + ") 100%);"); /* Chrome10+,Safari5.1+ */

			html.AppendLine("background: -o-linear-gradient(left,  rgba(" + this.HexToColor(Background, "0") + ") 30%,rgba(" + this.HexToColor(Background, "0.65") + ") 100%); "); /* Opera 11.10+ */

			html.AppendLine("background: -ms-linear-gradient(left,  rgba(" + this.HexToColor(Background, "0") + ") 30%,rgba(" + this.HexToColor(Background, "0.65") + ") 100%);"); /* IE10+ */

			html.AppendLine("background: linear-gradient(left,  rgba(" + this.HexToColor(Background, "0") + ") 30%,rgba(" + this.HexToColor(Background, "0.65") + ") 100%); "); /* W3C */

			// The old IE filter takes #AARRGGBB strings, and here the alpha runs from 00 to ff.
			html.AppendLine("filter: progid:DXImageTransform.Microsoft.gradient( startColorstr='#00" + Background.Remove("#") + "', endColorstr='#ff" + Background.Remove("#") + "',GradientType=1 ); "); /* IE6-9 */

			html.AppendLine("\">");
            html.AppendLine("		</div>");
            html.AppendLine("</div>");

            return html.ToString();
        }

		private string HexToColor( string hexColor, string alpha ) {
			// The '#' is optional. The 6-digit and 3-digit forms are read, and any other length
			// gives 0, 0, 0.
			if (hexColor.IndexOf('#') != -1) {
				hexColor = hexColor.Replace("#", "");
			}
			int r = 0, g = 0, b = 0;
			if (hexColor.Length == 6) {
				// A non-hex digit makes int.Parse throw a FormatException.
				r = int.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
				g = int.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
				b = int.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			}
			else if (hexColor.Length == 3) {
				// The shorthand form doubles each digit: '#fa0' becomes ff, aa and 00, that is
				// 255, 170 and 0, and with alpha 0.65 the result is '255, 170, 0, 0.65'.
				r = int.Parse(hexColor[0].ToString() + hexColor[0].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
				g = int.Parse(hexColor[1].ToString() + hexColor[1].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
				b = int.Parse(hexColor[2].ToString() + hexColor[2].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
			}
			return string.Format( "{0}, {1}, {2}, {3}", r, g, b, alpha );
		}
	}
}
