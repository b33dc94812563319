using System;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Slide show item.
  /// </summary>
  public class SlideShowItem
  {
    #region Properties
    /// <summary>
    /// Gets the title, never null.
    /// </summary>
    public string Title { get; private set; }
    /// <summary>
    /// Gets the image file name, under ~/Content/slideshow.
    /// </summary>
    public string ImageFileName { get; private set; }
    /// <summary>
    /// Gets the URL the slide links to; null when the slide has none.
    /// </summary>
    public string Url { get; private set; }
    /// <summary>
    /// Gets a value indicating whether the slide is shown first.
    /// </summary>
    public bool IsFirst { get; private set; }
    #endregion // Properties

    #region Constructor
    /// <summary>
    /// Initializes the <see cref="SlideShowItem"/> class.
    /// </summary>
    private SlideShowItem()
    {
      Title = string.Empty;
    }

    /// <summary>
    /// Initializes the <see cref="SlideShowItem"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public SlideShowItem(XElement xml)
      : this()
    {
      if (xml.IsNotNull())
      {
        Title = xml.Attribute(XName.Get("Title")).Value();
        ImageFileName = xml.Attribute(XName.Get("ImageFileName")).Value();
        Url = xml.Attribute(XName.Get("Url")).Value(null);
        IsFirst = xml.Attribute(XName.Get("IsFirst")).Value("false").ToBool();
      }
    }
    #endregion // Constructor
  }
}
