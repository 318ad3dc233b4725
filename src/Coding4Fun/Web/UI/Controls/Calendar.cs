/*
 * Renders one month as an HTML table: a header row with links to the previous and next month and
 * the month and year between them, a row of day names, then one row per week with a cell for each
 * day. The properties only store settings in fields. All the work happens when the framework calls
 * Render, which builds the whole markup in Show and writes it at once. Show takes the month and
 * year from the "m" and "y" query string when they are present, so the month links it writes lead
 * back to the same control showing the new month. Language drives the month and day names and
 * whether weeks start on Monday, and users in the admin role get each day number linked to a
 * detail page.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Text;
using System.Drawing.Design;
using System.Globalization;
using System.Collections.Generic;
namespace Coding4Fun.Web.UI.Controls
{
    /// <summary>
    /// Displays a basic calendar for one month
    /// </summary>
    [ToolboxData("<{0}:Calendar runat=server></{0}:Calendar>")]
    public class Calendar : System.Web.UI.WebControls.WebControl
    {
        public enum DayNamesFormats
        {
            /// <summary>
            /// Display day names like Monday
            /// </summary>
            Fullname = 0,
            /// <summary>
            /// Display day names like M
            /// </summary>
            FirstLetter = 1,
            /// <summary>
            /// Display day names like Mo
            /// </summary>
            FirstTwoLetters = 2,
            /// <summary>
            /// Display day names like Mon
            /// </summary>
            FirstThreeLetters = 3
        }

        /// <summary>
        /// Day of the month to highlight; -1 matches no day. Date sets it, and Show replaces it
        /// with today's day when today's month is shown.
        /// </summary>
        private int m_CurrentDay = -1;
        /// <summary>
        /// Month and year start from today's date when the control is constructed; Month, Year,
        /// Date and the query string can replace them.
        /// </summary>
        private int m_Month = DateTime.Today.Month;
        private int m_Year = DateTime.Today.Year;
        /// <summary>
        /// Users in this role see each day number as a link to DetailPage; other users see plain
        /// numbers.
        /// </summary>
        private const string m_AdminRole = "Administrators";
        /// <summary>
        /// Padding in pixels, written into the style of each header, day-name and day cell.
        /// </summary>
        private const int m_Cellpadding = 2;
        private DateTime m_FirstDate = DateTime.Parse("0001-01-01T00:00:00");
        /// <summary>
        /// Keyed by "yyyyMMdd" strings; each value is written unchanged, as markup, under the
        /// matching day's number.
        /// </summary>
        private Dictionary<string, string> m_Links = new Dictionary<string, string>();
        private string m_DetailPage = "details.aspx";
        private string m_LinkTarget = "_self";
        /// <summary>
        /// Prefixed to the "?m=...&amp;y=..." query of the month links; with the empty default the
        /// link holds only the query string.
        /// </summary>
        private string m_BaseUrl = "";
        /// <summary>
        /// The enum value doubles as the number of characters kept from each day name, except for
        /// Fullname.
        /// </summary>
        private DayNamesFormats m_DayNameFormat = DayNamesFormats.FirstTwoLetters;
        private string m_Language = CultureInfo.CurrentCulture.Name;
        private string m_Font = "Tahoma, Sans";
        /// <summary>
        /// Used as the size attribute of the font tags, apart from the CSS size kept in
        /// m_CssFontSize.
        /// </summary>
        private int m_FontSize = 2;
        /// <summary>
        /// When this is null, Style returns an empty string, so no inline font family or size is
        /// written at all.
        /// </summary>
        private string m_CssFontSize = "11px";
        private Color m_BorderColor = ColorTranslator.FromHtml("#D2D2D2");
        private Color m_MonthNameColor = ColorTranslator.FromHtml("#000000");
        private Color m_MonthNameBgColor = ColorTranslator.FromHtml("#D2D2D2");
        private int m_MonthNameFontSize = 2;
        private string m_MonthNameCssFontSize = "12px";
        private Color m_TodayColor = ColorTranslator.FromHtml("#000000");
        private Color m_TodayBgColor = ColorTranslator.FromHtml("#EFEFEF");
        private Color m_DayNameBgColor = ColorTranslator.FromHtml("");
        private Color m_DayNameColor = ColorTranslator.FromHtml("#808080");
        private Color m_DayBgColor = ColorTranslator.FromHtml("#EEEEEE");
        private Color m_DayColor = ColorTranslator.FromHtml("#333333");
        /// <summary>
        /// False means Sunday starts the week. Only the Language setter changes it, so the default
        /// culture taken into m_Language leaves Sunday first until Language is set.
        /// </summary>
        private bool m_MondayAsFirstDay;
        /// <summary>
        /// Month to display
        /// </summary>
        public int Month
        {
            get { return m_Month; }
            set { m_Month = value; }
        }
        /// <summary>
        /// Year to display
        /// </summary>
        public int Year
        {
            get { return m_Year; }
            set { m_Year = value; }
        }
        /// <summary>
        /// Set the date to display
        /// </summary>
        public DateTime Date
        {
            set
            {
                // Sets month, year and highlighted day together; Show clears the day again if the
                // query string moves to another month or year.
                m_Month = value.Month;
                this.Year = value.Year;
                m_CurrentDay = value.Day;
            }
        }
        /// <summary>
        /// Sets the start date. Prior to this date there will be no back link.
        /// </summary>
        public DateTime FirstDate
        {
            get { return this.m_FirstDate; }
            set { this.m_FirstDate = value; }
        }
        /// <summary>
        /// Links to be shown in the calendar. Format of the key "Year Month Day", month and day in two digits (20051203). The value should be html.
        /// </summary>
        public Dictionary<string, string> Links
        {
            get { return m_Links; }
            set { if ((m_Links != null)) { m_Links = value; } }
        }
        /// <summary>
        /// Destination page for day links. The date is passed as "?date=".
        /// </summary>
        public string DetailPage
        {
            get { return m_DetailPage; }
            set { if ((m_DetailPage != null)) { m_DetailPage = value; } }
        }
        /// <summary>
        /// Output target for links to other months
        /// </summary>
        public string LinkTarget
        {
            get { return m_LinkTarget; }
            set { m_LinkTarget = value; }
        }
        /// <summary>
        /// Current url in browser, needed by month links in the calendar
        /// </summary>
        public string BaseUrl
        {
            get { return m_BaseUrl; }
            set { m_BaseUrl = value; }
        }
        /// <summary>
        /// Indicates the name format used in the day name row of the calendar
        /// </summary>
        public DayNamesFormats DayNameFormat
        {
            get { return m_DayNameFormat; }
            set { m_DayNameFormat = value; }
        }
        /// <summary>
        /// Gets or sets the Culture (for example "de-DE", "en-US" or "it-IT")
        /// according to which is the representation of the calendar
        /// </summary>
        public string Language
        {
            get { return m_Language; }
            set
            {
                // Any culture name containing "en", such as "en-US" or "en-GB", starts weeks on
                // Sunday; every other name starts them on Monday.
                if (value.IndexOf("en") >= 0)
                {
                    m_MondayAsFirstDay = false;
                }
                else
                {
                    m_MondayAsFirstDay = true;
                }
                // Only the name is stored here; MonthName and DayName build a culture from it on
                // each call.
                m_Language = value;
            }
        }

        #region Wegwerfmethoden
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue("Tahoma, Sans")]
        public string Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue("2")]
        public int FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue("10px")]
        public string CssFontSize
        {
            get { return m_CssFontSize; }
            set { m_CssFontSize = value; }
        }

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#333333")]
        public System.Drawing.Color DayColor
        {
            get { return m_DayColor; }
            set { m_DayColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#EEEEEE")]
        public System.Drawing.Color DayBgColor
        {
            get { return m_DayBgColor; }
            set { m_DayBgColor = value; }
        }

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#D2D2D2")]
        public System.Drawing.Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#000000")]
        public System.Drawing.Color MonthNameColor
        {
            get { return m_MonthNameColor; }
            set { m_MonthNameColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#D2D2D2")]
        public System.Drawing.Color MonthNameBgColor
        {
            get { return m_MonthNameBgColor; }
            set { m_MonthNameBgColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue("2")]
        public int MonthNameFontSize
        {
            get { return m_MonthNameFontSize; }
            set { m_MonthNameFontSize = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue("12px")]
        public string MonthNameCssFontSize
        {
            get { return m_MonthNameCssFontSize; }
            set { m_MonthNameCssFontSize = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#000000")]
        public System.Drawing.Color TodayColor
        {
            get { return m_TodayColor; }
            set { m_TodayColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#EFEFEF")]
        public System.Drawing.Color TodayBgColor
        {
            get { return m_TodayBgColor; }
            set { m_TodayBgColor = value; }
        }

        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "#808080")]
        public System.Drawing.Color DayNameColor
        {
            get { return m_DayNameColor; }
            set { m_DayNameColor = value; }
        }
        [System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(true), System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter)), System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "")]
        public System.Drawing.Color DayNameBgColor
        {
            get { return m_DayNameBgColor; }
            set { m_DayNameBgColor = value; }
        }
        #endregion

        /// <summary>
        /// Builds the inline style attribute added to each font tag that uses it. With the defaults
        /// it yields style=" font-family: Tahoma, Sans; font-size: 11px; " followed by a space, so
        /// it can sit between other attributes. When m_CssFontSize is null the whole attribute is
        /// dropped, even if m_Font is set.
        /// </summary>
        private string Style()
        {
            if (m_CssFontSize != null)
            {
                string Stili;
                Stili = "style=\" ";
                if (m_Font != null)
                {
                    Stili = Stili + " font-family: " + m_Font + "; ";
                }
                if (m_CssFontSize != null)
                {
                    Stili = Stili + " font-size: " + m_CssFontSize + "; ";
                }
                Stili = Stili + "\" ";
                return Stili;
            }
            else
                return "";
        }

        /// <summary>
        /// Converts 1-12 to a month name.
        /// </summary>
        private string MonthName(int month)
        {
            // Builds a specific culture from m_Language on every call; MonthNames is zero-based,
            // so month 1 maps to index 0 and 12 to index 11.
            IFormatProvider culture = CultureInfo.CreateSpecificCulture(m_Language);
            DateTimeFormatInfo dateTimeFormat = DateTimeFormatInfo.GetInstance(culture);
            return dateTimeFormat.MonthNames[month - 1];
        }

        /// <summary>
        /// Converts 1-7 (Sunday first) to a day name.
        /// </summary>
        private string DayName(int day)
        {
            // DayNames starts with Sunday at index 0, so day 1 is Sunday and 7 is Saturday, the
            // numbering the day name row relies on.
            IFormatProvider culture = CultureInfo.CreateSpecificCulture(m_Language);
            DateTimeFormatInfo dateTimeFormat = DateTimeFormatInfo.GetInstance(culture);
            return dateTimeFormat.DayNames[day - 1];
        }
        /// <summary>
        /// Is being run by the framework to output the html
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            // In the designer Show cannot run, because it reads the request's query string and
            // user, so a fixed placeholder text is written instead.
            if (this.DesignMode)
            {
                output.Write("Hier wird zur Laufzeit der Kalender angezeigt.");
            }
            else
            {
                // Show returns the full table as one string, written in a single call.
                output.Write(this.Show());
            }
        }

        private string Show()
        {
            CultureInfo CurrentCulture = new CultureInfo(m_Language);
            // Year, month and day are Gregorian, as DateTime.Today and DaysInMonth are, whatever
            // the culture's own calendar.
            System.Globalization.Calendar UsedCalendar = new GregorianCalendar();
            // Month and year before the query string is applied, kept to tell whether the query
            // string moved to another month.
            int dateMonth = m_Month;
            int dateYear = m_Year;
            // A "y" or "m" query value overrides the properties, which is how the month links
            // written below change the shown month on the next request.
            if ((HttpContext.Current.Request.QueryString["y"] != null))
            {
                m_Year = int.Parse(HttpContext.Current.Request.QueryString["y"]);
            }
            if ((HttpContext.Current.Request.QueryString["m"] != null))
            {
                m_Month = int.Parse(HttpContext.Current.Request.QueryString["m"]);
            }
            // Today is highlighted only when the page shows the current month, and the day passed
            // in through Date only in its own month. The default of -1 matches no day.
            if (m_Month != dateMonth || m_Year != dateYear)
            {
                m_CurrentDay = -1;
            }
            if ((DateTime.Today.Month == m_Month && DateTime.Today.Year == m_Year))
            {
                m_CurrentDay = DateTime.Today.Day;
            }
            int firstDay = 1;
            // DaysInMonth accounts for leap years, so February 2004 gives 29 and February 2005
            // gives 28.
            int daysInMonth = DateTime.DaysInMonth(m_Year, m_Month);
            DateTime cDate = new DateTime(m_Year, m_Month, firstDay, 0, 0, 0, 0, UsedCalendar);
            // DayOfWeek counts Sunday as 0 through Saturday as 6; this number places day 1 in the
            // grid below.
            int firstDayWeekDay = Convert.ToInt32(cDate.DayOfWeek);
            StringBuilder page = new StringBuilder();
            page.Append("<table border=\"0\" cellspacing=\"1\" style=\"border: 1px solid " + ColorTranslator.ToHtml(m_BorderColor) + ";background-color:" + ColorTranslator.ToHtml(BackColor) + ";\">\n");
            DateTime currentDate = new DateTime(m_Year, m_Month, firstDay, 0, 0, 0, 0, UsedCalendar);
            // The header row uses 1 + 5 + 1 columns, so it spans the seven day columns below.
            page.Append("   <tr id=\"calendarHeader\" bgcolor=\"" + ColorTranslator.ToHtml(m_MonthNameBgColor) + "\">\n");
            // The back link is only written when FirstDate is earlier than the first of the shown
            // month. Otherwise the previous month's name is shown as plain text. The default
            // FirstDate of 0001-01-01 means the link is always shown. The month name is cut to 3
            // characters, after padding a shorter one with spaces.
            page.Append("	<td style=\"padding:" + m_Cellpadding + "px;\" colspan=\"1\" height=\"25\" align=\"left\"><font size=\"" + m_FontSize + "\" " + Style() + ">&nbsp;" + (m_FirstDate < currentDate ? ("<a href=\"" + m_BaseUrl + "?m=" + currentDate.AddMonths(-1).Month + "&amp;y=" + currentDate.AddMonths(-1).Year + "\" style=\"color: " + ColorTranslator.ToHtml(m_MonthNameColor) + "\" target=\"" + m_LinkTarget + "\">" + MonthName(currentDate.AddMonths(-1).Month).PadRight(3).Substring(0, 3) + "</a></font></td>\n") : MonthName(currentDate.AddMonths(-1).Month).PadRight(3).Substring(0, 3) + "</font></td>\n"));
            // The centre cell shows the full month name in the Language culture and the year,
            // sized by the month name settings rather than by Style.
            page.Append("	<td colspan=\"5\" height=\"25\" align=\"center\" style=\"padding:" + m_Cellpadding + "px;\" ><font face=\"" + m_Font + "\" size=\"" + m_MonthNameFontSize + "\" color=\"" + ColorTranslator.ToHtml(m_MonthNameColor) + "\" style=\"font-size: " + m_MonthNameCssFontSize + ";\">" + MonthName(m_Month) + " " + m_Year + "</font></td>\n");
            // The next-month link is always written. AddMonths rolls the year over, so December
            // 2005 links to m=1 and y=2006, and the previous-month link of January 2006 goes to
            // m=12 and y=2005.
            page.Append("	<td colspan=\"1\" height=\"25\" align=\"right\" style=\"padding:" + m_Cellpadding + "px;\" ><font size=\"" + m_FontSize + "\" " + Style() + "><a href=\"" + m_BaseUrl + "?m=" + currentDate.AddMonths(1).Month + "&amp;y=" + currentDate.AddMonths(1).Year + "\" style=\"color: " + ColorTranslator.ToHtml(m_MonthNameColor) + "\" target=\"" + m_LinkTarget + "\">" + MonthName(currentDate.AddMonths(1).Month).PadRight(3).Substring(0, 3) + "</a>&nbsp;</font></td>\n");
            page.Append("   </tr>\n");
            page.Append("   <tr bgcolor=\"" + ColorTranslator.ToHtml(m_DayNameBgColor) + "\">\n");
            // Writes seven header cells. With Monday first, i from 1 to 6 maps to DayName 2 to 7
            // (Monday to Saturday) and i of 7 maps to 1 (Sunday); with Sunday first, i is passed
            // unchanged.
            for (int i = 1; i < 8; i++)
            {
                // Fullname needs its own branch because its enum value is 0, and Substring(0, 0)
                // would leave the name empty; the short formats are also written in bold.
                if (m_DayNameFormat == DayNamesFormats.Fullname)
                {
                    page.Append("        <td align=\"center\" width=\"14%\" style=\"padding:" + m_Cellpadding + "px;\" height=\"20\"><font color=\"" + ColorTranslator.ToHtml(m_DayNameColor) + "\" size=\"" + m_FontSize + "\" " + Style() + ">" + DayName(!m_MondayAsFirstDay ? i : (i == 7 ? 1 : i + 1)) + "</font></td>\n");
                }
                else
                {
                    // Substring keeps as many characters as the enum value: 1 for FirstLetter, 2
                    // for FirstTwoLetters, 3 for FirstThreeLetters, so "Monday" becomes "M", "Mo"
                    // or "Mon".
                    page.Append("        <td align=\"center\"  width=\"14%\" style=\"padding:" + m_Cellpadding + "px;\" height=\"20\"><b><font color=\"" + ColorTranslator.ToHtml(m_DayNameColor) + "\" size=\"" + m_FontSize + "\" " + Style() + ">" + DayName(!m_MondayAsFirstDay ? i : (i == 7 ? 1 : i + 1)).Substring(0, Convert.ToInt32(m_DayNameFormat)) + "</font></b></td>\n");
                }
            }
            page.Append("   </tr>\n");
            page.Append("   <tr>\n");
            // Gives the 1-based column of day 1. With Sunday first, a month starting on Wednesday
            // (3) gives 4. With Monday first, the same month gives 3, and a month starting on
            // Sunday (0) gives 7, the last column.
            int firstRowDayCount = !m_MondayAsFirstDay ? firstDayWeekDay + 1 : (firstDayWeekDay == 0 ? 7 : firstDayWeekDay);
            // dayCount follows the column of the current day across rows, so a multiple of 7 marks
            // the end of a week.
            int dayCount = firstRowDayCount;
            int rowCount = 1;
            int cellHeight = 70;
            for (int i = 1; i <= daysInMonth; i++)
            {
                // Before day 1, writes firstRowDayCount - 1 empty cells: three blanks when day 1
                // is in column 4, none when it is in column 1.
                if (i == 1)
                {
                    for (int j = 1; j < firstRowDayCount; j++)
                    {
                        page.Append("        <td height=\"" + cellHeight + "\" style=\"padding:" + m_Cellpadding + "px;\"><font size=\"" + m_FontSize + "\" " + Style() + " color=\"" + ColorTranslator.ToHtml(m_DayColor) + "\">&nbsp;</font></td>\n");
                    }
                }
                // Builds the Links key from year, month and day, month and day padded to two digits.
                // For example, 2005, 12 and 3 give "20051203", so no two dates share a key.
                string dayKey = Convert.ToString(m_Year) + m_Month.ToString("00") + i.ToString("00");
                // Date of this cell, used only for the ?date= value of the admin link.
                DateTime dayDate = new DateTime(m_Year, m_Month, i, 0, 0, 0, 0, UsedCalendar);
                // At most one cell matches; the highlighted day uses the today colours in place of
                // the normal day colours.
                if ((i == m_CurrentDay))
                {
                    page.Append("        <td height=\"" + cellHeight + "\" valign=\"top\"  bgcolor=\"" + ColorTranslator.ToHtml(m_TodayBgColor) + "\" align=\"left\" style=\"padding:" + m_Cellpadding + "px;\"><font color=\"" + ColorTranslator.ToHtml(m_TodayColor) + "\" size=\"" + m_FontSize + "\" " + Style() + ">");
                    if (Page.User.IsInRole(m_AdminRole))
                    {
                        // ToShortDateString formats with the request thread's current culture, not
                        // with Language, so the ?date= value follows that culture's short date
                        // pattern.
                        page.Append("<a href=\"" + m_DetailPage + "?date=" + dayDate.ToShortDateString() + "\">" + i + "</a>");
                    }
                    else
                    {
                        page.Append(i);
                    }
                    page.Append("<br/>");
                    // A matching Links entry is written after a line break, under the day number,
                    // in bold.
                    if (m_Links.ContainsKey(dayKey))
                    {
                        page.Append("        <b><font size=\"" + m_FontSize + "\" " + Style() + ">" + m_Links[dayKey] + "</font></b>\n");
                    }
                    page.Append("</font></td>\n");
                }
                else
                {
                    // Ordinary days get DayBgColor as an inline CSS background, while the
                    // highlighted cell uses the bgcolor attribute.
                    page.Append("        <td height=\"" + cellHeight + "\" valign=\"top\" align=\"left\" style=\"background-color:" + ColorTranslator.ToHtml(m_DayBgColor) + ";padding:" + m_Cellpadding + "px;\"><font size=\"" + m_FontSize + "\" " + Style() + " color=\"" + ColorTranslator.ToHtml(m_DayColor) + "\">");
                    if (Page.User.IsInRole(m_AdminRole))
                    {
                        // The link here carries DayColor inline, which the highlighted cell's link
                        // does not.
                        page.Append("<a href=\"" + m_DetailPage + "?date=" + dayDate.ToShortDateString() + "\" style=\"color:" + ColorTranslator.ToHtml(m_DayColor) + ";\">" + i + "</a>");
                    }
                    else
                    {
                        page.Append(i);
                    }
                    page.Append("<br/>");
                    if (m_Links.ContainsKey(dayKey))
                    {
                        page.Append("        <b><font size=\"" + m_FontSize + "\" " + Style() + ">" + m_Links[dayKey] + "</font></b>\n");
                    }
                    page.Append("</font></td>\n");
                }
                // Closes the row after the seventh column, except after the last day, whose row is
                // closed once after the loop. For example, with Sunday first and day 1 in column
                // 4, day 4 reaches dayCount 7 and ends the first row.
                if (((dayCount % 7) == 0 & i < daysInMonth))
                {
                    rowCount++;
                    page.Append("    </tr>\n    <tr>\n");
                }
                dayCount++;
                // After the last day, pads the final row to a full week. k starts at the grid
                // position of the last day: a 31-day month with day 1 in column 4 gives 34, so one
                // blank cell is added for position 35. No cells are added when the month ends in
                // the last column.
                if (i == daysInMonth)
                {
                    for (int k = i + firstRowDayCount - 1; k % 7 != 0; k++)
                    {
                        page.Append("    <td style=\"padding:" + m_Cellpadding + "px;\"><font size=\"" + m_FontSize + "\" " + Style() + " color=\"" + ColorTranslator.ToHtml(m_DayColor) + "\">&nbsp;</font></td>\n");
                    }
                }
            }
            // Closes the last week row, which the break inside the loop leaves open.
            page.Append("   </tr>\n");
            page.Append("</table>\n");
            return page.ToString();
        }
    }
}
