using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using BRIDEDEX.CMS.Core.Posts;
using Xunit;

// The site's files, its posts and users, are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRIDEDEX.Tests
{
    /// <summary>
    /// A site folder served at /app: ASP.NET's application data is set in this domain before
    /// HttpRuntime starts, so MapPath and UrlHelper work as in a request of the site.
    /// </summary>
    static class Site
    {
        public static readonly string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site") + "/";

        static Site()
        {
            if (Directory.Exists(Dir))
            {
                Directory.Delete(Dir, true);
            }
            Directory.CreateDirectory(Dir + "App_Data/posts");
            // The site's Web.config registers the XmlMembershipProvider.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web.config"), Dir + "Web.config");
            AppDomain.CurrentDomain.SetData(".appPath", Dir);
            AppDomain.CurrentDomain.SetData(".appVPath", "/app");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/app");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", "/usr/lib/mono/4.5");
            // Hosted as a site, Mono reads its Web.config rather than the entry assembly's config.
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        }

        /// <summary>
        /// Makes a request of the site the current one and gives its UrlHelper.
        /// </summary>
        public static UrlHelper Request()
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("x.aspx", "", new StringWriter()));
            return new UrlHelper(new RequestContext(new HttpContextWrapper(HttpContext.Current), new RouteData()));
        }

        /// <summary>
        /// Replaces the site's posts with these and loads the store from them.
        /// </summary>
        public static void Posts(params XElement[] posts)
        {
            Request();
            foreach (string file in Directory.GetFiles(Dir + "App_Data/posts"))
            {
                File.Delete(file);
            }
            foreach (XElement post in posts)
            {
                post.Save(Dir + "App_Data/posts/" + post.Attribute("Id").Value + ".xml");
            }
            CmsPostController.LoadPosts();
        }
    }
}
