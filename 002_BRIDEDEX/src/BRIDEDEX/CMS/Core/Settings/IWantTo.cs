/*
 * Turns an XML list of entries into HTML fragments. IWantToItems takes every child element of the
 * root as an entry. Each entry renders as a div holding an h3 with its Title in a placeholder
 * link, followed by the entry's own content with relative links made app-rooted. The list's
 * GetHtml joins the entries' fragments line by line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Web.Mvc;

namespace BRIDEDEX.CMS.Core.Settings
{
    public class IWantToItem
    {
        private XElement item;

        public string Title { get; private set; }

        private IWantToItem()
        { }

        public IWantToItem(XElement xml):this()
        {
            if (xml.IsNotNull())
            {
                Title = xml.Attribute("Title").Value();
                item = xml;
            }
        }
      
        public string GetHtml(UrlHelper Url)
        {
            XElement root = new XElement("div", new XElement("h3", new XElement("a", new XAttribute("href", "#"), new XText(Title))));
            // Works on a copy so the href rewriting below does not alter the stored element
            // between calls; a null copy yields an empty string.
            var result = item.Clone();
            if (result.IsNotNull())
            {
                var list = result.Descendants().Where(x => x.Name.LocalName.ToLower() == "a" && x.Attribute("href") != null);
                if (list.Count() > 0)
                {
                    string href;
                    foreach (XElement link in list)
                    {
                        href = link.Attribute("href").Value();
                        // Anything starting with http, including https, is left as is. Otherwise a
                        // missing leading slash is added and the path is resolved from the app
                        // root, e.g. "about/us" becomes "~/about/us" before Url.Content maps it.
                        if (!href.StartsWith("http"))
                        {
                            if (!href.StartsWith("/"))
                            {
                                href = "/" + href;
                            }
                            link.Attribute("href").Value = Url.Content("~" + href);
                        }
                    }
                }
                
                string innerHtml = result.InnerXml().RemoveHtmlOrphansAndWidows();
                innerHtml = "<div>" + innerHtml + "</div>";
                
                // Content that does not parse once wrapped in a div is dropped, so only the
                // heading is returned.
                try
                {
                    XElement dom = XElement.Parse(innerHtml);
                    root.Add(dom);
                }
                catch { }
                return root.ToString();
            }
            return string.Empty;
        }
    }

    public class IWantToItems : List<IWantToItem>
    {
        public string Language { get; private set; }

        private IWantToItems()
        {
            Language = "en-US";
        }

        public IWantToItems(XElement xml):this()
        {        
            if(xml.IsNotNull())
            {
                // Overwrites the en-US default even when the attribute is missing, giving an empty
                // string; the default only survives a null element.
                Language = xml.Attribute("Language").Value();
                foreach (var item in xml.Elements())
                {
                    this.Add(new IWantToItem(item));
                }
            }
    }

        public string GetHtml(UrlHelper Url)
        {
            StringBuilder builder = new StringBuilder();
            foreach (IWantToItem item in this)
            {
                builder.AppendLine(item.GetHtml(Url));
            }
            return builder.ToString();
        }
    }
}
