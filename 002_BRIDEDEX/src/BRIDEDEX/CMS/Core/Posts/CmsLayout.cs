namespace BRIDEDEX.CMS.Core.Posts
{
  /// <summary>
  /// Layout of a CMS post.
  /// </summary>
  public enum CmsLayout
  {
    /// <summary>
    /// The default layout.
    /// </summary>
    Default
  }
}
