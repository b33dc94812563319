using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using BRIDEDEX.CMS.Core;
using BRIDEDEX.CMS.Core.Settings;

namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// CMS post.
  /// </summary>
  public class CmsPost : ICmsPostPart
  {
    #region Properties
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public string Id { get; private set; }
    /// <summary>
    /// Gets or sets the language.
    /// </summary>
    /// <value>
    /// The language.
    /// </value>
    public string Language { get; set; }
    /// <summary>
    /// Gets the header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public CmsPostHeader Header { get; private set; }
    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>
    /// The content.
    /// </value>
    public CmsPostBody Content { get; set; }
    #endregion // Properties

    #region Constructor
    /// <summary>
    /// Prevents the default instance of the <see cref="CmsPost"/> class from being created.
    /// </summary>
    internal CmsPost()
    {
      // A fresh post gets a generated Id and the site default language; LoadXml replaces them
      // with the stored ones.
      Id = string.Empty.GenerateId();
      Language = CmsSettings.Instance.DefaultLanguage;
      Header = new CmsPostHeader(this);
      Content = new CmsPostBody(this);
    }
    #endregion // Constructor

    #region Static methods
    /// <summary>
    /// Loads the post from specified path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>CmsPost.</returns>
    internal static CmsPost Load(string path)
    {
      // Returns null when the file does not exist.
      if (path.FileExists())
      {
        var cmsPost = new CmsPost();
        string xml = File.ReadAllText(path);
        // Character replacement runs before parsing so that entities XML does not define do not
        // stop XElement.Parse.
        xml = xml.ReplaceHtmlCharacterExtended();
        cmsPost.LoadXml(XElement.Parse(xml));
        return cmsPost;
      }
      return null;
    }
    #endregion // Static methods

    #region ICmsPostPart Members

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public void LoadXml(XElement xml)
    {
      Id = xml.Attribute(XName.Get("Id")).Value();
      // A post without a Language attribute takes the site default language.
      Language = xml.Attribute(XName.Get("Language")).Value(CmsSettings.Instance.DefaultLanguage);
      Header.LoadXml(xml.Element(XName.Get("Header")));
      Content.LoadXml(xml.Element(XName.Get("Content")));
    }

    /// <summary>
    /// Gets the XML.
    /// </summary>
    /// <returns>XElement.</returns>
    public XElement GetXml()
    {
      return new XElement(XName.Get("Post"),
        new XAttribute(XName.Get("Id"), Id),
        new XAttribute(XName.Get("Language"), Language),
        Header.GetXml(),
        Content.GetXml());
    }
    #endregion
  }
}
