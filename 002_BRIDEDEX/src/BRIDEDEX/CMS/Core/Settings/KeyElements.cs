/*
 * Reads key element entries from an XML element and renders them as HTML rows of linked image
 * tiles. The constructor takes the Language attribute and turns every child element into one item,
 * in document order. GetHtml then walks the items in that order. For each one it makes the URL
 * app-relative and points the background image at the keyelements content folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Key elements.
  /// </summary>
  public class KeyElements : List<KeyElementItem>
  {
    #region Properties
    /// <summary>
    /// Gets the language.
    /// </summary>
    /// <value>
    /// The language.
    /// </value>
    public string Language { get; private set; }
    #endregion // Properties

    #region Constructor
    /// <summary>
    /// Initializes the <see cref="KeyElements"/> class.
    /// </summary>
    private KeyElements()
    {
      // This is the language when no XML is given; a given element replaces it with its Language
      // attribute.
      Language = "en-US";
    }

    /// <summary>
    /// Initializes the <see cref="KeyElements"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public KeyElements(XElement xml)
      : this()
    {
      if (xml.IsNotNull())
      {
        Language = xml.Attribute(XName.Get("Language")).Value();
        foreach (var xel in xml.Elements())
        {
          // Any child element becomes an item, whatever its name.
          Add(new KeyElementItem(xel));
        }
      }
    }
    #endregion // Constructor
    #region Public
    /// <summary>
    /// Gets the HTML.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <returns>System.String</returns>
    public string GetHtml(UrlHelper url)
    {
      StringBuilder sb = new StringBuilder();
      var itemUrl = string.Empty;
      foreach(var item in this)
      {
        itemUrl = item.Url;
        // A leading slash is added so that "~" plus the URL forms an app-relative path; for
        // example, "about" becomes "~/about" before Url.Content resolves it.
        if(!itemUrl.StartsWith("/"))
        {
          itemUrl = "/" + itemUrl;
        }
        sb.AppendLine("<div class=\"TopBarMenuPanelContentContainerRow\"> ");
        sb.AppendLine("\t<div class=\"TopBarMenuPanelContentContainerCell\"> ");
        sb.AppendLine("  <a href=\""+url.Content("~"+itemUrl)+"\"> ");
        sb.AppendLine("\t\t<div class=\"KeyElementImage\" style=\"background-image: url("+url.Content("~/Content/keyelements/"+item.Image)+");\"></div>");
        sb.AppendLine("\t\t<div class=\"KeyElementText\">"+item.Name);
        sb.AppendLine("\t\t</div>");
        sb.AppendLine("\t </a>");
        sb.AppendLine("\t</div>");
        sb.AppendLine("</div>");
      }
      // With no items the result is an empty string.
      return sb.ToString();
    }
    #endregion // Public
  }
}
