/*
 * Drives Gallery.aspx over HTTP. An administrator's Browser creates, edits, uploads to and deletes
 * galleries, while anonymous and member browsers check what others may see and do. Create posts
 * the gallery form and then recovers the new gallery's Guid from the administrator's list. Upload
 * sends an image generated in memory. Folder finds the gallery's directory under the site root so
 * that tests can count the files written to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System.Text.RegularExpressions;
using Coding4Fun.Web.Gallery;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    [Collection("site")]
    public class GalleryTests
    {
        readonly Site m_Site;
        readonly Browser m_Admin;

        public GalleryTests(Site site)
        {
            m_Site = site;
            m_Admin = new Browser(site, Site.Admin, Site.AdminPassword);
        }

        HttpResponseMessage Save(string url, string title, string roles)
        {
            return m_Admin.Post(null, url, new Dictionary<string, string> { { "Title", title }, { "Description", title + " description" }, { "AccessRoles", roles } });
        }

        string Create(string title, string roles = "*")
        {
            Assert.Equal(HttpStatusCode.Found, Save("Gallery.aspx?action=add", title, roles).StatusCode);
            // The Guid is read from the first edit link after the title's heading, so titles must
            // be unique across tests.
            return Regex.Match(m_Admin.Page("Gallery.aspx"), ">" + title + "</h3>.*?action=edit&amp;gallery=([0-9a-f-]+)", RegexOptions.Singleline).Groups[1].Value;
        }

        static ByteArrayContent Image(string type, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                // Any type other than "image/png" is encoded as JPEG.
                bitmap.Save(stream, type == "image/png" ? ImageFormat.Png : ImageFormat.Jpeg);
                var content = new ByteArrayContent(stream.ToArray());
                content.Headers.ContentType = new MediaTypeHeaderValue(type);
                return content;
            }
        }

        HttpResponseMessage Upload(string gallery, string type = "image/jpeg", int width = 640, int height = 480, string name = null)
        {
            // Each upload posts the title "picture" and one image part to the add action with the
            // gallery in the query; name is the file name the part is sent with.
            return m_Admin.Post(null, "Gallery.aspx?gallery=" + gallery + "&action=add", new Dictionary<string, string> { { "Title", "picture" } }, Image(type, width, height), name);
        }

        string Folder(string gallery)
        {
            string page = m_Admin.Page("Gallery.aspx?gallery=" + gallery);
            // The gallery page reveals its folder through image paths of the form
            // pics/Gallery_<number>/.
            return Path.Combine(m_Site.Root, "pics", Regex.Match(page, "pics/(Gallery_\\d+)/").Groups[1].Value);
        }

        [Fact]
        public void TheListShowsTheGalleriesTheUserMaySee()
        {
            for (int i = 0; i < 4; i++)
                Create("listed-open" + i);
            Create("listed-members", "Members");
            Create("listed-authors", "Authors");
            m_Site.CreateMember("listedmember", "listed-Password", "Members");

            string visitor = new Browser(m_Site).Page("Gallery.aspx");
            Assert.Contains(">listed-open0<", visitor);
            Assert.DoesNotContain("listed-members", visitor);
            // An anonymous visitor sees open galleries but gets no edit links.
            Assert.DoesNotContain("action=edit", visitor);
            string member = new Browser(m_Site, "listedmember", "listed-Password").Page("Gallery.aspx");
            Assert.Contains(">listed-members<", member);
            Assert.DoesNotContain("listed-authors", member);
            string admin = m_Admin.Page("Gallery.aspx");
            Assert.True(Regex.Matches(admin, "class=\"GalleryTitle\"").Count > 3);
            // A gallery without images shows "No pictures yet." and nopic.gif.
            Assert.Contains("No pictures yet.", admin);
            Assert.Contains("src=\"pics/nopic.gif\"", admin);
        }

        [Fact]
        public void AnAdministratorCreatesAGalleryWithATitleOnly()
        {
            string answer = Save("Gallery.aspx?action=add", "", "*").Content.ReadAsStringAsync().Result;
            Assert.Contains("You have not entered a title.", answer);
            Create("added-gallery");
            // An anonymous post to the add action creates nothing.
            new Browser(m_Site).Post(null, "Gallery.aspx?action=add", new Dictionary<string, string> { { "Title", "added-visitor" } });
            Assert.DoesNotContain("added-visitor", m_Admin.Page("Gallery.aspx"));
        }

        [Fact]
        public void AnAdministratorEditsAGallery()
        {
            string gallery = Create("edit-gallery");
            Assert.Contains("value=\"edit-gallery\"", m_Admin.Page("Gallery.aspx?action=edit&gallery=" + gallery));
            Assert.Contains("You have not entered a title.", Save("Gallery.aspx?action=edit&gallery=" + gallery, "", "*").Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.Found, Save("Gallery.aspx?action=edit&gallery=" + gallery, "edit-edited", "Members").StatusCode);
            Assert.Contains(">edit-edited<", m_Admin.Page("Gallery.aspx"));
            Assert.DoesNotContain("edit-edited", new Browser(m_Site).Page("Gallery.aspx"));
        }

        [Fact]
        public void AnAdministratorUploadsAJpegWithItsThumbnail()
        {
            string gallery = Create("upload-gallery");
            // A PNG upload is refused with a message in the page.
            Assert.Contains("Files of type image/png can not be uploaded", Upload(gallery, "image/png").Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.Found, Upload(gallery).StatusCode);
            string folder = Folder(gallery);
            Assert.True(File.Exists(Path.Combine(folder, "image1.jpg")));
            using (var thumbnail = System.Drawing.Image.FromFile(Path.Combine(folder, "image1_s.jpg")))
                Assert.Equal(new Size(181, 135), thumbnail.Size);
            string list = m_Admin.Page("Gallery.aspx");
            Assert.Contains("src=\"pics/" + Path.GetFileName(folder) + "/image1_s.jpg\"", list);
            // The list shows the image count with the literal wording "1 images".
            Assert.Contains("1 images", list);
            Assert.Contains("upload-gallery description", list);

            // The file keeps the extension of its type, whatever the name it was sent with.
            Assert.Equal(HttpStatusCode.Found, Upload(gallery, name: "photo").StatusCode);
            // A second upload is numbered image2, and its thumbnail takes the same number with _s.
            Assert.True(File.Exists(Path.Combine(folder, "image2.jpg")));
            Assert.True(File.Exists(Path.Combine(folder, "image2_s.jpg")));
        }

        [Fact]
        public void ImageCollectionsKeepTheirGalleryWhenAnImageIsSavedAndEnumerate()
        {
            Upload(Create("resaved-first"));
            Upload(Create("resaved-second"));
            m_Site.As(Site.Admin, () =>
            {
                Coding4Fun.Web.Gallery.Gallery gallery = new GalleryCollection().Single(g => g.Title == "resaved-first");
                GalleryImageCollection images = gallery.Images;
                GalleryImage image = images.Create();
                image.GalleryId = gallery.Id;
                image.Title = "resaved-image";
                // The new image reuses the first image's Url, so no new file is needed.
                image.Url = images[0].Url;
                image.Created = image.Modified = DateTime.Now;
                image.Save();
                // Saving an image created through the collection adds it to that collection, and
                // every member keeps the gallery's id.
                Assert.Equal(2, images.Count);
                Assert.All(images, i => Assert.Equal(gallery.Id, i.GalleryId));
                // A GalleryImageCollection made with no argument also holds the new image.
                Assert.Contains(new GalleryImageCollection(), i => i.Id == image.Id);
            });
        }

        [Fact]
        public void AGallerysImagesArePaged()
        {
            string gallery = Create("paged-gallery");
            for (int i = 0; i < 4; i++)
                Upload(gallery, width: 1000, height: 2000);
            string first = new Browser(m_Site).Page("Gallery.aspx?gallery=" + gallery);
            // The first page shows three images and links to Page=2.
            Assert.Equal(3, Regex.Matches(first, "Image #").Count);
            Assert.Contains("Image #1<", first);
            Assert.Contains("width=420, height=820", first);
            Assert.Contains("Page=2", first);
            string second = new Browser(m_Site).Page("Gallery.aspx?gallery=" + gallery + "&Page=2");
            Assert.Contains("Image #4<", second);
            // The fourth image is alone on the second page.
            Assert.Equal(1, Regex.Matches(second, "Image #").Count);
        }

        [Fact]
        public void AnAdministratorDeletesOneImage()
        {
            string gallery = Create("oneimage-gallery");
            Upload(gallery);
            Upload(gallery);
            string folder = Folder(gallery);
            string image = Regex.Match(m_Admin.Page("Gallery.aspx?gallery=" + gallery), "i=([0-9a-f-]+)").Groups[1].Value;
            new Browser(m_Site).Get("Gallery.aspx?action=delete&gallery=" + gallery + "&i=" + image);
            // The anonymous delete request removes nothing: two images and their two thumbnails
            // remain.
            Assert.Equal(4, Directory.GetFiles(folder).Length);
            Assert.Equal(HttpStatusCode.Found, m_Admin.Get("Gallery.aspx?action=delete&gallery=" + gallery + "&i=" + image).StatusCode);
            // The administrator's delete removes one image together with its thumbnail, leaving 2
            // files.
            Assert.Equal(2, Directory.GetFiles(folder).Length);
            Assert.Equal(1, Regex.Matches(m_Admin.Page("Gallery.aspx?gallery=" + gallery), "Image #").Count);
        }

        [Fact]
        public void AnAdministratorDeletesAWholeGallery()
        {
            string gallery = Create("whole-gallery");
            for (int i = 0; i < 3; i++)
                Upload(gallery);
            string folder = Folder(gallery);
            Assert.Equal(HttpStatusCode.Found, m_Admin.Get("Gallery.aspx?action=delete&gallery=" + gallery).StatusCode);
            // Deleting a whole gallery also removes its folder from disk.
            Assert.False(Directory.Exists(folder));
            Assert.DoesNotContain("whole-gallery", m_Admin.Page("Gallery.aspx"));
        }
    }
}
