using System;
using System.Web;
using System.Web.Mvc;

namespace BRIDEDEX.CMS.Base
{
  /// <summary>
  /// A plug-in page of the CMS. The host serves it at its page slug name: it shows the content
  /// with the header content in the page's head, and hands a posted form to Execute.
  /// </summary>
  public interface IPlugin
  {
    /// <summary>
    /// Gets or sets the context of the request the host serves.
    /// </summary>
    HttpContextBase HttpContext { get; set; }

    /// <summary>
    /// Gets the page's title and content for the request's query.
    /// </summary>
    PluginActionResult GetContent(string query);

    /// <summary>
    /// Gets the page's address, relative to the site.
    /// </summary>
    String GetPageSlugName();

    /// <summary>
    /// Handles the posted form and gives the result page.
    /// </summary>
    PluginActionResult Execute(FormCollection form);

    /// <summary>
    /// Gets what goes into the page's head.
    /// </summary>
    string GetHeaderContent();
  }
}
