using System;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// CMS post header.
  /// </summary>
  public partial class CmsPostHeader : ICmsPostPart
  {
    #region Fields
    /// <summary>
    /// Post header tags.
    /// </summary>
    private CmsPostTags m_Tags;
    #endregion // Fields

    #region Properties
    /// <summary>
    /// Gets the parent post.
    /// </summary>
    /// <value>
    /// The parent post.
    /// </value>
    public CmsPost Post { get; private set; }
    /// <summary>
    /// Gets or sets a value indicating whether the post is headline.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is headline; otherwise, <c>false</c>.
    /// </value>
    public bool IsHeadline { get; set; }
    /// <summary>
    /// Gets or sets the date time.
    /// </summary>
    /// <value>
    /// The date time.
    /// </value>
    public DateTime DateTime { get; set; }
    /// <summary>
    /// Gets or sets the headline from date.
    /// </summary>
    /// <value>
    /// The headline from date.
    /// </value>
    public DateTime? HeadlineFromDate { get; set; }
    /// <summary>
    /// Gets or sets the headline to date.
    /// </summary>
    /// <value>
    /// The headline to date.
    /// </value>
    public DateTime? HeadlineToDate { get; set; }
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>
    /// The title.
    /// </value>
    public string Title { get; set; }
    /// <summary>
    /// Gets the tags.
    /// </summary>
    /// <value>
    /// The tags.
    /// </value>
    public CmsPostTags Tags { get { return m_Tags; } }
    /// <summary>
    /// Gets or sets the layout.
    /// </summary>
    /// <value>
    /// The layout.
    /// </value>
    public CmsLayout Layout { get; set; }
    /// <summary>
    /// Gets or sets the author.
    /// </summary>
    /// <value>
    /// The author.
    /// </value>
    public string Author { get; set; }
    /// <summary>
    /// Gets or sets the email.
    /// </summary>
    /// <value>
    /// The email.
    /// </value>
    public string Email { get; set; }

    #endregion // Properties
    
    #region Constructor
    /// <summary>
    /// Prevents a default instance of the <see cref="CmsPostHeader"/> class from being created.
    /// </summary>
    private CmsPostHeader()
    {
      Layout = CmsLayout.Default;
      // Tags is created once here and never replaced; LoadXml refills it in place.
      m_Tags = new CmsPostTags(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CmsPostHeader"/> class.
    /// </summary>
    /// <param name="parentPost">The parent post.</param>
    public CmsPostHeader(CmsPost parentPost) : this()
    {
      Post = parentPost;
    }
    #endregion // Constructor

    #region Methods
    #endregion // Methods

    #region ICmsPostPart Members

    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public void LoadXml(XElement xml)
    {
      // A missing Header element leaves every default unchanged.
      if (xml.IsNull()) { return; }
      Title = xml.Element(XName.Get("Title")).Value("");
      Description = xml.Element("Description");
      PublishDate = xml.Element("Date").Value().ToDateTime();
      // A missing Tags element is passed on as null.
      Tags.LoadXml(xml.Element(XName.Get("Tags")));
      SlugName = xml.Element("Slug").Value();
      Category = xml.Element("Category").Value();
      Favorite = xml.Element("Favorite").Value().ToBool();
      IsHeadline = xml.Element(XName.Get("IsHeadline")).Value("False").ToBool();
      // A missing DateTime reads as DateTime.MinValue, treated as "empty" by the date helpers.
      DateTime = xml.Element(XName.Get("DateTime")).Value(DateTime.MinValue.ToString()).ToDateTime();
      // A missing from-date becomes MinValue and a missing to-date MaxValue, giving an open
      // headline range.
      HeadlineFromDate = xml.Element(XName.Get("HeadlineFromDate")).Value(DateTime.MinValue.ToString()).ToDateTime();
      HeadlineToDate = xml.Element(XName.Get("HeadlineToDate")).Value(DateTime.MaxValue.ToString()).ToDateTime();
      
      // An unknown layout name falls back to the enum's default member.
      Layout = xml.Element(XName.Get("Layout")).Value(CmsLayout.Default.ToString()).GetEnumByValue<CmsLayout>();
      Author = xml.Element(XName.Get("Author")).Value();
      Email = xml.Element(XName.Get("Email")).Value();
    }

    /// <summary>
    /// Gets the XML.
    /// </summary>
    /// <returns>XElement.</returns>
    public XElement GetXml()
    {
      if (this.SlugName.IsNullOrEmpty())
      {
        SlugName = this.Title.RemovePolishChars().Trim().Replace(" ", "-").ToLower();
      }
      // Element names and order must match LoadXml so a saved post reloads unchanged.
      return new XElement(XName.Get("Header"),
        new XElement(XName.Get("Title"), Title),
        this.Description,
        new XElement("Date", new XText(this.PublishDate.ToShortDateString())),
        new XElement("Category", this.Category),
        Tags.GetXml(),
        new XElement("Slug", this.SlugName),
        new XElement("Favorite", this.Favorite),
        new XElement(XName.Get("IsHeadline"), IsHeadline.ToString()),
        new XElement(XName.Get("DateTime"), DateTime.DateTimeToString()),
        new XElement(XName.Get("HeadlineFromDate"), HeadlineFromDate.DateTimeToString()),
        new XElement(XName.Get("HeadlineToDate"), HeadlineToDate.DateTimeToString()),
        new XElement(XName.Get("Layout"), Layout),
        new XElement(XName.Get("Author"), Author),
        new XElement(XName.Get("Email"), Email)
        );
    }
    #endregion
  }
}
