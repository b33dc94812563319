/*
 * Builds a list of TileItem objects from every child of one settings element and renders them as
 * HTML. With a null element, the list stays empty and Language keeps "en-US".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
    public class TileItems : List<TileItem>
    {
        public string Language { get; private set; }

        private TileItems() 
        {
            Language = "en-US";
        }//cctor

        public TileItems(XElement xml)
            : this()
        {
            if (xml.IsNotNull())
            {
                this.Language = xml.Attribute("Language").Value();//language

                // Every child becomes a TileItem, whatever its name.
                foreach (XElement xeTileItem in xml.Elements())
                {
                    this.Add(new TileItem(xeTileItem));
                }
            }
        }//cctor

        public string GetHtml(UrlHelper Url)
        {
            StringBuilder builder = new StringBuilder();
            // Writes one line per item, in list order; an empty list gives an empty string.
            foreach (TileItem item in this)
            {
                builder.AppendLine(item.GetHtml(Url));
            }
            return builder.ToString();
        }//func
    }//eoc
}//eons
