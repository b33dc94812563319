using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// Part of a CMS post that is read from and written to XML.
  /// </summary>
  public interface ICmsPostPart
  {
    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    void LoadXml(XElement xml);

    /// <summary>
    /// Gets the XML.
    /// </summary>
    /// <returns>XElement.</returns>
    XElement GetXml();
  }
}
