using System;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Menu item.
  /// </summary>
  public class MenuItem
  {
    #region Fields
    /// <summary>
    /// Menu items.
    /// </summary>
    private MenuItems m_SubItems;
    #endregion // Fields
    #region Properties
    /// <summary>
    /// Gets or sets the display text.
    /// </summary>
    /// <value>
    /// The display text.
    /// </value>
    public string DisplayText { get; set; }
    /// <summary>
    /// Gets or sets the URL.
    /// </summary>
    /// <value>
    /// The URL.
    /// </value>
    public string Url { get; set; }
    /// <summary>
    /// Gets the sub items.
    /// </summary>
    /// <value>
    /// The sub items.
    /// </value>
    public MenuItems SubItems
    {
      get
      {
        // Sub items are created on first access, so SubItems is never null.
        if(m_SubItems.IsNull())
        {
          m_SubItems = new MenuItems();
        }
        return m_SubItems;
      }
    }
    #endregion // Properties
    #region Methods
    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <returns>System.String</returns>
    public string GetUrl(UrlHelper Url)
    {
      string strUrl = this.Url;
      // Any URL beginning with "http" (http or https) is treated as external and returned
      // unchanged.
      if(strUrl.StartsWith("http"))
      {
        return strUrl;
      }
      // Other URLs are resolved against the application root, e.g. "about" becomes "/app/about"
      // under an "/app" virtual directory.
      return Url.Content("~/" + strUrl);
    }

    /// <summary>
    /// Gets the target.
    /// </summary>
    /// <returns>System.String.</returns>
    public string GetTarget()
    {
      // External links open in a new window; the same "http" prefix rule as GetUrl applies. Url
      // must not be null.
      if(Url.StartsWith("http"))
      {
        return "_blank";
      }
      return "_self";
    }
    #endregion // Methods
  }
}
