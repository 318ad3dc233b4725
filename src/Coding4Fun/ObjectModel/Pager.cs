/*
 * Pages an in-memory collection for an ASP.NET request and renders HTML links to other pages. The
 * constructor reads the requested page from the current HttpContext, so the object must be created
 * while a request is being served. Setting DataSource slices the collection at once and fills
 * CurrentPage, TotalCount, TotalPages, FirstToShow and LastToShow, so PageSize has to be set
 * first; afterwards DataSource returns only the current page's items. Every link method builds its
 * href from the request's RawUrl through GetUrl, which swaps any existing Page parameter for the
 * target one.
 */
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Text;
using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace Coding4Fun.ObjectModel
{
    public class Pager<T>
    {
        public Pager()
        {
            // A Page value that is not a number is written to the trace and ignored, which leaves
            // the -1 sentinel to be turned into page 1, as is a Page value below 1.
            if (HttpContext.Current.Request["Page"] != null)
                try
                {
                    // HttpRequest's indexer searches the query string, form, cookies and server
                    // variables, so a form field named Page is picked up too.
                    m_CurrentPage = int.Parse(HttpContext.Current.Request["Page"]);
                }
                catch (Exception ex)
                {
                    Trace.Write(ex.ToString());
                }

            if (m_CurrentPage < 1)
                m_CurrentPage = 1;
        }

        [Description("Gets/sets the PageSize.")]
        public int PageSize
        {
            get { return m_PageSize; }
            // Must be positive before DataSource is set; a value of 0 sends an infinite or NaN
            // page count to Convert.ToInt32, which throws OverflowException.
            set { m_PageSize = value; }
        }

        [Description("Gets the number of the  current page.")]
        public int CurrentPage
        {
            // Before DataSource is set, this is the requested page, at least 1; afterwards it is
            // capped at TotalPages, which makes it 0 for an empty collection.
            get { return m_CurrentPage; }
        }

        [Description("Gets the number of the first object to show..")]
        public int FirstToShow
        {
            get
            {
                // m_FirstToShow holds a zero-based index, so this returns the one-based number of
                // the first item shown: page 2 with PageSize 5 has index 5 and returns 6. The
                // clamp makes an empty collection, whose index works out to minus PageSize, report
                // 0.
                if (m_FirstToShow < -1)
                    m_FirstToShow = -1;

                return m_FirstToShow + 1;
            }
        }

        [Description("Gets the number of the last object to show..")]
        public int LastToShow
        {
            // The one-based number of the last item shown, which is also the exclusive zero-based
            // end used when slicing.
            get { return m_LastToShow; }
        }

        [Description("Gets the TotalCount.")]
        public int TotalCount
        {
            get { return m_TotalCount; }
        }

        [Description("Gets the number of the total pages.")]
        public int TotalPages
        {
            get { return m_TotalPages; }
        }

        [Description("Gets/sets the DataSource.")]
        public Collection<T> DataSource
        {
            get { return m_DataSource; }
            // Paging happens in the setter and replaces the stored collection with the page, so
            // setting the property again would page an already paged list.
            set { m_DataSource = value; PageDataSource(); }
        }

        [Description("Returns the link to the last page.")]
        public string LinkToLastPage(string text)
        {
            // The text goes into the markup unencoded. With TotalPages at 0, before paging or for
            // an empty collection, the link asks for Page=0, which the constructor turns into page
            // 1.
            return "<a href=\"" + GetUrl(HttpContext.Current.Request.RawUrl, m_TotalPages) + "\">" + text + "</a>";
        }

        [Description("Returns the link to the first page.")]
        public string LinkToFirstPage(string text)
        {
            return "<a href=\"" + GetUrl(HttpContext.Current.Request.RawUrl, 1) + "\">" + text + "</a>";
        }

        [Description("Returns the link to the next page.")]
        public string LinkToNextPage(string text)
        {
            // Returns null when no data source has been set or the current page is already the
            // last.
            if (m_DataSource != null && m_LastToShow != m_FirstToShow)
            {
                if (m_CurrentPage < m_TotalPages)
                {
                    return "<a href=\"" +
                            GetUrl(HttpContext.Current.Request.RawUrl, m_CurrentPage + 1) +
                            "\">" + text + "</a>";
                }

                return null;
            }

            return null;
        }

        [Description("Returns the link to the previous page.")]
        public string LinkToPrevPage(string text)
        {
            // Returns null when no data source has been set or the current page is the first.
            if (m_DataSource != null && m_LastToShow != m_FirstToShow)
            {
                if (m_CurrentPage > 1)
                {
                    return "<a href=\"" +
                            GetUrl(HttpContext.Current.Request.RawUrl, m_CurrentPage - 1) +
                            "\">" + text + "</a>";
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the Links to pages.
        /// </summary>
        /// <returns>string</returns>
        public string LinksToPages()
        {
            // Builds a row of page links around the current page within a budget of about 36
            // visible characters, counting each entry as its digits plus 3 for the " | " separator
            // and each "..." as 6. Earlier pages are collected walking backwards, later ones
            // walking forwards, and budget one side leaves unused is handed to the other, with one
            // more backward pass using what the forward pass left. Returns null unless paging has
            // happened and there are at least two pages.
            if (m_DataSource != null && m_LastToShow != m_FirstToShow && m_TotalPages > 1)
            {
                int totalLength = 36;
                String url = HttpContext.Current.Request.RawUrl;

                ArrayList LinksBefore = new ArrayList();
                ArrayList LinksAfter = new ArrayList();

                int maxSizeBefore = totalLength / 2;
                int maxSizeAfter = totalLength - maxSizeBefore;

                int sizeBefore = 0;
                int sizeAfter = 0;

                int position = m_CurrentPage;
                int positionAfter = m_CurrentPage + 1;

                bool isForwardPass = false;
                bool isAddingDots = false;

                // On the last page there is nothing after it, so the whole budget goes backwards.
                if (m_CurrentPage == m_TotalPages)
                {
                    maxSizeBefore += maxSizeAfter;
                    maxSizeAfter = 0;
                }

                while (true)
                {
                    // The current page is added as plain text; once fewer than about six
                    // characters of budget remain, the walk stops, and on the second pass a "..."
                    // link to the next earlier page is added at that point.
                    while (position > 0 && sizeBefore <= maxSizeBefore)
                    {
                        if (sizeBefore + 6 >= maxSizeBefore)
                        {
                            isAddingDots = true;

                            if (isForwardPass)
                            {
                                LinksBefore.Add("<a href=\"" + GetUrl(url, position) + "\">...</a> | ");
                                sizeBefore += 6;
                                isAddingDots = false;
                            }
                            break;
                        }

                        if (position == m_CurrentPage && m_CurrentPage == m_TotalPages)
                        {
                            LinksBefore.Add(position.ToString());
                            sizeBefore += position.ToString().Length;
                        }
                        else if (position == m_CurrentPage)
                        {
                            LinksBefore.Add(position + " | ");
                            sizeBefore += position.ToString().Length + 3;
                        }
                        else
                        {
                            LinksBefore.Add("<a href=\"" + GetUrl(url, position) + "\">" + position + "</a> | ");
                            sizeBefore += position.ToString().Length + 3;
                        }

                        --position;
                    }

                    // Unused backward budget moves to the forward side; on the second pass the
                    // outer loop ends here.
                    maxSizeAfter += maxSizeBefore - sizeBefore;
                    maxSizeBefore = 0;

                    if (isForwardPass)
                        break;

                    // The link right after the current page has no leading separator because the
                    // current entry already ends with one; the final page is counted without a
                    // separator, and a link that would overrun the budget becomes "..." to that
                    // page, which ends the walk.
                    while (positionAfter <= m_TotalPages && sizeAfter <= maxSizeAfter)
                    {
                        if (positionAfter == (m_CurrentPage + 1))
                        {
                            LinksAfter.Add("<a href=\"" + GetUrl(url, positionAfter) + "\">" + positionAfter + "</a>");
                            sizeAfter += positionAfter.ToString().Length + 3;
                        }
                        else if (sizeAfter + 6 > maxSizeAfter)
                        {
                            LinksAfter.Add(" | <a href=\"" + GetUrl(url, positionAfter) + "\">...</a>");
                            sizeAfter += 6;
                        }
                        else if (positionAfter == m_TotalPages)
                        {
                            LinksAfter.Add(" | <a href=\"" + GetUrl(url, positionAfter) + "\">" + positionAfter + "</a>");
                            sizeAfter += positionAfter.ToString().Length;
                        }
                        else
                        {
                            LinksAfter.Add(" | <a href=\"" + GetUrl(url, positionAfter) + "\">" + positionAfter + "</a>");
                            sizeAfter += positionAfter.ToString().Length + 3;
                        }

                        ++positionAfter;
                    }

                    // Whatever budget the forward side left, which can be negative, returns to the
                    // backward side, and the backward walk resumes from the page where it stopped,
                    // with its size count reset.
                    maxSizeBefore += maxSizeAfter - sizeAfter;
                    maxSizeAfter = 0;
                    sizeBefore = 0;

                    isForwardPass = true;
                }

                // Example with 20 pages on page 10: the first backward pass takes 10, 9 and 8 and
                // stops at 7; the forward pass takes 11 to 14 and turns 15 into "...", overrunning
                // its budget by 3, so the second backward pass adds nothing and a "..." linking to
                // page 7 is added here, giving "... | 8 | 9 | 10 | 11 | 12 | 13 | 14 | ...".
                if (isAddingDots && position > 0)
                {
                    LinksBefore.Add("<a href=\"" + GetUrl(url, position) + "\">...</a> | ");
                }

                StringBuilder result = new StringBuilder("");

                // LinksBefore was filled from the current page downwards, so it is read in reverse
                // to put the pages in ascending order.
                for (int i = LinksBefore.Count; i > 0; --i)
                {
                    result.Append(LinksBefore[i - 1].ToString());
                }

                for (int i = 0; i < LinksAfter.Count; i++)
                {
                    result.Append(LinksAfter[i].ToString());
                }

                return result.ToString();
            }

            return null;
        }

        private string GetUrl(string url, int page)
        {
            // Matches one or more of "?", "|" or "&" followed by "Page", one or more "=" and
            // digits, case-sensitively, so every existing Page parameter is removed first.
            // Example: "/list.aspx?Page=3&sort=a" loses "?Page=3", regains its "?" as
            // "/list.aspx?sort=a", and comes back as "/list.aspx?sort=a&amp;Page=2".
            Regex reg = new Regex(@"[\?|\&]+Page\=+\d+");

            if (reg.Matches(url).Count > 0)
            {
                foreach (Match res in reg.Matches(url))
                {
                    url = url.Replace(res.ToString(), "");
                }

                // When the first parameter was removed, the next one takes over its "?".
                if (url.IndexOf("?") == -1 && url.IndexOf("&") > -1)
                    url = url.Substring(0, url.IndexOf("&")) + "?" + url.Substring(url.IndexOf("&") + 1);
            }

            // The URL is HTML-encoded for use in an attribute, which is why the added separator is
            // written as "&amp;".
            StringBuilder result = new StringBuilder(HttpUtility.HtmlEncode(url));

            // The check runs on the unencoded URL, so an existing query string is detected even
            // though the encoded copy is what gets written.
            result.Append(url.IndexOf("?") == -1 ? "?" : "&amp;");

            result.Append("Page=");

            result.Append(page.ToString());

            return result.ToString();
        }

        /// <summary>
        /// Provides paging functionality for the Collection dataSource.
        /// </summary>
        private void PageDataSource()
        {
            // Setting DataSource to null skips paging and leaves totals and positions from any
            // earlier paging as they were.
            if (m_DataSource != null)
                PageCollection();
        }

        /// <summary>
        /// Performs the actual paging
        /// </summary>
        private void PageCollection()
        {
            Collection<T> dataSource = m_DataSource;
            Collection<T> pagedSource = new Collection<T>();

            // Total Count
            m_TotalCount = dataSource.Count;

            // Rounds up so a partial last page counts: 12 items at PageSize 5 give 2.4, so 3
            // pages; an empty collection gives 0.
            m_TotalPages = Convert.ToInt32(Math.Ceiling((double)dataSource.Count / m_PageSize));

            // A requested page beyond the end shows the last page instead.
            if (m_CurrentPage > m_TotalPages) m_CurrentPage = m_TotalPages;

            // Finds the first object to show on the current page.
            m_FirstToShow = (m_CurrentPage * m_PageSize) - m_PageSize;

            // A smaller size is used for this page when the remaining records do not fill it;
            // PageSize itself stays as it was set.
            int pageSize = m_PageSize;
            // Reads the FirstToShow property, which is one more than the index and also clamps
            // m_FirstToShow to -1 for an empty collection.
            if (dataSource.Count < (FirstToShow + m_PageSize))
                pageSize = dataSource.Count;

            // Finds the last object to show on the current page.
            m_LastToShow = m_FirstToShow + pageSize;

            // The last page always ends at TotalCount, overriding the size chosen above: 12 items
            // at PageSize 5 on page 3 start at index 10, the shrunken size of 12 would give 22,
            // and this caps it at 12 so indices 10 and 11 are shown.
            if (m_TotalPages == m_CurrentPage)
                m_LastToShow = m_TotalCount;

            // Keeps the items whose zero-based index i satisfies m_FirstToShow <= i <
            // m_LastToShow.
            for (int i = 0; i < dataSource.Count; i++)
            {
                if (i >= m_FirstToShow && i < m_LastToShow)
                {
                    pagedSource.Add(dataSource[i]);
                }
            }

            m_DataSource = pagedSource;
        }

        private int m_PageSize = 5;
        /// <summary>
        /// -1 marks that no Page value was read; the constructor raises anything below 1 to 1.
        /// </summary>
        private int m_CurrentPage = -1;

        private int m_FirstToShow = 1;
        private int m_LastToShow;

        private int m_TotalCount;
        private int m_TotalPages;

        private Collection<T> m_DataSource;
    }
}
