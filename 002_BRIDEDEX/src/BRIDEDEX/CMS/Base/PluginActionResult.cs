namespace BRIDEDEX.CMS.Base
{
  /// <summary>
  /// A page a plug-in gives: its title and content.
  /// </summary>
  public class PluginActionResult
  {
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title { get; set; }
    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    public string Content { get; set; }
  }
}
