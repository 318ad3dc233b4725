/*
 * Checks how ForumPost.FormatedText turns post text into HTML: bracket tags, links, images,
 * emoticons and line breaks, with a switch each for formatting, images and emoticons. Emoticon
 * images use the "smileys/" prefix.
 */
using Coding4Fun.Web.Forum;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    public class ForumPostTextTests
    {
        static string Format(string text, bool formating = true, bool images = true, bool emoticons = true)
        {
            return new ForumPost { Text = text }.FormatedText(formating, images, emoticons, "smileys/");
        }

        [Fact]
        public void TagsBecomeMarkup()
        {
            Assert.Equal("<b>b</b><i>i</i><u>u</u><blockquote>q</blockquote>", Format("[b]b[/b][i]i[/i][u]u[/u][quote]q[/quote]"));
        }

        [Fact]
        public void UrlsBecomeLinks()
        {
            Assert.Equal("<a target=\"_blank\" class=\"ForumPostLink\" href=\"http://example.org/a\">http://example.org/a</a>", Format("[url]http://example.org/a[/url]"));
            Assert.Equal("<a target=\"_blank\" class=\"ForumPostLink\" href=\"http://example.org\">site</a>", Format("[url=\"http://example.org\"]site[/url]"));
        }

        [Fact]
        public void ImagesOnlyWhenAllowed()
        {
            // The image URL keeps its characters as they are, except & becomes &amp;.
            Assert.Equal("<img src=\"http://example.org/a_(1).gif?a&amp;b\" />", Format("[img]http://example.org/a_(1).gif?a&b[/img]"));
            Assert.Equal("[img]a.gif[/img]", Format("[img]a.gif[/img]", images: false));
        }

        [Fact]
        public void EmoticonsOnlyWhenAllowed()
        {
            // Both :-) and :( get the alt text "smile".
            Assert.Equal("hi <img src=\"smileys/regular_smile.gif\" alt=\"smile\" /> <img src=\"smileys/sad_smile.gif\" alt=\"smile\" />", Format("hi :-) :("));
            Assert.Equal("hi :-)", Format("hi :-)", emoticons: false));
        }

        [Fact]
        public void LineBreaksOutsideCodeOnly()
        {
            // A newline becomes <br/> outside [code] but stays a raw newline inside the <pre>
            // block.
            Assert.Equal("a<br/>b<pre>x\ny</pre>", Format("a\nb[code]x\ny[/code]"));
        }

        [Fact]
        public void HtmlIsEncodedAndTagsStayWithoutFormating()
        {
            // With formatting off, the bracket tags stay as text but the HTML is still encoded.
            Assert.Equal("&lt;script&gt;[b]x[/b]", Format("<script>[b]x[/b]", formating: false));
        }
    }
}
