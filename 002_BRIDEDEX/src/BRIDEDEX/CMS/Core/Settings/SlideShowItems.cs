/*
 * Holds slideshow entries read from XML and renders them in two ways. GetSlideContainer builds a
 * static div that shows one slide as an image with an optional caption. GetSlidesScript writes a
 * jQuery ready handler that passes every slide, in list order, to the rsfSlideshow plugin on the
 * element with id slideshow-div. Both methods resolve image files under ~/Content/slideshow/.
 * Language is not set by the code shown here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Mvc;


namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Slide show items.
  /// </summary>
  public class SlideShowItems : List<SlideShowItem>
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
    /// Initializes the <see cref="SlideShowItems"/> class.
    /// </summary>
    private SlideShowItems()
    {
    }

    /// <summary>
    /// Initializes the <see cref="SlideShowItems"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public SlideShowItems(XElement xml) : this()
    {
      if(xml.IsNotNull())
      {
        foreach(var el in xml.Elements())
        {
          // Each child element becomes one SlideShowItem, whatever its name, in document order.
          Add(new SlideShowItem(el));
        }
      }
    }
    #endregion // Constructor
    #region Public
    /// <summary>
    /// Gets the slide container.
    /// </summary>
    /// <param name="Url">The URL.</param>
    /// <returns>System.String</returns>
    public string GetSlideContainer(UrlHelper Url)
    {
      // Without a UrlHelper, or with no slides, the container is an empty string.
      if (Url.IsNotNull() && this.Count > 0)
      {
        // The slide flagged IsFirst is shown; when several are flagged the earliest wins, and when
        // none is flagged the first slide in the list is used.
        var slide = this.Where(x => x.IsFirst).FirstOrDefault();
        if(slide.IsNull())
        {
          slide = this.First();
        }
        // Building the markup as an XElement lets ToString escape the attribute and text values.
        var div = new XElement("div", new XAttribute("class", "slide-container"),
           new XElement("img",
        new XAttribute("src", Url.Content("~/Content/slideshow/" + slide.ImageFileName)),
        new XAttribute("alt", slide.Title),
        new XAttribute("title", slide.Title)));
        // The caption span is added only when the title has text.
        if (slide.Title.IsNotNullOrEmpty())
        {
          var span = new XElement("span", new XAttribute("class", "slide-caption"), new XText(slide.Title));
          div.Add(span);
        }
        return div.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the slides script.
    /// </summary>
    /// <param name="Url">The URL.</param>
    /// <returns>System.String</returns>
    public string GetSlidesScript(UrlHelper Url)
    {
      var sb = new StringBuilder();
      sb.AppendLine("$(document).ready(function () { ");
      sb.AppendLine("var slides = Array( ");
      var strUrl = string.Empty;
      // Title and URLs are written inside single-quoted JavaScript strings, escaped for them.
      foreach (var slide in this)
      {
        sb.AppendLine("\t{ ");
        sb.AppendLine("\t\turl: '" + HttpUtility.JavaScriptStringEncode(Url.Content("~/Content/slideshow/" + slide.ImageFileName)) + "',");
        sb.AppendLine("\t\tcaption: '" + HttpUtility.JavaScriptStringEncode(slide.Title) + "',");
        // A slide with no Url gets no link_to property.
        if (slide.Url.IsNotNull())
        {
          strUrl = slide.Url;
          // URLs starting with "http" are written as they are; other URLs are resolved against the
          // application root.
          if (!strUrl.StartsWith("http"))
          {
            if (!strUrl.StartsWith("/"))
            {
              strUrl = "/" + strUrl;
            }
            strUrl = Url.Content("~/" + strUrl);
          }
          sb.AppendLine("\t\tlink_to: '" + HttpUtility.JavaScriptStringEncode(strUrl) + "'");
        }
        // Comparing with Last() leaves the comma off the final object literal, so the array ends
        // cleanly.
        if (slide != this.Last())
        {
          sb.AppendLine("\t}, ");
        }
        else
        {
          sb.AppendLine("\t} ");
        }
      }
      sb.AppendLine("\t); \r\n");
      // The plugin options are fixed here rather than read from the items.
      sb.AppendLine("$('#slideshow-div').rsfSlideshow({ \r\ninterval: 5, \r\ntransition: 500, \r\neffect: 'slideLeft',\r\nslides: slides\r\n});");
      sb.AppendLine("});");
      return sb.ToString();
    }
    #endregion // Public
  }
}
