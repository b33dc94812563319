/*
 * Tests that settings classes read from XML fragments (menus, key elements, tiles, slide shows,
 * I-want-to items and dynamic forms) and turn them into URLs, HTML, script or form inputs. Each
 * test parses an inline fragment, builds the object, and checks its output against the UrlHelper
 * of a request of the site served at /app, so every rooted link is expected to start with /app.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using BRIDEDEX.CMS.Core.Settings;
using Xunit;

namespace BRIDEDEX.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Site.Request makes a fresh request the current HttpContext, and xUnit builds a new
        /// instance for each test, so each test runs under its own request; the forms test also
        /// relies on that context.
        /// </summary>
        readonly UrlHelper url = Site.Request();

        [Fact]
        public void MenuLoadsItemsAndNestedMenusWithTheirUrlsAndTargets()
        {
            // The nested Menu element becomes the third item, with its own items as SubItems,
            // which is why menu[2] has a display text and sub-items.
            var menu = new MenuItems(XElement.Parse("<Menu Language=\"pl-PL\"><Item DisplayText=\"Start\">home</Item>"
                + "<Item DisplayText=\"Blog\">http://blog.example.org</Item><Menu DisplayText=\"Więcej\"><Item DisplayText=\"O nas\">about</Item></Menu></Menu>"));

            Assert.Equal("pl-PL", menu.Language);
            Assert.Equal("Start,Blog,Więcej", string.Join(",", menu.Select(x => x.DisplayText)));
            // A relative value is rooted under /app and opens in _self, while an absolute http
            // link is kept as written and opens in _blank.
            Assert.Equal("/app/home", menu[0].GetUrl(url));
            Assert.Equal("_self", menu[0].GetTarget());
            Assert.Equal("http://blog.example.org", menu[1].GetUrl(url));
            Assert.Equal("_blank", menu[1].GetTarget());
            Assert.Equal("/app/about", menu[2].SubItems.Single().GetUrl(url));
        }

        [Fact]
        public void KeyElementsHtmlLinksEachItemWithItsImage()
        {
            // Both "news" and "/contact" are expected under /app, so a leading slash still
            // resolves within the application rather than the host root.
            string html = new KeyElements(XElement.Parse("<KeyElements><KeyElement Name=\"News\" Url=\"news\" Image=\"news.png\" />"
                + "<KeyElement Name=\"Contact\" Url=\"/contact\" Image=\"contact.png\" /></KeyElements>")).GetHtml(url);

            Assert.Equal(2, Regex.Matches(html, "class=\"TopBarMenuPanelContentContainerRow\"").Count);
            Assert.Contains("<a href=\"/app/news\">", html);
            Assert.Contains("background-image: url(/app/Content/keyelements/news.png);", html);
            Assert.Contains("<div class=\"KeyElementText\">News", html);
            Assert.Contains("<a href=\"/app/contact\">", html);
        }

        [Fact]
        public void TilesHtmlHasColoursAndGradientsFromLongAndShortHexColours()
        {
            // Long and short hex colours both feed the gradient: #336699 gives 0x33, 0x66, 0x99,
            // that is 51, 102, 153, and #f60 doubles each digit to ff6600, that is 255, 102, 0.
            string html = new TileItems(XElement.Parse("<Tiles><Tile Background=\"#336699\" Color=\"#fff\" Url=\"news\"><Title>Latest <b>news</b></Title></Tile>"
                + "<Tile Background=\"#f60\" Color=\"#000\" Url=\"http://example.org\"><Title>More</Title></Tile></Tiles>")).GetHtml(url);

            Assert.Contains("style=\"color: #fff; background-color: #336699;\" href=\"/app/news\">", html);
            Assert.Contains("Latest <b>news</b>", html);
            // The overlay fades from transparent at 30% to 0.65 opacity; the filter form carries
            // the same colour with alpha bytes 00 and ff in front.
            Assert.Contains("rgba(51, 102, 153, 0) 30%, rgba(51, 102, 153, 0.65) 100%", html);
            Assert.Contains("startColorstr='#00336699', endColorstr='#ff336699'", html);
            Assert.Contains("background-color: #f60;\" href=\"http://example.org\">", html);
            Assert.Contains("rgba(255, 102, 0, 0.65)", html);
        }

        [Fact]
        public void SlideShowShowsTheFirstSlideAndScriptsEverySlide()
        {
            // The second slide is marked IsFirst, so it, and not the first in document order,
            // fills the container; the first title has an apostrophe to test escaping.
            var slides = new SlideShowItems(XElement.Parse("<SlideShow><Slide Title=\"Anna's office\" ImageFileName=\"1.jpg\" Url=\"one\" />"
                + "<Slide Title=\"Two\" ImageFileName=\"2.jpg\" IsFirst=\"true\" /><Slide Title=\"Three\" ImageFileName=\"3.jpg\" Url=\"http://example.org\" /></SlideShow>"));

            // Parsing and reserialising the container compares its markup without depending on
            // whitespace or formatting, and fails if it is not well-formed.
            Assert.Equal("<div class=\"slide-container\"><img src=\"/app/Content/slideshow/2.jpg\" alt=\"Two\" title=\"Two\" /><span class=\"slide-caption\">Two</span></div>",
                XElement.Parse(slides.GetSlideContainer(url)).ToString(SaveOptions.DisableFormatting));
            string script = slides.GetSlidesScript(url);
            Assert.Equal(3, Regex.Matches(script, "url: '/app/Content/slideshow/").Count);
            // Only slides with a Url get a link_to, so the middle slide adds none, and "one" is
            // rooted while the absolute link is kept.
            Assert.Equal(new[] { "link_to: '/app/one'", "link_to: 'http://example.org'" }, Regex.Matches(script, "link_to: '[^']*'").Cast<Match>().Select(x => x.Value));
            // Three slide entries give two separators, so none follows the last.
            Assert.Equal(2, Regex.Matches(script, "}, ").Count);
            Assert.Contains("slides: slides", script);
            Assert.Contains("caption: 'Anna\\u0027s office',", script);

            // With no slide marked IsFirst the first one is shown, and with no title alt and title
            // are empty and no caption span is written.
            var untitled = new SlideShowItems(XElement.Parse("<SlideShow><Slide ImageFileName=\"1.jpg\" /><Slide ImageFileName=\"2.jpg\" /></SlideShow>"));
            Assert.Equal("<div class=\"slide-container\"><img src=\"/app/Content/slideshow/1.jpg\" alt=\"\" title=\"\" /></div>",
                XElement.Parse(untitled.GetSlideContainer(url)).ToString(SaveOptions.DisableFormatting));
            Assert.Equal("", new SlideShowItems(new XElement("SlideShow")).GetSlideContainer(url));
        }

        [Fact]
        public void IWantToHtmlHasASectionForEachItemWithItsLinksRooted()
        {
            // Item content is markup whose relative hrefs are rooted; the Polish text has
            // single-letter words to test spacing.
            string html = new IWantToItems(XElement.Parse("<IWantTo><Item Title=\"Learn\"><a href=\"courses\">Courses</a> or <a href=\"http://example.org\">more</a></Item>"
                + "<Item Title=\"Visit\"><p>Kot a i w domu</p></Item></IWantTo>")).GetHtml(url);

            // The expected output is indented by two spaces; carriage returns are removed so the
            // check holds for either line ending.
            Assert.Contains("<div>\n  <h3>\n    <a href=\"#\">Learn</a>\n  </h3>", html.Replace("\r", ""));
            Assert.Contains("<a href=\"/app/courses\">Courses</a>", html);
            Assert.Contains("<a href=\"http://example.org\">more</a>", html);
            Assert.Contains("<a href=\"#\">Visit</a>", html);
            // A space after a one-letter word becomes a non-breaking space, so "Kot a i w domu"
            // keeps its ordinary space only after "Kot".
            Assert.Contains("<p>Kot a\u00a0i\u00a0w\u00a0domu</p>", html);
        }

        [Fact]
        public void DynamicFormsGiveInputsValidationSpansAndEmailSettings()
        {
            // Email has no Label, so its required message uses its Name; Message is not required
            // and Photo has a type that yields no input.
            var forms = new DynamicForms(XElement.Parse("<DynamicForms Language=\"pl-PL\" UseSSL=\"true\">"
                + "<DynamicFormsEmailSettings Host=\"smtp.example.org\" Port=\"587\" SmtpLogin=\"forms@example.org\" SmtpPassword=\"/6wFVZkhIan3Uz1Hz3gAniea1bQlfsIkyPqqEYQq4/7=\">"
                + "<MailStart><p>Dzień dobry,</p></MailStart><MailEnd><p>Pozdrawiamy</p></MailEnd></DynamicFormsEmailSettings>"
                + "<DynamicForm Name=\"Contact\" Label=\"Kontakt\" Description=\"Napisz\"><DynamicFormItem Name=\"Name\" Label=\"Imię\" IsRequired=\"true\" Width=\"200\" />"
                + "<DynamicFormItem Name=\"Email\" DataType=\"EmailAddress\" IsRequired=\"true\" /><DynamicFormItem Name=\"Message\" DataType=\"MultilineText\" />"
                + "<DynamicFormItem Name=\"Photo\" DataType=\"ImageUrl\" /></DynamicForm></DynamicForms>"));
            // HtmlHelper needs a ViewContext, built here over the current request with an empty
            // controller and a throwaway writer.
            var controllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), new FormsController());
            var viewContext = new ViewContext(controllerContext, new WebFormView(controllerContext, "~/x.aspx"), new ViewDataDictionary(),
                new TempDataDictionary(), new StringWriter());
            var html = new HtmlHelper(viewContext, new ViewPage());

            Assert.Equal("pl-PL", forms.Language);
            Assert.True(forms.UseSSL);
            DynamicForm form = forms.Single();
            Assert.Equal("Contact|Kontakt|Napisz", form.Name + "|" + form.Label + "|" + form.Description);
            // The input name is the form name and item name joined by an underscore, and Width
            // becomes a pixel style.
            string name = form[0].GetInput(html, "Pole {0} jest wymagane").ToString();
            Assert.Contains("name=\"Contact_Name\"", name);
            Assert.Contains("type=\"text\"", name);
            Assert.Contains("data-val-required=\"Pole Imię jest wymagane\"", name);
            Assert.Contains("style=\"width: 200px;\"", name);
            string email = form[1].GetInput(html, "Pole {0} jest wymagane").ToString();
            Assert.Contains("name=\"Contact_Email\"", email);
            Assert.Contains("data-val-required=\"Pole Email jest wymagane\"", email);
            string message = form[2].GetInput(html, "Pole {0} jest wymagane").ToString();
            Assert.StartsWith("<textarea", message);
            Assert.DoesNotContain("data-val", message);
            // An ImageUrl item renders as an empty string rather than an input.
            Assert.Equal("", form[3].GetInput(html, "Pole {0} jest wymagane").ToString());
            Assert.Equal("<span class=\"field-validation-valid\" data-valmsg-for=\"Contact_Name\" data-valmsg-replace=\"true\"></span>", form[0].GetValidationSpan().ToString());
            // A field that is not required gets no validation span.
            Assert.Equal("", form[2].GetValidationSpan().ToString());

            DynamicFormsEmailSettings mail = forms.EmailSettings;
            Assert.Equal("smtp.example.org:587", mail.Host + ":" + mail.Port);
            Assert.Equal("forms@example.org", mail.SmtpLogin);
            // The password read back differs from the attribute as stored, so the property
            // transforms it on reading.
            Assert.Equal("Tajne hasło", mail.SmtpPassword);
            // No Email attribute is given, and the address is expected to equal the SMTP login.
            Assert.Equal("forms@example.org", mail.Email);
            Assert.Equal("<p>Dzień dobry,</p>", mail.MailStart);
            Assert.Equal("<p>Pozdrawiamy</p>", mail.MailEnd);
        }

        /// <summary>
        /// Controller is abstract, so this empty subclass exists only to complete the
        /// ControllerContext.
        /// </summary>
        class FormsController : Controller
        {
        }
    }
}
