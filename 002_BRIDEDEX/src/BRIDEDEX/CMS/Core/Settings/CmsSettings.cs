using System;
using System.Configuration;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Settings of the site that hosts the CMS.
  /// </summary>
  public class CmsSettings
  {
    #region Properties
    /// <summary>
    /// Gets the settings of the site.
    /// </summary>
    public static CmsSettings Instance { get; private set; }

    /// <summary>
    /// Gets the site's default language, the key DefaultLanguage of the site's appSettings;
    /// en-US when it is not set.
    /// </summary>
    public string DefaultLanguage
    {
      get
      {
        string language = ConfigurationManager.AppSettings["DefaultLanguage"];
        return language.IsNotNullOrEmpty() ? language : "en-US";
      }
    }
    #endregion // Properties

    #region Constructor
    static CmsSettings()
    {
      Instance = new CmsSettings();
    }

    private CmsSettings()
    {
    }
    #endregion // Constructor
  }
}
