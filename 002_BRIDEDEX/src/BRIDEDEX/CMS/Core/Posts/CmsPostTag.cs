namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// Post tag.
  /// </summary>
  public class CmsPostTag
  {
    #region Properties
    /// <summary>
    /// Gets or sets the tag.
    /// </summary>
    /// <value>
    /// The tag.
    /// </value>
    public string Tag { get; set; }
    #endregion // Properties
  }
}
