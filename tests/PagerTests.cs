/*
 * Tests Pager<int> without a web server. Page() installs a fake HttpContext whose query string
 * carries Page, sets PageSize, then assigns DataSource, and the pager cuts the collection down to
 * the current page. The tests check page selection and clamping, counts and positions, and the
 * HTML links for neighbouring pages, first and last pages and all pages.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Web;
using Coding4Fun.ObjectModel;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    public class PagerTests
    {
        static Pager<int> Page(string query, int count, int pageSize)
        {
            // HttpContext.Current is set before DataSource, because the pager reads Page from the
            // current request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/x.aspx", query), new HttpResponse(new StringWriter()));
            // PageSize is set first so that assigning DataSource already pages with the right
            // size.
            var pager = new Pager<int> { PageSize = pageSize };
            pager.DataSource = new Collection<int>(Enumerable.Range(1, count).ToList());
            return pager;
        }

        /// <summary>
        /// Ten items of size 3 make 4 pages. Page=4 holds only item 10, and Page=9 is clamped to
        /// page 4.
        /// </summary>
        [Theory]
        [InlineData("", 10, 3, 1, new[] { 1, 2, 3 }, 1, 3)]
        [InlineData("Page=2", 10, 3, 2, new[] { 4, 5, 6 }, 4, 6)]
        [InlineData("Page=4", 10, 3, 4, new[] { 10 }, 10, 10)]
        [InlineData("Page=9", 10, 3, 4, new[] { 10 }, 10, 10)]
        public void PagesTheCollectionByTheQueryString(string query, int count, int size, int page, int[] items, int first, int last)
        {
            var pager = Page(query, count, size);
            Assert.Equal(page, pager.CurrentPage);
            Assert.Equal(items, pager.DataSource.ToArray());
            Assert.Equal(first, pager.FirstToShow);
            Assert.Equal(last, pager.LastToShow);
            // Ceiling division: (10+3-1)/3 = 4.
            Assert.Equal((count + size - 1) / size, pager.TotalPages);
            Assert.Equal(count, pager.TotalCount);
        }

        [Fact]
        public void AnEmptyCollectionHasNoPagesAndNoLinks()
        {
            // Zero items give 0 pages, FirstToShow 0 and a null result from every link method.
            var pager = Page("", 0, 3);
            Assert.Empty(pager.DataSource);
            Assert.Equal(0, pager.TotalPages);
            Assert.Equal(0, pager.FirstToShow);
            Assert.Null(pager.LinkToNextPage("next"));
            Assert.Null(pager.LinkToPrevPage("prev"));
            Assert.Null(pager.LinksToPages());
        }

        [Fact]
        public void LinksToNeighbourFirstAndLastPagesKeepTheOtherParameters()
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/x.aspx", "gallery=g&Page=2"), new HttpResponse(new StringWriter()));
            var pager = new Pager<int> { PageSize = 3 };
            pager.DataSource = new Collection<int>(Enumerable.Range(1, 9).ToList());
            // From page 2 of 3, links keep gallery=g, replace only Page, and encode & as &amp;.
            Assert.Equal("<a href=\"/x.aspx?gallery=g&amp;Page=3\">next</a>", pager.LinkToNextPage("next"));
            Assert.Equal("<a href=\"/x.aspx?gallery=g&amp;Page=1\">prev</a>", pager.LinkToPrevPage("prev"));
            Assert.Equal("<a href=\"/x.aspx?gallery=g&amp;Page=1\">first</a>", pager.LinkToFirstPage("first"));
            Assert.Equal("<a href=\"/x.aspx?gallery=g&amp;Page=3\">last</a>", pager.LinkToLastPage("last"));
        }

        [Fact]
        public void NoNextLinkOnTheLastPageAndNoPreviousLinkOnTheFirst()
        {
            Assert.Null(Page("Page=3", 9, 3).LinkToNextPage("next"));
            Assert.Null(Page("", 9, 3).LinkToPrevPage("prev"));
        }

        [Fact]
        public void LinksToPagesListsEveryPageWithTheCurrentOneUnlinked()
        {
            // The current page is plain text between " | " separators. Four items of size 3 make
            // two pages, and a single page gives null.
            Assert.Equal("<a href=\"/x.aspx?Page=1\">1</a> | 2 | <a href=\"/x.aspx?Page=3\">3</a>", Page("Page=2", 9, 3).LinksToPages());
            Assert.Equal("<a href=\"/x.aspx?Page=1\">1</a> | 2", Page("Page=2", 4, 3).LinksToPages());
            Assert.Null(Page("", 3, 3).LinksToPages());
        }

        [Fact]
        public void LinksToPagesShortensLongRunsWithDots()
        {
            // One hundred single-item pages are shortened with a "..." link, and page 100 gets no
            // direct link. Page 5 of 6 still begins with a link to page 1.
            string links = Page("Page=1", 100, 1).LinksToPages();
            Assert.StartsWith("1 | <a href=\"/x.aspx?Page=2\">2</a>", links);
            Assert.Contains(">...</a>", links);
            Assert.DoesNotContain("Page=100\"", links);
            Assert.StartsWith("<a href=\"/x.aspx?Page=1\">1</a> | ", Page("Page=5", 6, 1).LinksToPages());
        }
    }
}
