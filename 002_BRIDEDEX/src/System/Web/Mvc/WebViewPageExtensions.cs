using System.Threading;

namespace System.Web.Mvc
{
    /// <summary>
    /// Culture of the current request, for views and the post store.
    /// </summary>
    public static class WebViewPageExtensions
    {
        /// <summary>
        /// The name of the current request's UI culture, e.g. "pl-PL".
        /// </summary>
        public static string CurrentSessionCulture
        {
            get { return Thread.CurrentThread.CurrentUICulture.Name; }
        }
    }//eoc
}//eons
