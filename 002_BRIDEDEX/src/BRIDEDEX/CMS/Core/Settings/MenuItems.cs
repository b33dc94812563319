using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Menu items.
  /// </summary>
  public class MenuItems : List<MenuItem>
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
    /// Initializes the <see cref="MenuItems"/> class.
    /// </summary>
    public MenuItems()
    {
      Language = "en-US";
    }

    /// <summary>
    /// Initializes the <see cref="MenuItems"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public MenuItems(XElement xml)
      : this()
    {
      // Loading is shared with nested menus, which call LoadXml on a sub item's list.
      LoadXml(xml);
    }
    #endregion // Constructor

    #region Private
    /// <summary>
    /// Loads the XML.
    /// </summary>
    /// <param name="xml">The XML.</param>
    private void LoadXml(XElement xml)
    {
      if (xml.IsNotNull())
      {
        Language = xml.Attribute(XName.Get("Language")).Value();
        foreach (var el in xml.Elements())
        {
          // Element names are matched exactly; children other than Item and Menu are ignored.
          if (el.Name.LocalName == "Item")
          {
            // For a plain item the URL is the element's text, not an attribute.
            Add(new MenuItem() { DisplayText = el.Attribute(XName.Get("DisplayText")).Value(), Url = el.Value() });
          }
          else if (el.Name.LocalName == "Menu")
          {
            // A Menu element has no URL of its own; its children are loaded recursively into
            // SubItems.
            var smi = new MenuItem() { DisplayText = el.Attribute(XName.Get("DisplayText")).Value(), Url = string.Empty };
            smi.SubItems.LoadXml(el);
            Add(smi);
          }
        }
      }
    }
    #endregion // Private
  }
}
