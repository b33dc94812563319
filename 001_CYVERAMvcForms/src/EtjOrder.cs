/*
 * Implements IPlugin for a single page: GetPageSlugName gives its fixed slug, GetContent returns a
 * fixed title with a form body from the project's resources, and GetHeaderContent returns header
 * markup from the same resources.
 */
namespace CYVERA.MvcForms
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using BRIDEDEX.CMS.Base;

    public class EtjOrder : IPlugin
    {
        public HttpContextBase HttpContext { get; set; }

        public PluginActionResult GetContent(string query)
        {
            if (String.IsNullOrEmpty(query))
            {
                query = "brak";
            }
            PluginActionResult result = new PluginActionResult();
            result.Title = "Zamówienie na Edytor Tekstów Jednolitych XML";
            // The form markup is a compiled resource string, so changing the form means editing
            // the resource, not this method.
            result.Content = CYVERA.MvcForms.Properties.Resources.EtjOrderForm;
            return result;
        }

        public String GetPageSlugName()
        {
            return "EtjOrder.aspx";
        }

        public PluginActionResult Execute(FormCollection form)
        {
            PluginActionResult result = new PluginActionResult();
            result.Title = "Udało się";
            result.Content = "To jest super";
            return result;
        }

        public string GetHeaderContent()
        {
            // Comes from the same resource set as the form body in GetContent, so the header and
            // the form are edited side by side.
            return CYVERA.MvcForms.Properties.Resources.EtjOrderHeader;
        }

    }
}
