using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Mvc;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Posts
{
    /// <summary>
    /// In-memory post store, filled lazily from App_Data/posts on first access of Posts. Queries
    /// compare names ignoring case.
    /// </summary>
    public static class CmsPostController
    {
        private static List<CmsPost> posts;
        /// <summary>
        /// The first access loads from disk and needs a current HttpContext to resolve the folder.
        /// </summary>
        public static IEnumerable<CmsPost> Posts { get { if (posts.IsNull()) { LoadPosts(); } return posts; } }

        static CmsPostController() { }//cctor

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void LoadPosts()
        {
            // The list is replaced once loaded whole, so a reload drops posts added or changed only
            // in memory, and readers never see it half loaded.
            var loadedPosts = new List<CmsPost>();
            string contentDir = System.Web.HttpContext.Current.Server.MapPath("~/App_Data/posts/");


            if (contentDir.DirectoryExists())
            {
                // Every file in the folder is loaded as a post, whatever its extension.
                string[] files = System.IO.Directory.GetFiles(contentDir);

                foreach (string item in files)
                {
                    loadedPosts.Add(CmsPost.Load(item));
                }
            }
            posts = loadedPosts;
        }//func


        [MethodImpl(MethodImplOptions.Synchronized)]
        public static CmsPost AddPost(string title, string description, DateTime date, string author, string category, string tags,
            string slug, string content, bool favorite)
        {
            CmsPost post = new CmsPost();

            setPostData(title, description, date, author, category, tags, slug, content, favorite, post);

            // Reading Posts makes sure the lazy load runs before the add. Otherwise the next
            // access would reload and drop the post. A copy with the post takes the list's place, so
            // readers go on with the list they have.
            if (Posts.IsNotNull())
            {
                posts = new List<CmsPost>(posts) { post };
            }

            return post;
        }//func


        public static CmsPost UpdatePost(string id, string title, string description, DateTime date, string author, string category, string tags,
            string slug, string content, bool favorite)
        {
            CmsPost post = GetPostById(id);

            if (post.IsNotNull())
            {
                setPostData(title, description, date, author, category, tags, slug, content, favorite, post);
            }

            return post;
        }//func

        public static CmsPost GetPostById(string id)
        {
            // A null id throws; an unknown id returns null.
            return Posts.Where(x => x.Id.ToLower() == id.ToLower()).FirstOrDefault();
        }//func

        public static CmsPost GetPostBySlugName(string slugName)
        {
            //select by slug name
            IEnumerable<CmsPost> queryPosts = Posts.Where(x => x.Header.SlugName.ToLower() == slugName.ToLower());

            //if multiple posts list, select by slug name and language of current page
            if (queryPosts.Count() > 1)
            {
                CmsPost post = queryPosts.Where(x => x.Language.ToLower().Trim() == WebViewPageExtensions.CurrentSessionCulture.ToLower().Trim()).FirstOrDefault();
                if (post.IsNotNull())
                {
                    return post;
                }
            }

            //return post - the first from collection
            return queryPosts.FirstOrDefault();
        }//func

        public static IEnumerable<CmsPost> GetPostByCurrentLanguage()
        {
            return Posts.Where(x => x.Language.ToLower().Trim() == WebViewPageExtensions.CurrentSessionCulture.ToLower().Trim());
        }//func


        public static IEnumerable<CmsPost> GetPostsByAuthor(string author)
        {
            return Posts.Where(x => x.Header.Author.ToLower() == author.ToLower());
        }//func


        public static IEnumerable<CmsPost> GetPostsByCategory(string category)
        {
            return Posts.Where(x => x.Header.Category.ToLower() == category.ToLower());
        }//func


        public static IEnumerable<CmsPost> GetPostsLangByCategory(string category)
        {
            return Posts.Where(x => x.Header.Category.ToLower() == category.ToLower() 
                &&
                x.Language.ToLower().Trim() == WebViewPageExtensions.CurrentSessionCulture.ToLower().Trim());
        }//func


        public static IEnumerable<CmsPost> GetPostsFavorites()
        {
            return Posts.Where(x => x.Header.Favorite);
        }//func


        public static IEnumerable<CmsPost> GetPostsLangFavorites()
        {
            return Posts.Where(x => x.Header.Favorite && x.Language.ToLower().Trim() == WebViewPageExtensions.CurrentSessionCulture.ToLower().Trim());
        }//func


        public static IEnumerable<string> GetCategories()
        {
            return Posts.Select(x => x.Header.Category).Distinct();
        }//func


        public static IEnumerable<string> GetLangCategories()
        {
            return Posts
                .Where(x => x.Language.ToLower().Trim() == WebViewPageExtensions.CurrentSessionCulture.ToLower().Trim())
                .Select(x => x.Header.Category).Distinct();
        }//func


        /// <summary>
        /// Each category's posts are filtered twice, once for the count and once for the lazy
        /// sequence.
        /// </summary>
        public static IEnumerable<object> GetLargestCategories()
        {
            return GetCategories()
                .Select(x => new { cat = x, count = GetPostsByCategory(x).Count(), posts = GetPostsByCategory(x) });
        }//func


        public static IEnumerable<object> GetLangLargestCategories()
        {
            return GetLangCategories()
                .Select(x => new { cat = x, count = GetPostsLangByCategory(x).Count(), posts = GetPostsLangByCategory(x) });
        }//func
      
        static void setPostData(string title, string description, DateTime date, string author, string category, string tags,
            string slug, string content, bool favorite, CmsPost post)
        {
            //category
            post.Header.Category = category;
            //author
            post.Header.Author = author;
            //description
            post.Header.Description = XElement.Parse("<Description>" + description.ReplaceHtmlCharacterExtended() + "</Description>");
            //date
            post.Header.PublishDate = date;
            //slug
            post.Header.SlugName = slug;
            //split tags and replace
            post.Header.Tags.Clear();
            if (tags.IsNotNullOrEmpty())
            {
                // Tags split on comma, semicolon or space, and blank pieces are skipped.
                string[] arTags = tags.Split(new char[] { ',', ';', ' ' });
                foreach (string tag in arTags)
                {
                    if (tag.Trim().IsNotNullOrEmpty())
                    {
                        post.Header.Tags.Add(new CmsPostTag() { Tag = tag });
                    }
                }
            }
            //title
            post.Header.Title = title;
            //favorite
            post.Header.Favorite = favorite;
            //xml content
            post.Content = new CmsPostBody(post);
            if (content.IsNotNullOrEmpty())
            {
                // The body is parsed the same way, and its child nodes replace the old body.
                XElement xml = XElement.Parse("<body xmlns=\"http://www.w3.org/1999/xhtml\">" + content.ReplaceHtmlCharacterExtended() + "</body>");
                post.Content.Add(xml.Nodes());
            }
        }//func
    }//eoc
}//eons
