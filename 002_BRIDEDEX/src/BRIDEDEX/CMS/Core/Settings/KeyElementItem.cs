using System;
using System.Web.Mvc;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Key element item.
  /// </summary>
  public class KeyElementItem
  {
    #region Properties
    /// <summary>
    /// Gets the high-light.
    /// </summary>
    /// <value>
    /// The high-light.
    /// </value>
    public string HighLight { get; private set; }
    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <value>
    /// The image.
    /// </value>
    public string Image { get; private set; }
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; private set; }
    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <value>
    /// The URL.
    /// </value>
    public string Url { get; private set; }
    #endregion // Properties
    #region Constructor
    /// <summary>
    /// Initializes the <see cref="KeyElementItem"/> class.
    /// </summary>
    private KeyElementItem()
    {

    }

    /// <summary>
    /// Initializes the <see cref="KeyElementItem"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public KeyElementItem(XElement xml)
      : this()
    {
      // With null XML every property stays null.
      if (xml.IsNotNull())
      {
        // Each attribute is read by its own name; the source element name does not matter.
        HighLight = xml.Attribute(XName.Get("HighLight")).Value();
        Image = xml.Attribute(XName.Get("Image")).Value();
        Name = xml.Attribute(XName.Get("Name")).Value();
        Url = xml.Attribute(XName.Get("Url")).Value();
      }
    }

    #endregion // Constructor
  }
}
