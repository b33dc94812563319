using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
  /// <summary>
  /// Item of dynamic form.
  /// </summary>
  public class DynamicFormItem
  {
    #region Properties

    /// <summary>
    /// Gets or sets the data type.
    /// </summary>
    /// <value>
    /// The data type.
    /// </value>
    public DataType DataType { get; set; }
    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    /// <value>
    /// The label.
    /// </value>
    public string Label { get; set; }
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether this instance is required.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is required; otherwise, <c>false</c>.
    /// </value>
    public bool IsRequired { get; set; }
    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    /// <value>
    /// The width.
    /// </value>
    public int Width { get; set; }
    /// <summary>
    /// Gets the form.
    /// </summary>
    /// <value>
    /// The form.
    /// </value>
    public DynamicForm Form { get; private set; }
    /// <summary>
    /// Gets the name of the form.
    /// </summary>
    /// <value>
    /// The name of the form.
    /// </value>
    public string FormName
    {
      get
      {
        // When no form is attached the plain Name is used, so two items with the same Name share
        // one input name only if they have no form.
        return (Form.IsNotNull())? Form.Name + "_" + Name: Name;
      }
    }
    #endregion // Properties
    #region Constructor
    /// <summary>
    /// Initializes the <see cref="DynamicFormItem"/> class.
    /// </summary>
    public DynamicFormItem()
    {
      // Defaults cover attributes missing from XML and items built without XML: a text box, not
      // required, no width.
      Name = string.Empty;
      Label = string.Empty;
      DataType = DataType.Text;
      IsRequired = false;
      Width = 0;
    }

    /// <summary>
    /// Initializes the <see cref="DynamicFormItem"/> class.
    /// </summary>
    /// <param name="form">The form.</param>
    /// <param name="xml">The XML.</param>
    public DynamicFormItem(DynamicForm form, XElement xml)
      : this()
    {
      Form = form;
      if (xml.IsNotNull())
      {
        // Missing DataType reads as "Text"; an unmatched value falls back to the enum's default
        // member, not to Text.
        DataType = xml.Attribute(XName.Get("DataType")).Value("Text").GetEnumByValue<DataType>();
        Name = xml.Attribute(XName.Get("Name")).Value();
        // Label falls back to Name, so Name must be read first.
        Label = xml.Attribute(XName.Get("Label")).Value(Name);
        IsRequired = xml.Attribute(XName.Get("IsRequired")).Value("false").ToBool();
        Width = xml.Attribute(XName.Get("Width")).Value().ToInt();
      }
    }
    
    #endregion // Constructor
    #region Methods
    
    /// <summary>
    /// Only Text, EmailAddress and MultilineText render an input; any other DataType yields an
    /// empty string.
    /// </summary>
    public MvcHtmlString GetInput(HtmlHelper html, string requiredText)
    {
      MvcHtmlString result = MvcHtmlString.Create(string.Empty);
      switch (DataType)
      {
        case DataType.Text:
        case DataType.EmailAddress:
          result = html.TextBox(FormName, string.Empty, getRequiredValidationAttributes(requiredText));
          break;
        case DataType.MultilineText:
          result = html.TextArea(FormName, string.Empty, getRequiredValidationAttributes(requiredText));
          break;
      }
      return result;
    }

    public MvcHtmlString GetValidationSpan()
    {
      if(IsRequired)
      {
        // The data-valmsg-for value must equal the input name, so both use FormName.
        return MvcHtmlString.Create(string.Format("<span class=\"field-validation-valid\" data-valmsg-for=\"{0}\" data-valmsg-replace=\"true\"></span>",FormName));
      }
      return MvcHtmlString.Create(string.Empty);
    }

    #endregion // Methods

    #region Private


    /// <summary>
    /// Gets the required validation attributes.
    /// </summary>
    /// <param name="requiredText">The required text.</param>
    /// <returns>IDictionary{System.StringSystem.Object}. </returns>
    private IDictionary<string, object> getRequiredValidationAttributes(string requiredText)
    {
      // Returns an empty dictionary when the item is neither required nor sized, so no extra
      // attributes are rendered.
      var result = new Dictionary<string, object>();
      if(IsRequired)
      {
        result.Add("data-val", "true");
        // requiredText is a format string; {0} is replaced by Label, e.g. "{0} is required" with
        // Label "Email" gives "Email is required".
        result.Add("data-val-required", string.Format(requiredText,Label));
      }
      // Zero width means no style; any other value, negative included, is written as pixels, e.g.
      // 200 gives "width: 200px;".
      if (Width != 0)
      {
        result.Add("style", "width: "+Width.ToString()+"px;");
      }
      return result;
    }


    #endregion // Private
  }
}
