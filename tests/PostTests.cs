/*
 * Drives the post store through the static CmsPostController calls, using posts built as XML and
 * loaded by Site.Posts, and switches the thread's UI culture to pick the current language. The
 * tests cover lookups by id, slug, author, category, favourite and language; adding and updating a
 * post; writing a post to XML and loading it back; and rendering a body to HTML with links rooted
 * at the application's path.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BRIDEDEX.CMS.Core.Posts;
using Xunit;

namespace BRIDEDEX.Tests
{
    public class PostTests
    {
        /// <summary>
        /// Builds a stored post: the header title is Post followed by the id, tags are written only
        /// when given, the body is an XHTML element, and a null language leaves out the Language
        /// attribute.
        /// </summary>
        static XElement Post(string id, string language, string slug, string author, string category, bool favorite, params string[] tags)
        {
            var header = new XElement("Header", new XElement("Title", "Post " + id), new XElement("Date", "2013-03-05"),
                new XElement("Author", author), new XElement("Category", category), new XElement("Slug", slug),
                new XElement("Favorite", favorite));
            if (tags.Length > 0)
            {
                header.Add(new XElement("Tags", tags.Select(t => new XElement("Tag", t))));
            }
            var post = new XElement("Post", new XAttribute("Id", id), header,
                new XElement("Content", XElement.Parse("<body xmlns=\"http://www.w3.org/1999/xhtml\"><p>Body " + id + "</p></body>")));
            if (language != null)
            {
                post.Add(new XAttribute("Language", language));
            }
            return post;
        }

        /// <summary>
        /// Sets the UI culture, which is the value CurrentSessionCulture returns, so the same store
        /// gives different answers per language.
        /// </summary>
        static void Culture(string name)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
        }

        static string Ids(System.Collections.Generic.IEnumerable<CmsPost> posts)
        {
            return string.Join(",", posts.Select(x => x.Id).OrderBy(x => x));
        }

        /// <summary>
        /// Category entries are anonymous objects, so their cat and count properties are read by
        /// reflection; sorting keeps the expected text independent of store order.
        /// </summary>
        static string Categories(System.Collections.Generic.IEnumerable<object> categories)
        {
            return string.Join(",", categories.Select(x => x.GetType().GetProperty("cat").GetValue(x) + ":" + x.GetType().GetProperty("count").GetValue(x)).OrderBy(x => x));
        }

        [Fact]
        public void StoreFindsPostsByIdSlugAuthorCategoryFavouriteAndLanguage()
        {
            // Posts 1 and 2 share the slug hello in different languages, and post 3 has no
            // language.
            Site.Posts(
                Post("1", "en-US", "hello", "Anna", "News", true, "cms", "Mono"),
                Post("2", "pl-PL", "hello", "Jan", "Aktualności", false, "CMS", "mono"),
                Post("3", null, "about", "anna", "News", false, "xml"),
                Post("4", "pl-PL", "o-nas", "Jan", "Aktualności", false));

            Assert.Equal("Post 1", CmsPostController.GetPostById("1").Header.Title);
            Assert.Null(CmsPostController.GetPostById("unknown"));
            // Author and category match without case, so the upper-case author finds posts 1 and
            // 3.
            Assert.Equal("1,3", Ids(CmsPostController.GetPostsByAuthor("ANNA")));
            Assert.Equal("1,3", Ids(CmsPostController.GetPostsByCategory("news")));
            Assert.Equal("1", Ids(CmsPostController.GetPostsFavorites()));
            Assert.Equal("Aktualności:2,News:2", Categories(CmsPostController.GetLargestCategories()));
            // Tags are distinct without regard to case: cms and CMS, and Mono and mono, each count
            // once, giving three.
            Assert.Equal("cms,mono,xml", string.Join(",", CmsPostTags.GetAllTags().Select(x => x.Tag.ToLower()).OrderBy(x => x)));
            Assert.Empty(CmsPostController.GetPostById("4").Header.Tags);

            Culture("en-US");
            Assert.Equal("1", CmsPostController.GetPostBySlugName("HELLO").Id);
            Assert.Equal("3", CmsPostController.GetPostBySlugName("about").Id);
            // The post without a language is listed under en-US, the fallback of
            // CmsSettings.DefaultLanguage, and not under pl-PL.
            Assert.Equal("1,3", Ids(CmsPostController.GetPostByCurrentLanguage()));
            Assert.Equal("1", Ids(CmsPostController.GetPostsLangFavorites()));

            Culture("pl-PL");
            // The same slug resolves to the post in the current language: 2 under pl-PL, where it
            // was 1 under en-US.
            Assert.Equal("2", CmsPostController.GetPostBySlugName("hello").Id);
            Assert.Equal("2,4", Ids(CmsPostController.GetPostByCurrentLanguage()));
            Assert.Equal("Aktualności", CmsPostController.GetLangCategories().Single());
            Assert.Equal("Aktualności:2", Categories(CmsPostController.GetLangLargestCategories()));
            Assert.Empty(CmsPostController.GetPostsLangFavorites());
        }

        [Fact]
        public void AddPostThenUpdatePostReplacesTitleTagsAndBody()
        {
            Site.Posts();
            var url = Site.Request();
            Culture("en-US");
            // Tags are split on commas and semicolons and trimmed, giving a, b and c; the
            // description's named entity is stored as the en dash character itself.
            CmsPost post = CmsPostController.AddPost("Nowy wpis", "Opis &ndash; <b>ważny</b>", new DateTime(2013, 3, 5), "Anna", "News",
                "a, b;c", "nowy-wpis", "<p>Pierwsza treść</p>", true);

            Assert.Same(post, CmsPostController.GetPostById(post.Id));
            Assert.Same(post, CmsPostController.GetPostByCurrentLanguage().Single());
            Assert.Equal("a,b,c", string.Join(",", post.Header.Tags.Select(x => x.Tag)));
            Assert.Equal("Opis \u2013 <b>ważny</b>", post.Header.Description.InnerXml());
            Assert.Contains("Pierwsza treść", post.Content.GetHtmlText(url));

            // The id matches without case, and the update changes the same instance in place, as
            // the checks on post that follow show.
            CmsPostController.UpdatePost(post.Id.ToLower(), "Zmieniony", "Opis", new DateTime(2014, 1, 2), "Jan", "Blog",
                "d", "zmieniony", "<p>Nowa treść</p>", false);

            Assert.Equal("Zmieniony", post.Header.Title);
            Assert.Equal("d", post.Header.Tags.Single().Tag);
            Assert.Equal("Blog", post.Header.Category);
            Assert.Equal("<p >Nowa treść</p>", post.Content.GetHtmlText(url));
            // An unknown id updates nothing and returns null.
            Assert.Null(CmsPostController.UpdatePost("unknown", "x", "", DateTime.Now, "", "", "", "", "", false));
        }

        [Fact]
        public void PostWrittenByGetXmlLoadsBackUnchanged()
        {
            Site.Posts();
            // With no slug given, the slug is made from the title: Polish letters made plain,
            // lower case, and a hyphen between words, giving zolta-lodz; the tags here are split
            // on a space.
            CmsPost post = CmsPostController.AddPost("Żółta łódź", "Opis", new DateTime(2013, 3, 5), "Anna", "News",
                "x y", null, "<p>Treść</p>", true);
            post.Language = "pl-PL";
            post.Header.IsHeadline = true;
            post.Header.Email = "anna@example.org";
            post.Header.DateTime = new DateTime(2013, 3, 5, 10, 20, 30, 400);
            post.Header.HeadlineFromDate = new DateTime(2013, 3, 1);
            post.Header.HeadlineToDate = new DateTime(2013, 4, 1, 12, 0, 0);
            XElement xml = post.GetXml();

            // Reloading the store from the written XML must give identical XML back, including the
            // milliseconds of DateTime, while PublishDate keeps only the day.
            Site.Posts(xml);

            CmsPost loaded = CmsPostController.GetPostById(post.Id);
            Assert.Equal(xml.ToString(), loaded.GetXml().ToString());
            Assert.Equal("pl-PL", loaded.Language);
            Assert.Equal("zolta-lodz", loaded.Header.SlugName);
            Assert.Equal(new DateTime(2013, 3, 5), loaded.Header.PublishDate);
            Assert.Equal(post.Header.DateTime, loaded.Header.DateTime);
            Assert.Equal(post.Header.HeadlineToDate, loaded.Header.HeadlineToDate);
            Assert.Equal("x,y", string.Join(",", loaded.Header.Tags.Select(x => x.Tag)));
            Assert.True(loaded.Header.Favorite);
        }

        [Fact]
        public void BodyHtmlRootsRelativeLinksDropsTheNamespaceAndBindsSingleLetterWords()
        {
            var post = Post("5", "en-US", "links", "Anna", "News", false);
            post.Element("Content").ReplaceNodes(XElement.Parse("<body xmlns=\"http://www.w3.org/1999/xhtml\"><p>Kot w domu <img src=\"img/a.png\" />"
                + "<a href=\"http://example.org/x\">x</a><a href=\"/about\">o</a><a href=\"#top\">t</a><a href=\"mailto:anna@example.org\">m</a></p></body>"));
            var empty = Post("6", "en-US", "empty", "Anna", "News", false);
            empty.Element("Content").RemoveNodes();
            Site.Posts(post, empty);
            var url = Site.Request();

            string html = CmsPostController.GetPostById("5").Content.GetHtmlText(url);

            // Relative links and images, /about included, get the /app root; absolute, fragment
            // and mailto links stay as they are; the XHTML namespace is gone, and w is bound to
            // domu.
            Assert.Equal("<p >Kot w&#160;domu <img src=\"/app/img/a.png\" /><a href=\"http://example.org/x\">x</a><a href=\"/app/about\">o</a>"
                + "<a href=\"#top\">t</a><a href=\"mailto:anna@example.org\">m</a></p>", html);

            // A post loaded with no body takes content.
            CmsPost emptyPost = CmsPostController.GetPostById("6");
            // The added element is in the XHTML namespace, yet it still renders without it.
            emptyPost.Content.Add(new XElement(XName.Get("p", "http://www.w3.org/1999/xhtml"), "Added"));
            Assert.Equal("<p >Added</p>", emptyPost.Content.GetHtmlText(url));
        }
    }
}
