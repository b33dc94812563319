using System;
using System.Linq;
using System.Xml.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// CMS post body.
  /// </summary>
  public class CmsPostBody : ICmsPostPart
  {
    /// <summary>
    /// Content of the post.
    /// </summary>
    private XElement Body;

    #region Properties
    /// <summary>
    /// Gets or sets the post which the body object is part of.
    /// </summary>
    /// <value>
    /// The post.
    /// </value>
    public CmsPost Post { get; private set; }
    #endregion // Properties

    #region Constructor
    /// <summary>
    /// Prevents a default instanceof <see cref="CmsPostBody"/> class from being created.
    /// </summary>
    private CmsPostBody()
    {
      // An empty XHTML body, so Add works before any XML is loaded.
      Body = new XElement(XName.Get("body", "http://www.w3.org/1999/xhtml"));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CmsPostBody"/> class.
    /// </summary>
    /// <param name="parentPost">The parent post.</param>
    public CmsPostBody(CmsPost parentPost) : this()
    {
      Post=parentPost;
    }

    #endregion // Constructor

    #region ICmsPostPart Members

    /// <summary>
    /// Gets the html text.
    /// </summary>
    /// <param name="Url">The URL.</param>
    /// <returns>System.String</returns>
    public string GetHtmlText(UrlHelper Url)
    {
      if (Body.IsNotNull())
      {
        // Links are rewritten on a clone so the stored body keeps its original relative paths.
        XElement clone = Body.Clone();
        var imgTags = clone.Descendants().Where(x => x.Name.LocalName.ToLower() == "img" && x.Attribute("src")!=null);
        string strSrc;
        if(imgTags.Count()>0)
        {
          foreach(var img in imgTags)
          {
            strSrc = img.Attribute("src").Value();
            // Sources starting with "http" stay unchanged; others are resolved under the
            // application root, e.g. "img/a.png" becomes "~/img/a.png".
            if (!strSrc.StartsWith("http"))
            {
              if (!strSrc.StartsWith("/"))
              {
                strSrc = "/" + strSrc;
              }
              img.Attribute("src").Value = Url.Content("~" + strSrc);
            }
          }
        }
        // href values get the same rule as img src, but links within the page (#) and mail links
        // (mailto:) stay unchanged.
        var aTags = clone.Descendants().Where(x => x.Name.LocalName.ToLower() == "a" && x.Attribute("href") != null);
        string strHref;
        if (aTags.Count() > 0)
        {
          foreach (var aTag in aTags)
          {
            strHref = aTag.Attribute("href").Value();
            if (!strHref.StartsWith("http") && !strHref.StartsWith("#") && !strHref.StartsWith("mailto:"))
            {
              if (!strHref.StartsWith("/"))
              {
                strHref = "/" + strHref;
              }
              aTag.Attribute("href").Value = Url.Content("~" + strHref);
            }
          }
        }
        // The XHTML namespace declaration is stripped from the serialized inner XML before widows
        // and orphans are fixed.
        return (clone.InnerXml().Remove(new[] { "xmlns=\"http://www.w3.org/1999/xhtml\"" })).RemoveHtmlOrphansAndWidows();
      }
      return string.Empty;
    }
    /// <summary>
    /// Adds the specified content.
    /// </summary>
    /// <param name="content">The content.</param>
    public void Add(params object[] content)
    {
      this.Body.Add(content);
    }

    /// <summary>
    /// Adds the specified content.
    /// </summary>
    /// <param name="content">The content.</param>
    public void Add(object content)
    {
      Body.Add(content);
    }

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public void LoadXml(XElement xml)
    {
      // Only the first child element of Content is kept as the body; other children are dropped.
      // A Content element with no children gives an empty XHTML body, so Add still works.
      Body = xml.Elements().FirstOrDefault() ?? new XElement(XName.Get("body", "http://www.w3.org/1999/xhtml"));
    }

    /// <summary>
    /// Gets the XML.
    /// </summary>
    /// <returns>XElement.</returns>
    public XElement GetXml()
    {
      // Wraps Body in a Content element, matching what LoadXml expects to read.
      return new XElement(XName.Get("Content"), Body);
    }
    #endregion
  }
}
