using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// Post tags collection.
  /// </summary>
  public class CmsPostTags : List<CmsPostTag>, ICmsPostPart
  {
    #region Properties
    /// <summary>
    /// Gets the parent header.
    /// </summary>
    /// <value>
    /// The parent header.
    /// </value>
    public CmsPostHeader Header { get; private set; }
    #endregion // Properties
    
    #region Constructor
    /// <summary>
    /// Prevents a default instance of the <see cref="CmsPostTags"/> class from being created.
    /// </summary>
    private CmsPostTags()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CmsPostTags"/> class.
    /// </summary>
    /// <param name="parentHeader">The parent header.</param>
    public CmsPostTags(CmsPostHeader parentHeader)
      : this()
    {
      // Tags keep a reference to the owning header.
      Header = parentHeader;
    }
    #endregion // Constructor

    #region Public
    /// <summary>
    /// Gets all tags.
    /// </summary>
    /// <returns>CmsPostTags</returns>
    public static CmsPostTags GetAllTags()
    {
      // Each tag once, compared ignoring case as the store's queries compare.
      var allTags = new CmsPostTags();
      allTags.AddRange(CmsPostController.Posts.SelectMany(x => x.Header.Tags).GroupBy(x => x.Tag.ToLower()).Select(x => x.First()));
      return allTags;
    }
    #endregion // Public
    #region ICmsPostPart Members

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public void LoadXml(XElement xml)
    {
      // Existing tags are cleared first, so loading replaces tags rather than appending.
      this.Clear();
      // A header with no Tags element passes null and gets no tags.
      if (xml == null) { return; }
      foreach (var xel in xml.Elements())
      {
        // Each child's text becomes a tag whatever the element name; duplicates are kept.
        Add(new CmsPostTag() { Tag = xel.Value() });
      }
    }

    /// <summary>
    /// Gets the XML.
    /// </summary>
    /// <returns>XElement.</returns>
    public XElement GetXml()
    {
      XElement xml = new XElement(XName.Get("Tags"));
      foreach (var tag in this)
      {
        // Written as Tag elements, which LoadXml reads back by position, not by name.
        xml.Add(new XElement(XName.Get("Tag"), new XText(tag.Tag)));
      }
      return xml;
    }

    #endregion
  }
}
