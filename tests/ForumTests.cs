using System;
using System.Linq;
using Coding4Fun.Web.Forum;
using Xunit;
using ForumItem = Coding4Fun.Web.Forum.Forum;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class ForumTests
    {
        readonly Site m_Site;

        public ForumTests(Site site)
        {
            m_Site = site;
        }

        static ForumCategory NewCategory(string title)
        {
            ForumCategory category = new ForumCategoryCollection().Create();
            category.Title = title;
            category.Save();
            return Categories(new ForumCategoryCollection()).Single(c => c.Title == title);
        }

        static ForumItem NewForum(ForumCategory category, string title, string access = null, string publish = null, string moderator = null)
        {
            ForumItem forum = new ForumCollection(category.Id).Create();
            forum.Title = title;
            forum.CategoryId = category.Id;
            forum.AccessRoles = access;
            forum.PublishRoles = publish;
            forum.Moderator = moderator;
            forum.Save();
            return forum;
        }

        static ForumCategory[] Categories(ForumCategoryCollection categories)
        {
            return Enumerable.Range(0, categories.Count).Select(i => categories[i]).ToArray();
        }

        static string[] Titles(ForumCollection forums)
        {
            return Enumerable.Range(0, forums.Count).Select(i => forums[i].Title).OrderBy(t => t).ToArray();
        }

        static ForumPost NewPost(ForumItem forum, ForumPost thread, string title, int minute)
        {
            ForumPost post = new ForumPostCollection().Create();
            post.Title = title;
            post.Text = title + " text";
            post.ForumId = forum.Id;
            post.ParentId = thread == null ? 0 : thread.Id;
            post.ThreadId = thread == null ? 0 : thread.Id;
            post.Created = new DateTime(2026, 5, 1, 12, minute, 0);
            post.Save();
            return post;
        }

        [Fact]
        public void CategoriesAreCreatedSavedListedAndDeleted()
        {
            m_Site.As(Site.Admin, () =>
            {
                ForumCategory category = NewCategory("f1-category");
                Assert.True(category.Id > 0);
                Assert.Equal("admin", category.CreatedBy);
                category.Title = "f1-renamed";
                category.OrderNumber = 7;
                category.Save();
                var categories = new ForumCategoryCollection();
                ForumCategory read = Categories(categories).Single(c => c.Id == category.Id);
                Assert.Equal("f1-renamed", read.Title);
                Assert.Equal(7, read.OrderNumber);

                ForumItem forum = NewForum(category, "f1-forum");
                Assert.Equal("f1-forum", categories.GetForum(forum.Guid.ToString()).Title);
                Assert.Null(categories.GetForum(Guid.NewGuid().ToString()));

                int count = categories.Count;
                categories.Delete(read);
                Assert.Equal(count - 1, categories.Count);
                Assert.DoesNotContain(Categories(new ForumCategoryCollection()), c => c.Id == category.Id);
            });
        }

        [Fact]
        public void ForumsOfACategoryAreSavedAndListedByWhatTheUserMaySee()
        {
            m_Site.CreateMember("f2member", "f2-Password", "Members");
            m_Site.As(Site.Admin, () =>
            {
                ForumCategory category = NewCategory("f2-category");
                NewForum(category, "f2-null");
                NewForum(category, "f2-empty", "");
                NewForum(category, "f2-star", "*");
                NewForum(category, "f2-members", "Members");
                NewForum(category, "f2-publish", "Authors", "Members");
                NewForum(category, "f2-moderated", "Authors", "Authors", "f2member");
                ForumItem hidden = NewForum(category, "f2-authors", "Authors", "Authors", "someone");
                hidden.AllowImages = true;
                hidden.AllowEmoticons = true;
                hidden.Save();
                NewForum(NewCategory("f2-other"), "f2-elsewhere");

                Assert.Equal(8 - 1, Titles(new ForumCollection(category.Id)).Length);
                ForumItem read = new ForumCollection().Create(hidden.Guid);
                Assert.True(read.AllowImages);
                Assert.True(read.AllowEmoticons);
                Assert.False(read.AllowFormating);
            });
            m_Site.As("f2member", () =>
            {
                ForumCategory category = Categories(new ForumCategoryCollection()).Single(c => c.Title == "f2-category");
                Assert.Equal(new[] { "f2-empty", "f2-members", "f2-moderated", "f2-null", "f2-publish", "f2-star" }, Titles(category.Forums));
            });
            m_Site.As(null, () =>
            {
                ForumCategory category = Categories(new ForumCategoryCollection()).Single(c => c.Title == "f2-category");
                Assert.Equal(new[] { "f2-empty", "f2-null", "f2-star" }, Titles(category.Forums));
            });
            m_Site.As(Site.Admin, () =>
            {
                int id = Categories(new ForumCategoryCollection()).Single(c => c.Title == "f2-category").Id;
                var forums = new ForumCollection(id);
                int count = forums.Count;
                forums.RefreshCollection(id);
                Assert.Equal(count, forums.Count);
                forums.Delete(forums[0]);
                Assert.Equal(count - 1, forums.Count);
                ForumItem added = forums.Create();
                added.Title = "f2-added";
                added.CategoryId = id;
                added.Save();
                Assert.Equal(new[] { id }, Enumerable.Range(0, forums.Count).Select(i => forums[i].CategoryId).Distinct());
                Assert.Equal(count, forums.Count);
            });
        }

        [Fact]
        public void ThreadsAndRepliesAreListedInTheirOrder()
        {
            m_Site.As(Site.Admin, () =>
            {
                ForumItem forum = NewForum(NewCategory("f3-category"), "f3-forum");
                ForumPost first = NewPost(forum, null, "f3-first", 1);
                ForumPost second = NewPost(forum, null, "f3-second", 2);
                ForumPost reply1 = NewPost(forum, first, "f3-reply1", 3);
                ForumPost reply2 = NewPost(forum, first, "f3-reply2", 4);

                Assert.Equal("admin", first.Name);
                Assert.Equal("admin@localhost", first.Email);
                Assert.Equal("127.0.0.1", first.IpAddress);

                var threads = new ForumCollection().Create(forum.Id).Threads;
                Assert.Equal(new[] { "f3-second", "f3-first" }, threads.Select(p => p.Title).ToArray());
                ForumPost thread = threads.Single(p => p.Title == "f3-first");
                Assert.Equal(new[] { "f3-first", "f3-reply1", "f3-reply2" }, thread.Thread.Select(p => p.Title).ToArray());
                Assert.Equal(2, thread.Replies);
                Assert.Equal("f3-reply2", thread.LatestPost.Title);
                Assert.Equal(0, threads.Single(p => p.Title == "f3-second").Replies);

                ForumItem read = new ForumCollection().Create(forum.Id);
                Assert.Equal(4, read.Posts);
                Assert.Equal("f3-reply2", read.LatestPost.Title);
            });
        }

        [Fact]
        public void DeletingAThreadStarterDeletesItsReplies()
        {
            m_Site.As(Site.Admin, () =>
            {
                ForumItem forum = NewForum(NewCategory("f4-category"), "f4-forum");
                ForumPost first = NewPost(forum, null, "f4-first", 1);
                NewPost(forum, first, "f4-reply", 2);
                ForumPost second = NewPost(forum, null, "f4-second", 3);
                NewPost(forum, second, "f4-reply2", 4);
                NewPost(forum, null, "f4-third", 5);

                var threads = new ForumCollection().Create(forum.Id).Threads;
                threads.Delete(threads.Single(p => p.Title == "f4-first"));
                Assert.Equal(3, new ForumCollection().Create(forum.Id).Posts);
                Assert.True(new ForumCollection().Create(forum.Id).Threads.Delete(second.Guid));
                Assert.False(new ForumCollection().Create(forum.Id).Threads.Delete(Guid.NewGuid()));
                var left = new ForumCollection().Create(forum.Id);
                Assert.Equal(1, left.Posts);
                Assert.Equal("f4-third", left.LatestPost.Title);
            });
        }
    }
}
