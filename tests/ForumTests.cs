/*
 * Works forum categories, forums and posts through their collection classes against the shared
 * site, running each block under a chosen user with m_Site.As. It checks what is saved and read
 * back, which forums each user may see, how threads and replies are ordered and counted, and how
 * deleting cascades. The helpers create and save objects through each collection's Create, and
 * each check reads them back through new collections.
 */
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
            // The saved category is found again by title in a fresh collection, so titles must be
            // unique across tests that share the site; Single throws if a title appears twice.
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
            // Enumerable.Range with the indexer lists the collection in its own order.
            return Enumerable.Range(0, categories.Count).Select(i => categories[i]).ToArray();
        }

        static string[] Titles(ForumCollection forums)
        {
            // Titles are sorted so that the assertions do not depend on the order in which the
            // collection lists forums.
            return Enumerable.Range(0, forums.Count).Select(i => forums[i].Title).OrderBy(t => t).ToArray();
        }

        static ForumPost NewPost(ForumItem forum, ForumPost thread, string title, int minute)
        {
            ForumPost post = new ForumPostCollection().Create();
            post.Title = title;
            post.Text = title + " text";
            post.ForumId = forum.Id;
            // A thread starter has 0 for both ParentId and ThreadId, while a reply points both at
            // its starter.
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
                ForumCategory category = NewCategory("saved-category");
                Assert.True(category.Id > 0);
                // CreatedBy is filled in from the user the block runs as.
                Assert.Equal("admin", category.CreatedBy);
                category.Title = "saved-renamed";
                category.OrderNumber = 7;
                category.Save();
                var categories = new ForumCategoryCollection();
                ForumCategory read = Categories(categories).Single(c => c.Id == category.Id);
                Assert.Equal("saved-renamed", read.Title);
                Assert.Equal(7, read.OrderNumber);

                ForumItem forum = NewForum(category, "saved-forum");
                // GetForum finds a forum by its Guid string, looking across the categories, and
                // returns null for an unknown Guid.
                Assert.Equal("saved-forum", categories.GetForum(forum.Guid.ToString()).Title);
                Assert.Null(categories.GetForum(Guid.NewGuid().ToString()));

                int count = categories.Count;
                categories.Delete(read);
                // Delete removes the category from this collection object as well as from the
                // store.
                Assert.Equal(count - 1, categories.Count);
                Assert.DoesNotContain(Categories(new ForumCategoryCollection()), c => c.Id == category.Id);
            });
        }

        [Fact]
        public void ForumsOfACategoryAreSavedAndListedByWhatTheUserMaySee()
        {
            m_Site.CreateMember("visiblemember", "visible-Password", "Members");
            m_Site.As(Site.Admin, () =>
            {
                ForumCategory category = NewCategory("visible-category");
                NewForum(category, "visible-null");
                NewForum(category, "visible-empty", "");
                NewForum(category, "visible-star", "*");
                NewForum(category, "visible-members", "Members");
                NewForum(category, "visible-publish", "Authors", "Members");
                NewForum(category, "visible-moderated", "Authors", "Authors", "visiblemember");
                ForumItem hidden = NewForum(category, "visible-authors", "Authors", "Authors", "someone");
                hidden.AllowImages = true;
                hidden.AllowEmoticons = true;
                hidden.Save();
                NewForum(NewCategory("visible-other"), "visible-elsewhere");

                // Eight forums are created, one of them in another category, so the administrator
                // sees 7 here, hidden ones included.
                Assert.Equal(8 - 1, Titles(new ForumCollection(category.Id)).Length);
                ForumItem read = new ForumCollection().Create(hidden.Guid);
                Assert.True(read.AllowImages);
                Assert.True(read.AllowEmoticons);
                // AllowFormating stays false because it was never set.
                Assert.False(read.AllowFormating);
            });
            m_Site.As("visiblemember", () =>
            {
                ForumCategory category = Categories(new ForumCategoryCollection()).Single(c => c.Title == "visible-category");
                // The member sees forums with no access role or with "*", those open to Members,
                // the one where Members may only publish, and the one the member moderates. The
                // Authors-only forum moderated by someone else stays hidden.
                Assert.Equal(new[] { "visible-empty", "visible-members", "visible-moderated", "visible-null", "visible-publish", "visible-star" }, Titles(category.Forums));
            });
            m_Site.As(null, () =>
            {
                ForumCategory category = Categories(new ForumCategoryCollection()).Single(c => c.Title == "visible-category");
                // An anonymous user sees only the forums with a null, empty or "*" access role.
                Assert.Equal(new[] { "visible-empty", "visible-null", "visible-star" }, Titles(category.Forums));
            });
            m_Site.As(Site.Admin, () =>
            {
                int id = Categories(new ForumCategoryCollection()).Single(c => c.Title == "visible-category").Id;
                var forums = new ForumCollection(id);
                int count = forums.Count;
                forums.RefreshCollection(id);
                Assert.Equal(count, forums.Count);
                // Deleting drops one forum from this collection object.
                forums.Delete(forums[0]);
                Assert.Equal(count - 1, forums.Count);
                ForumItem added = forums.Create();
                added.Title = "visible-added";
                added.CategoryId = id;
                added.Save();
                // Creating through the collection and saving adds the forum back into the same
                // object, so the count returns to where it was and every forum shares the one
                // category.
                Assert.Equal(new[] { id }, Enumerable.Range(0, forums.Count).Select(i => forums[i].CategoryId).Distinct());
                Assert.Equal(count, forums.Count);
            });
        }

        [Fact]
        public void ThreadsAndRepliesAreListedInTheirOrder()
        {
            m_Site.As(Site.Admin, () =>
            {
                ForumItem forum = NewForum(NewCategory("thread-category"), "thread-forum");
                ForumPost first = NewPost(forum, null, "thread-first", 1);
                ForumPost second = NewPost(forum, null, "thread-second", 2);
                ForumPost reply1 = NewPost(forum, first, "thread-reply1", 3);
                ForumPost reply2 = NewPost(forum, first, "thread-reply2", 4);

                // Name, Email and IpAddress are filled in by Save and not by NewPost.
                Assert.Equal("admin", first.Name);
                Assert.Equal("admin@localhost", first.Email);
                Assert.Equal("127.0.0.1", first.IpAddress);

                var threads = new ForumCollection().Create(forum.Id).Threads;
                // Threads are listed newest first, so the starter created at minute 2 comes before
                // the one from minute 1.
                Assert.Equal(new[] { "thread-second", "thread-first" }, threads.Select(p => p.Title).ToArray());
                ForumPost thread = threads.Single(p => p.Title == "thread-first");
                // A thread lists its starter first, then its replies oldest first. Replies counts
                // only the replies, and LatestPost is the newest reply.
                Assert.Equal(new[] { "thread-first", "thread-reply1", "thread-reply2" }, thread.Thread.Select(p => p.Title).ToArray());
                Assert.Equal(2, thread.Replies);
                Assert.Equal("thread-reply2", thread.LatestPost.Title);
                Assert.Equal(0, threads.Single(p => p.Title == "thread-second").Replies);

                ForumItem read = new ForumCollection().Create(forum.Id);
                // Posts counts starters and replies alike: 2 + 2 = 4.
                Assert.Equal(4, read.Posts);
                Assert.Equal("thread-reply2", read.LatestPost.Title);
            });
        }

        [Fact]
        public void DeletingAThreadStarterDeletesItsReplies()
        {
            m_Site.As(Site.Admin, () =>
            {
                ForumItem forum = NewForum(NewCategory("deleted-category"), "deleted-forum");
                ForumPost first = NewPost(forum, null, "deleted-first", 1);
                NewPost(forum, first, "deleted-reply", 2);
                ForumPost second = NewPost(forum, null, "deleted-second", 3);
                NewPost(forum, second, "deleted-reply2", 4);
                NewPost(forum, null, "deleted-third", 5);

                var threads = new ForumCollection().Create(forum.Id).Threads;
                threads.Delete(threads.Single(p => p.Title == "deleted-first"));
                // Deleting a starter also removes its reply, so 5 posts become 3.
                Assert.Equal(3, new ForumCollection().Create(forum.Id).Posts);
                Assert.True(new ForumCollection().Create(forum.Id).Threads.Delete(second.Guid));
                // Deleting by Guid returns true when a thread was found and false for an unknown
                // Guid.
                Assert.False(new ForumCollection().Create(forum.Id).Threads.Delete(Guid.NewGuid()));
                var left = new ForumCollection().Create(forum.Id);
                // The second thread and its reply are gone, so 3 - 2 leaves only the third
                // starter.
                Assert.Equal(1, left.Posts);
                Assert.Equal("deleted-third", left.LatestPost.Title);
            });
        }
    }
}
