/*
 * Checks that the order plug-in is found the same way the host finds plug-ins, then drives it as
 * the host would: slug name, form page, head script, and the page returned for a posted form.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using BRIDEDEX.CMS.Base;
using CYVERA.MvcForms;
using Xunit;

namespace BRIDEDEX.Tests
{
    public class EtjOrderTests
    {
        [Fact]
        public void PluginFoundInItsAssemblyShowsTheOrderFormAndSendingItGivesTheResultPage()
        {
            // The host finds plug-ins as the IPlugin classes of the site's assemblies.
            IPlugin plugin = typeof(EtjOrder).Assembly.GetTypes()
                .Where(t => typeof(IPlugin).IsAssignableFrom(t))
                .Select(t => (IPlugin)Activator.CreateInstance(t)).Single();

            Assert.Equal("EtjOrder.aspx", plugin.GetPageSlugName());
            PluginActionResult page = plugin.GetContent(null);
            Assert.Equal("Zamówienie na Edytor Tekstów Jednolitych XML", page.Title);
            // The form has no action, so the browser posts it back to the plug-in's own slug,
            // where the host's Page action calls Execute.
            Assert.StartsWith("<form id=\"EtjOrderForm\" method=\"post\">", page.Content);
            Assert.Contains("name=\"Email\"", page.Content);
            Assert.Contains("Liczba licencji", page.Content);
            string header = plugin.GetHeaderContent();
            Assert.StartsWith("<script", header);
            Assert.Contains("preventDefault", header);

            // A form that holds only the name field still yields the success page.
            PluginActionResult result = plugin.Execute(new FormCollection { { "Name", "Jan Kowalski" } });
            Assert.Equal("Udało się", result.Title);
            Assert.Equal("To jest super", result.Content);
        }
    }
}
