/*
 * Serves an example MVC site whose single controller writes every page as an HTML string through
 * Layout. Index reads App_Data/Settings.xml on each request and builds the menu, sections, slide
 * show, dynamic forms, post and category lists, and the register and log-in forms. Page serves a
 * one-segment path: first a matching plug-in, then a post with that slug, otherwise 404. Plug-in
 * types are found once by reflection, and Register and Login go to the configured Membership
 * provider.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using System.Xml.Linq;
using BRIDEDEX.CMS.Base;
using BRIDEDEX.CMS.Core.Posts;
using BRIDEDEX.CMS.Core.Settings;

namespace Example
{
    /// <summary>
    /// The example site: the home page, posts by slug, plug-in pages, registration and log-in.
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Routes are tried in order: the empty path is the home page, account/{action} reaches
        /// Register and Login, and any other single segment goes to Page as its slug.
        /// </summary>
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("Home", "", new { controller = "Site", action = "Index" });
            RouteTable.Routes.MapRoute("Account", "account/{action}", new { controller = "Site" });
            RouteTable.Routes.MapRoute("Page", "{slug}", new { controller = "Site", action = "Page" });
        }
    }

    /// <summary>
    /// Every page of the site, written without a view engine.
    /// </summary>
    public class SiteController : Controller
    {
        /// <summary>
        /// Null gives an empty string, since Convert.ToString returns one for null.
        /// </summary>
        static string Encode(object text)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(text));
        }

        /// <summary>
        /// The title is encoded for both the title element and the h1, while body and head are
        /// inserted as they are, so callers must pass finished HTML.
        /// </summary>
        ContentResult Layout(string title, string body, string head)
        {
            return Content("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\" /><title>" + Encode(title) + "</title>" + head
                + "</head>\n<body><h1>" + Encode(title) + "</h1>\n" + body + "\n</body></html>", "text/html");
        }

        /// <summary>
        /// Recurses into sub-items: an item with children shows its text as a label above a nested
        /// list, and only leaf items become links.
        /// </summary>
        string Menu(MenuItems items)
        {
            return "<ul>" + string.Concat(items.Select(x => "<li>" + (x.SubItems.Count > 0 ? Encode(x.DisplayText) + Menu(x.SubItems)
                : "<a href=\"" + Encode(x.GetUrl(Url)) + "\" target=\"" + x.GetTarget() + "\">" + Encode(x.DisplayText) + "</a>") + "</li>")) + "</ul>";
        }

        public ActionResult Index()
        {
            XElement settings = XElement.Load(Server.MapPath("~/App_Data/Settings.xml"));
            var slides = new SlideShowItems(settings.Element("SlideShow"));
            // The HtmlHelper exists only so the dynamic form items can render their inputs; the
            // code here never renders the view held in its context.
            var html = new HtmlHelper(new ViewContext(ControllerContext, new WebFormView(ControllerContext, "~/Index.aspx"), ViewData, TempData, new StringWriter()), new ViewPage());
            var page = new StringBuilder();
            page.AppendLine("<nav>" + Menu(new MenuItems(settings.Element("Menu"))) + "</nav>");
            page.AppendLine("<section id=\"keyelements\">" + new KeyElements(settings.Element("KeyElements")).GetHtml(Url) + "</section>");
            page.AppendLine("<section id=\"tiles\">" + new TileItems(settings.Element("Tiles")).GetHtml(Url) + "</section>");
            page.AppendLine("<section id=\"slideshow-div\">" + slides.GetSlideContainer(Url) + "</section>");
            page.AppendLine("<script type=\"text/javascript\">" + slides.GetSlidesScript(Url) + "</script>");
            page.AppendLine("<section id=\"iwantto\">" + new IWantToItems(settings.Element("IWantTo")).GetHtml(Url) + "</section>");
            foreach (DynamicForm form in new DynamicForms(settings.Element("DynamicForms")))
            {
                page.AppendLine("<form class=\"dynamic-form\"><fieldset><legend>" + Encode(form.Label) + "</legend><p>" + Encode(form.Description) + "</p>");
                foreach (DynamicFormItem item in form)
                {
                    page.AppendLine("<p><label>" + Encode(item.Label) + "</label> " + item.GetInput(html, "{0} is required") + item.GetValidationSpan() + "</p>");
                }
                page.AppendLine("</fieldset></form>");
            }
            // Posts in the current UI language link to their slug at the site root, which the Page
            // route serves.
            page.AppendLine("<h2>Posts</h2><ul id=\"posts\">" + string.Concat(CmsPostController.GetPostByCurrentLanguage().Select(x => "<li><a href=\""
                + Url.Content("~/" + x.Header.SlugName) + "\">" + Encode(x.Header.Title) + "</a></li>")) + "</ul>");
            // Category entries are anonymous objects; wrapping each one in a RouteValueDictionary
            // lets its cat and count properties be read by key, so an entry with cat News and
            // count 2 prints News (2).
            page.AppendLine("<h2>Categories</h2><ul id=\"categories\">" + string.Concat(CmsPostController.GetLangLargestCategories()
                .Select(x => new RouteValueDictionary(x)).Select(x => "<li>" + Encode(x["cat"]) + " (" + x["count"] + ")</li>")) + "</ul>");
            page.AppendLine("<form method=\"post\" action=\"" + Url.Content("~/account/register") + "\"><h2>Register</h2>"
                + "<input name=\"userName\" placeholder=\"user name\" /> <input name=\"password\" type=\"password\" placeholder=\"password\" /> "
                + "<input name=\"email\" placeholder=\"e-mail\" /> <input type=\"submit\" value=\"Register\" /></form>");
            page.AppendLine("<form method=\"post\" action=\"" + Url.Content("~/account/login") + "\"><h2>Log in</h2>"
                + "<input name=\"userName\" placeholder=\"user name\" /> <input name=\"password\" type=\"password\" placeholder=\"password\" /> "
                + "<input type=\"submit\" value=\"Log in\" /></form>");
            return Layout("BRIDEDEX CMS", page.ToString(), "");
        }

        /// <summary>
        /// A plug-in slug wins over a post slug; Select is lazy, so plug-ins are created only up to
        /// the first one whose slug name matches, ignoring case.
        /// </summary>
        public ActionResult Page(string slug)
        {
            // A new plug-in for each request, since it holds the request's context.
            IPlugin plugin = PluginTypes.Value.Select(t => (IPlugin)Activator.CreateInstance(t))
                .FirstOrDefault(x => string.Equals(x.GetPageSlugName(), slug, StringComparison.OrdinalIgnoreCase));
            if (plugin != null)
            {
                plugin.HttpContext = HttpContext;
                // A posted form goes to Execute, and its page is shown without the plug-in's
                // header content.
                if (Request.HttpMethod == "POST")
                {
                    PluginActionResult sent = plugin.Execute(new FormCollection(Request.Form));
                    return Layout(sent.Title, sent.Content, "");
                }
                // For a read, the query string is passed as text, and the plug-in's header content
                // goes into the page head.
                PluginActionResult result = plugin.GetContent(Request.QueryString.ToString());
                return Layout(result.Title, result.Content, plugin.GetHeaderContent());
            }
            // When no plug-in matches, the slug is looked up as a post, and an unknown slug gives
            // 404.
            CmsPost post = CmsPostController.GetPostBySlugName(slug);
            if (post == null)
            {
                return HttpNotFound();
            }
            // The date uses the current culture's short format; title and author are encoded, and
            // the body HTML comes from the post with its links resolved through Url.
            return Layout(post.Header.Title, "<p class=\"post-info\">" + post.Header.PublishDate.ToShortDateString() + ", " + Encode(post.Header.Author)
                + "; tags: " + Encode(string.Join(", ", post.Header.Tags.Select(x => x.Tag))) + "</p>\n<article>" + post.Content.GetHtmlText(Url) + "</article>", "");
        }

        /// <summary>
        /// Plug-ins are the IPlugin classes of the site's assemblies, each at its page slug name;
        /// they are looked for once.
        /// </summary>
        static readonly Lazy<Type[]> PluginTypes = new Lazy<Type[]>(() => BuildManager.GetReferencedAssemblies().Cast<Assembly>()
            .SelectMany(Types).Where(t => typeof(IPlugin).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract).ToArray());

        /// <summary>
        /// Collects an assembly's types; when some fail to load, the ones that did load are kept,
        /// so plug-in discovery still covers that assembly.
        /// </summary>
        static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        [HttpPost]
        public ActionResult Register(string userName, string password, string email)
        {
            MembershipCreateStatus status;
            // The user is created as approved, with no question or answer; the page shows the
            // status name, such as Success or DuplicateUserName.
            Membership.CreateUser(userName, password, email, null, null, true, out status);
            return Layout("Register", "<p id=\"status\">" + status + "</p>", "");
        }

        [HttpPost]
        public ActionResult Login(string userName, string password)
        {
            // The page shows True or False, the result of the provider's check.
            return Layout("Log in", "<p id=\"status\">" + Membership.ValidateUser(userName, password) + "</p>", "");
        }
    }
}
