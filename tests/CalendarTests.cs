/*
 * Checks the HTML that the calendar control renders: how the month grid is laid out in each
 * culture, the links to the next and previous months, the marked current day, Gregorian months
 * under cultures with other calendars, day links for administrators, and extra link text inside
 * day cells. Most tests render a control on a fresh Page inside m_Site.As, given a user name or
 * null. Days turns that HTML into the list of day cells. Two tests also fetch Calendar.aspx
 * through a Browser to check the page the site serves.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using Xunit;
using CalendarControl = Coding4Fun.Web.UI.Controls.Calendar;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class CalendarTests
    {
        readonly Site m_Site;

        public CalendarTests(Site site)
        {
            m_Site = site;
        }

        static string Render(CalendarControl calendar)
        {
            var page = new Page();
            page.Controls.Add(calendar);
            var writer = new StringWriter();
            calendar.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }

        /// <summary>The cells of the day rows, blank ones as "", in order.</summary>
        static string[] Days(string html)
        {
            // The text before the second </tr> is dropped, which skips the first two rows, so only
            // the cells after them are scanned.
            var rows = Regex.Split(html, "</tr>");
            var cells = Regex.Matches(string.Join("", rows, 2, rows.Length - 2), "<td[^>]*>(.*?)</td>", RegexOptions.Singleline);
            var days = new string[cells.Count];
            for (int i = 0; i < days.Length; i++)
                days[i] = Regex.Match(cells[i].Groups[1].Value, ">(\\d+)<").Groups[1].Value;
            return days;
        }

        [Fact]
        public void TheMonthGridStartsOnSundayOrMonday()
        {
            m_Site.As(null, () =>
            {
                // March 2026 starts on a Sunday.
                string sunday = Render(new CalendarControl { Language = "en-US", Month = 3, Year = 2026, DayNameFormat = CalendarControl.DayNamesFormats.Fullname });
                Assert.Contains("March 2026", sunday);
                Assert.Equal("1", Days(sunday)[0]);
                // 31 days starting in the Sunday column fill 5 weeks of 7, so 4 blank cells close
                // the last week.
                Assert.Equal(35, Days(sunday).Length);
                Assert.Matches(">Sunday<.*>Monday<.*>Saturday<", sunday.Replace("\n", ""));
                Assert.Contains("color=\"#333333\"", sunday);

                string monday = Render(new CalendarControl { Language = "de-DE", Month = 3, Year = 2026, DayNameFormat = CalendarControl.DayNamesFormats.FirstTwoLetters });
                string[] days = Days(monday);
                // de-DE weeks start on Monday, so the Sunday that is the 1st sits in the seventh
                // column after six blanks. 6 blanks and 31 days make 37 cells, which is rounded up
                // to 6 full weeks, or 42.
                Assert.Equal(new[] { "", "", "", "", "", "", "1", "2" }, new ArraySegment<string>(days, 0, 8));
                Assert.Equal(42, days.Length);
                Assert.Matches(">Mo<.*>Di<.*>So<", monday.Replace("\n", ""));
            });
        }

        [Fact]
        public void MonthLinksCrossTheYearAndStopAtFirstDate()
        {
            m_Site.As(null, () =>
            {
                string december = Render(new CalendarControl { Language = "en-US", Month = 12, Year = 2026 });
                // December links forward to January of the next year and back to November of the
                // same year.
                Assert.Contains("?m=1&amp;y=2027", december);
                Assert.Contains("?m=11&amp;y=2026", december);
                string first = Render(new CalendarControl { Language = "en-US", Month = 12, Year = 2026, FirstDate = new DateTime(2026, 12, 1) });
                // When FirstDate falls in the shown month, the back link disappears but the
                // forward link stays.
                Assert.DoesNotContain("?m=11&amp;y=2026", first);
                Assert.Contains("?m=1&amp;y=2027", first);
            });
            string january = new Browser(m_Site).Page("Calendar.aspx?m=12&y=2026");
            Assert.Contains("December 2026", january);
            // The January link is taken from the served December page, &amp; is decoded to &, and
            // Calendar.aspx is put in front before it is requested.
            Assert.Contains("January 2027", new Browser(m_Site).Page(Regex.Match(january, "href=\"(\\?m=1&amp;y=2027)\"").Groups[1].Value.Replace("&amp;", "&").Insert(0, "Calendar.aspx")));
        }

        [Fact]
        public void TodayIsMarked()
        {
            m_Site.As(null, () =>
            {
                string html = Render(new CalendarControl { Language = "en-US" });
                // Newlines are removed so the pattern can span lines. Today's cell is the only one
                // expected with the EFEFEF background.
                Assert.Matches("bgcolor=\"#EFEFEF\"[^>]*><font[^>]*>" + DateTime.Today.Day + "<", html.Replace("\n", ""));
                // A past month does not contain today, so no cell is marked.
                Assert.DoesNotMatch("bgcolor=\"#EFEFEF\"", Render(new CalendarControl { Language = "en-US", Month = 1, Year = 2001 }));
            });
        }

        [Fact]
        public void CulturesWithAnotherCalendarOrShortMonthNamesShowTheGregorianMonth()
        {
            m_Site.As(Site.Admin, () =>
            {
                // December 2026 starts on a Tuesday.
                string thai = Render(new CalendarControl { Language = "th-TH", Month = 12, Year = 2026, DayNameFormat = CalendarControl.DayNamesFormats.Fullname });
                // The month starts on a Tuesday, so a single blank before the 1st means this
                // culture's week begins on Monday. The grid still follows the Gregorian month and
                // not the culture's own calendar.
                Assert.Equal(new[] { "", "1" }, new ArraySegment<string>(Days(thai), 0, 2));
                // The day link carries the Gregorian first of the month, formatted by
                // ToShortDateString.
                Assert.Contains("?date=" + new DateTime(2026, 12, 1).ToShortDateString() + "\"", thai);
                // ja-JP's month name comes out as "3月" with the Gregorian year.
                Assert.Contains("3月 2026", Render(new CalendarControl { Language = "ja-JP", Month = 3, Year = 2026 }));
            });
        }

        [Fact]
        public void AdministratorsGetDayLinksToTheDetailPage()
        {
            m_Site.As(Site.Admin, () =>
            {
                string html = Render(new CalendarControl { Language = "en-US", Month = 2, Year = 2026, DetailPage = "day.aspx" });
                Assert.Contains("<a href=\"day.aspx?date=" + new DateTime(2026, 2, 14).ToShortDateString() + "\"", html);
            });
            m_Site.As(null, () =>
            {
                string html = Render(new CalendarControl { Language = "en-US", Month = 2, Year = 2026, DetailPage = "day.aspx" });
                // An anonymous user gets no day links, even when DetailPage is set.
                Assert.DoesNotContain("day.aspx", html);
            });
            // On the served page, an administrator's day links point to Default.aspx.
            Assert.Contains("Default.aspx?date=", new Browser(m_Site, Site.Admin, Site.AdminPassword).Page("Calendar.aspx"));
        }

        [Fact]
        public void LinksAppearInTheirDayCells()
        {
            m_Site.As(null, () =>
            {
                var calendar = new CalendarControl { Language = "en-US", Month = 2, Year = 2026 };
                // Links are keyed by a yyyyMMdd string.
                calendar.Links.Add("20260214", "<a href=\"party.aspx\">Party</a>");
                // The HTML is split at each </td>, so each piece ends with exactly one cell.
                string[] cells = Regex.Split(Render(calendar), "</td>");
                Assert.Contains(cells, cell => cell.Contains(">14<br/>") && cell.Contains("Party"));
                // The link text appears in the cell of the 14th, after its number and a <br/>, and
                // in no other cell.
                Assert.Single(cells, cell => cell.Contains("Party"));
            });
        }
    }
}
