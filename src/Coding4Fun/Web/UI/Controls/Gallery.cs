/*
 * Renders an ASP.NET photo gallery as rows of one HTML table, driven entirely by the "gallery",
 * "action" and "i" query-string values of the current request. OnLoad caches the request objects
 * and, for image uploads, the accepted MIME types. Render must run after OnLoad and picks one of
 * several views: the gallery list, one gallery's images, or an add/edit form. Admin-only branches
 * delete files and records, save edited or new galleries, or store an uploaded JPEG with a
 * generated thumbnail. The form writers return true so Render knows a view was written, and
 * m_ErrorMessage carries a validation message from the POST handling into the redisplayed form.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.Web.Security;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Principal;
using System.Drawing;
using Coding4Fun.ObjectModel;
using Coding4Fun.Web.Gallery;
using Coding4Fun.Web.Gallery.Utils;
using Coding4Fun.Web.UI.Controls;
using Coding4Fun.Web.UI.Controls.Properties;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;

namespace Coding4Fun.Web.UI.Controls
{
    /// <summary>
    /// Web control that both shows galleries and performs the admin actions for them, redirecting
    /// after each successful change so a refresh does not repeat the POST or delete.
    /// </summary>
    public class Gallery : WebControl
    {
        #region Fields
        /// <summary>
        /// CSS float value for the left-hand spans (date, breadcrumb, headings); m_FieldDir is the
        /// float for the right-hand spans that hold the admin icons.
        /// </summary>
        string m_LabelDir = "left";
        string m_FieldDir = "right";
        /// <summary>
        /// Prefix for the toolbar icon images; the icon file names below are appended to it with no
        /// separator, so it must end with a slash.
        /// </summary>
        string m_ImageBasePath = "images/";
        string m_AddImageUrl = "add.gif";
        string m_EditImageUrl = "edit.gif";
        string m_DeleteImageUrl = "delete.gif";
        string m_UploadImageUrl = "upload.gif";
        /// <summary>
        /// Used both as the URL prefix for picture and thumbnail src attributes and, through
        /// MapPath, as the disk folder under which gallery folders live. Stored image Urls are
        /// relative to it, so it must end with a slash.
        /// </summary>
        string m_GalleryImageBaseUrl = "pics/";
        /// <summary>
        /// Written raw into the breadcrumb HTML, which is why the default is an HTML entity rather
        /// than a character.
        /// </summary>
        string m_BreadCrumbSeperatorSymbol = "&raquo;";
        /// <summary>
        /// Images per page in a single gallery view; m_GalleryPageSize is the number of galleries
        /// per page in the list view.
        /// </summary>
        int m_PageSize = 3;
        int m_GalleryPageSize = 10;

        /// <summary>
        /// Role whose members see and may use every add, edit, delete and upload link and branch;
        /// other users only browse.
        /// </summary>
        const string AdminRole = "Administrators";

        /// <summary>
        /// These four are cached from the Page in OnLoad and stay null if OnLoad ran without an
        /// HttpContext, so Render relies on OnLoad having run first.
        /// </summary>
        HttpRequest m_Request;
        HttpResponse m_Response;
        IPrincipal m_User;
        HttpServerUtility m_Server;
        /// <summary>
        /// Maps a posted file's ContentType to the extension used for the saved file. It is only
        /// created in OnLoad for an add request on a gallery, which is the only path that calls
        /// UploadImageOrZipFile.
        /// </summary>
        Hashtable m_Mime;
        /// <summary>
        /// Set by the POST handling when validation or upload fails, then read by
        /// FormatErrorMessage while the form is written again in the same request.
        /// </summary>
        private string m_ErrorMessage;

        /// <summary>
        /// Static so one ResourceManager, created lazily by GetLocalizedRoleName, is shared by all
        /// instances of the control.
        /// </summary>
        static ResourceManager m_ResourceManager;
        #endregion

        #region Designer properties
        /// <summary>
        /// Gets/sets the ImageBasePath.
        /// </summary>
        [Description("Gets/sets the ImageBasePath.")]
        public string ImageBasePath
        {
            // Plain backing-field property; the value is combined with the icon names when the
            // admin links are written.
            get { return m_ImageBasePath; }
            set { m_ImageBasePath = value; }
        }

        /// <summary>
        /// Gets/sets the AddImageUrl.
        /// </summary>
        [Description("Gets/sets the AddImageUrl.")]
        public string AddImageUrl
        {
            get { return m_AddImageUrl; }
            set { m_AddImageUrl = value; }
        }

        /// <summary>
        /// Gets/sets the EditImageUrl.
        /// </summary>
        [Description("Gets/sets the EditImageUrl.")]
        public string EditImageUrl
        {
            get { return m_EditImageUrl; }
            set { m_EditImageUrl = value; }
        }

        /// <summary>
        /// Gets/sets the DeleteImageUrl.
        /// </summary>
        [Description("Gets/sets the DeleteImageUrl.")]
        public string DeleteImageUrl
        {
            get { return m_DeleteImageUrl; }
            set { m_DeleteImageUrl = value; }
        }

        /// <summary>
        /// Gets/sets the UploadImageUrl.
        /// </summary>
        [Description("Gets/sets the UploadImageUrl.")]
        public string UploadImageUrl
        {
            get { return m_UploadImageUrl; }
            set { m_UploadImageUrl = value; }
        }

        /// <summary>
        /// Gets/sets the GalleryImageBaseUrl.
        /// </summary>
        [Description("Gets/sets the GalleryImageBaseUrl.")]
        public string GalleryImageBaseUrl
        {
            // Changing this moves both where pictures are looked for on disk and the URLs written
            // for them, so existing stored relative Urls must still resolve under the new value.
            get { return m_GalleryImageBaseUrl; }
            set { m_GalleryImageBaseUrl = value; }
        }

        /// <summary>
        /// No Description attribute is applied here, unlike the other designer properties.
        /// </summary>
        public string BreadCrumbSeperatorSymbol
        {
            get { return m_BreadCrumbSeperatorSymbol; }
            set { m_BreadCrumbSeperatorSymbol = value; }
        }

        /// <summary>
        /// Gets/sets the PageSize.
        /// </summary>
        [Description("Gets/sets the PageSize.")]
        public int PageSize
        {
            // Handed to the Pager in WriteGallery as its PageSize.
            get { return m_PageSize; }
            set { m_PageSize = value; }
        }

        /// <summary>
        /// Gets/sets the GalleryPageSize.
        /// </summary>
        [Description("Gets/sets the GalleryPageSize.")]
        public int GalleryPageSize
        {
            // Handed to the Pager in WriteGalleryList as its PageSize.
            get { return m_GalleryPageSize; }
            set { m_GalleryPageSize = value; }
        }
        #endregion

        /// <summary>
        /// Runs before Render and captures the request, response, user and server objects from the
        /// Page; at design time without an HttpContext nothing is captured.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (HttpContext.Current != null)
            {
                m_Request = Page.Request;
                m_Response = Page.Response;
                m_User = Page.User;
                m_Server = Page.Server;

                // Both conditions must match the branch in Render that shows and handles the image
                // upload form.
                if (m_Request.QueryString["gallery"] != null
                    && m_Request.QueryString["action"] == "add")
                {
                    // Without multipart/form-data the browser does not send the contents of the
                    // file input, and Request.Files would have nothing to upload.
                    Page.Form.Attributes["enctype"] = "multipart/form-data";

                    // Ugly solution, but should work for the majority/everyone.
                    m_Mime = new Hashtable();
                    // Three JPEG content-type spellings are accepted and all map to the "jpg"
                    // extension; any other type, such as image/png, is rejected by
                    // UploadImageOrZipFile.
                    m_Mime.Add("image/jpg", "jpg");
                    m_Mime.Add("image/jpeg", "jpg");
                    m_Mime.Add("image/pjpeg", "jpg");
                }
            }
        }

        /// <summary>
        /// Writes the whole control as one table. Galleries are loaded fresh on every render, the
        /// selected gallery is found by comparing its Guid text to the query string, and the
        /// rendered flag decides the fallback: a gallery view if a gallery matched but no form was
        /// written, otherwise the gallery list.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // In the designer OnLoad has not cached the request, so nothing is rendered.
            if (DesignMode)
            {
                return;
            }

            string currentAction = m_Request.QueryString["action"];
            string currentGallery = m_Request.QueryString["gallery"];

            writer.Write("<table id=\"galleryTable\">");

            // Loaded anew for each request, so changes saved by earlier requests are visible.
            GalleryCollection galleries = new GalleryCollection();
            bool rendered = false;

            if (currentGallery != null)
            {
                for (int i = 0; i < galleries.Count; i++)
                {
                    Guid id = galleries[i].Guid;

                    // "D" formatting gives the hyphenated 32-digit form that the list and links
                    // write into ?gallery=, so the strings compare equal. An id that matches no
                    // gallery leaves rendered false and the list is shown.
                    if(id.ToString("D") == currentGallery)
                    {
                        // Only admins reach the action switch; for other users any action value is
                        // ignored and the gallery is simply shown.
                        if (m_User.IsInRole(Gallery.AdminRole))
                        {
                            switch (currentAction)
                            {
                                case "delete":
                                    // With an i value only that one image is deleted; without it
                                    // the whole gallery is deleted.
                                    if (m_Request.QueryString["i"] != null)
                                    {
                                        GalleryImageCollection images = galleries[i].Images;

                                        for (int j = 0; j < images.Count; j++)
                                        {
                                            if (images[j].Guid.ToString("D") == m_Request.QueryString["i"])
                                            {
                                                // Url and ThumbnailUrl are stored relative to the
                                                // gallery base folder, so they are combined with its
                                                // mapped disk path to find the files.
                                                string imagePath = m_Server.MapPath(m_GalleryImageBaseUrl);

                                                File.Delete(Path.Combine(imagePath, images[j].Url));
                                                File.Delete(Path.Combine(imagePath, images[j].ThumbnailUrl));
                                                images.Delete(images[j]);

                                                // After the last image is removed the user goes back
                                                // to the list; otherwise back to the same gallery.
                                                // Response.Redirect(url) ends the request, so the
                                                // loop does not continue after a match.
                                                if (images.Count > 0)
                                                {
                                                    m_Response.Redirect(m_Request.Path + "?gallery=" + currentGallery);
                                                }
                                                else
                                                {
                                                    m_Response.Redirect(m_Request.Path);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Delete the entire gallery.

                                        GalleryImageCollection collection = galleries[i].Images;
                                        // Deleting a whole gallery removes each image's files and
                                        // record, then the gallery folder if it is empty, then the
                                        // gallery record itself.
                                        string imagePath = m_Server.MapPath(m_GalleryImageBaseUrl);

                                        // Walks from the end because Delete removes items from the
                                        // collection being indexed; going forward would shift
                                        // later items down and skip every other one.
                                        for(int j = collection.Count - 1;j >= 0;j--)
                                        {
                                            string filePath = Path.Combine(imagePath, collection[j].Url);

                                            // Existence is checked first so a file missing on disk
                                            // does not stop the records from being deleted.
                                            if (File.Exists(filePath))
                                                File.Delete(filePath);

                                            filePath = Path.Combine(imagePath, collection[j].ThumbnailUrl);

                                            if (File.Exists(filePath))
                                                File.Delete(filePath);

                                            collection.Delete(collection[j]);
                                        }

                                        string deleteFolder = Path.Combine(imagePath, galleries[i].GalleryPath);

                                        if (Directory.Exists(deleteFolder))
                                        {
                                            // The folder is only removed when empty, so any files
                                            // not known to the gallery are left in place.
                                            if(Directory.GetFiles(deleteFolder).Length == 0)
                                            {
                                                Directory.Delete(deleteFolder);
                                            }
                                        }

                                        galleries.Delete(galleries[i]);

                                        m_Response.Redirect(m_Request.Path);
                                    }
                                    break;
                                case "edit":
                                    // GET shows the edit form; any other method is treated as a
                                    // submitted form.
                                    if (m_Request.HttpMethod == "GET")
                                    {
                                        // Show the form.
                                        rendered = WriteEditForm(writer, galleries[i]);
                                    }
                                    else
                                    {
                                        // Update gallery.
                                        if (!string.IsNullOrEmpty(m_Request.Form["Title"]))
                                        {
                                            // Title and Description are HTML-encoded before being
                                            // stored, so they are written later without further
                                            // encoding. AccessRoles is stored as posted, for
                                            // example "*" or a role name from the select list.
                                            galleries[i].Title = HttpContext.Current.Server.HtmlEncode(m_Request.Form["Title"]);
                                            galleries[i].Description = HttpContext.Current.Server.HtmlEncode(m_Request.Form["Description"]);
                                            galleries[i].AccessRoles = m_Request.Form["AccessRoles"];

                                            galleries[i].Modified = DateTime.Now;
                                            galleries[i].ModifiedBy = m_User.Identity.Name;

                                            galleries[i].Save();
                                            m_Response.Redirect(m_Request.Path);
                                        }
                                        else
                                        {
                                            // An empty title keeps the user on the form with the
                                            // message shown above it by FormatErrorMessage.
                                            m_ErrorMessage = Resources.NotEnteredATitle;
                                            rendered = WriteEditForm(writer, galleries[i]);
                                        }
                                    }
                                    break;
                                case "add":
                                    if (m_Request.HttpMethod == "GET")
                                    {
                                        // Show form.
                                        rendered = WriteAddImageForm(writer, null);
                                    }
                                    else
                                    {
                                        // A successful upload redirects back to the gallery; a
                                        // rejected one redisplays the form with the error, and the
                                        // break skips the gallery view written below.
                                        if (m_Request.Files != null)
                                        {
                                            if (UploadImageOrZipFile(galleries[i]))
                                                m_Response.Redirect(m_Request.Path + "?gallery=" + m_Request.QueryString["gallery"]);
                                            else
                                            {
                                                rendered = WriteAddImageForm(writer, null);
                                                break;
                                            }
                                        }
                                        // Reached only when Files is null, in which case the
                                        // gallery is shown as it is.
                                        WriteGallery(writer, galleries[i].Title, galleries[i].Images);
                                        rendered = true;
                                    }
                                    break;
                            }
                        }
                        
                        if(!rendered)
                        {
                            // Write gallery.
                            WriteGallery(writer, galleries[i].Title, galleries[i].Images);
                            rendered = true;
                        }
                    }
                }
            }
            else
            {
                // With no gallery selected, the only action handled is adding a new gallery, again
                // admin-only.
                if (currentAction == "add" && m_User.IsInRole(Gallery.AdminRole))
                {
                    if (m_Request.HttpMethod == "GET")
                    {
                        // Show the form.
                        rendered = WriteEditForm(writer, null);
                    }
                    else
                    {
                        // Add the gallery.
                        if (!string.IsNullOrEmpty(m_Request.Form["Title"]))
                        {
                            // Same validation and encoding as the edit branch; Created and
                            // Modified get the same timestamp and user for a new gallery.
                            Coding4Fun.Web.Gallery.Gallery newGallery = new Coding4Fun.Web.Gallery.Gallery();
                            newGallery.Title = HttpContext.Current.Server.HtmlEncode(m_Request.Form["Title"]);
                            newGallery.Description = HttpContext.Current.Server.HtmlEncode(m_Request.Form["Description"]);
                            newGallery.AccessRoles = m_Request.Form["AccessRoles"];

                            newGallery.Created = DateTime.Now;
                            newGallery.CreatedBy = m_User.Identity.Name;
                            newGallery.Modified = newGallery.Created;
                            newGallery.ModifiedBy = newGallery.CreatedBy;

                            // The loaded collection is assigned to the new gallery before Save is
                            // called.
                            newGallery.Collection = galleries;
                            newGallery.Save();
                            m_Response.Redirect(m_Request.Path);
                        }
                        else
                        {
                            m_ErrorMessage = Resources.NotEnteredATitle;
                            rendered = WriteEditForm(writer, null);
                        }
                    }
                }
            }

            // Covers no gallery selected, an unknown gallery id, and a non-admin request with
            // action=add.
            if (!rendered)
            {
                // Write gallery list.
                WriteGalleryList(writer, galleries);
            }

            writer.Write("</table>");
        }


        /// <summary>
        /// Uploads the posted image to its gallery.
        /// </summary>
        /// <param name="gallery">The parent gallery.</param>
        bool UploadImageOrZipFile(Coding4Fun.Web.Gallery.Gallery gallery)
        {
            // Only the first posted file is handled. Its type is checked against m_Mime before
            // anything is written to disk; an unknown type sets m_ErrorMessage with the type
            // filled in and returns false.
            HttpPostedFile postedFile = m_Request.Files[0];

            if (!m_Mime.ContainsKey(postedFile.ContentType))
            {
                m_ErrorMessage = string.Format(Resources.WrongMimeType, postedFile.ContentType);
                return false;
            }

            // The gallery folder is created on first upload if it does not exist yet.
            string galleryFolder = GalleryDirectory(gallery);

            if (!Directory.Exists(galleryFolder))
            {
                Directory.CreateDirectory(galleryFolder);
            }

            // Names start after the current image count and count upward until a free name is
            // found. For example, a gallery with 3 images and an image/jpeg upload tries
            // image4.jpg, then image5.jpg if that file already exists, and so on.
            int j = gallery.Images.Count + 1;

            string filename = string.Empty;

            do
            {
                filename = Path.Combine(galleryFolder, string.Format("image{0}.{1}", j++, m_Mime[postedFile.ContentType]));
            } while (File.Exists(filename));

            // The file is saved before SaveFileToGallery, which opens it from disk to read its
            // size and build the thumbnail.
            postedFile.SaveAs(filename);

            SaveFileToGallery(filename, gallery);

            return true;
        }


        /// <summary>
        /// Creates the image record for a file already saved on disk: audit fields, title, relative
        /// Url, size, orientation and widescreen flags, then a thumbnail next to the file, and
        /// finally saves the record.
        /// </summary>
        void SaveFileToGallery(string filename, Coding4Fun.Web.Gallery.Gallery gallery)
        {
            GalleryImage image = new GalleryImage();
            image.CreatedBy = m_User.Identity.Name;
            image.Created = DateTime.Now;
            image.ModifiedBy = image.CreatedBy;
            image.Modified = image.Created;
            image.GalleryId = gallery.Id;
            image.Collection = gallery.Images;

            // The posted Title field is used when present, encoded like gallery titles; without it
            // the image takes the gallery's title.
            if (m_Request.Form["Title"] != null)
            {
                image.Title = HttpContext.Current.Server.HtmlEncode(m_Request.Form["Title"]);
            }
            else
            {
                image.Title = gallery.Title;
            }

            string imagePath = m_Server.MapPath(m_GalleryImageBaseUrl);
            // Strips the mapped base folder from the full path, matching without regard to case,
            // and turns backslashes into URL slashes. For example, with imagePath C:\site\pics\
            // and filename C:\site\pics\g1\image4.jpg the stored Url is g1/image4.jpg.
            image.Url = filename.Substring(filename.ToLowerInvariant().LastIndexOf(imagePath.ToLowerInvariant()) + imagePath.Length).Replace("\\", "/");
            
            decimal aspectRatio = 0;

            // The bitmap is disposed before the resizer opens the same file.
            using (Bitmap bitmap = new Bitmap(filename))
            {
                image.Width = bitmap.Width;
                image.Height = bitmap.Height;

                if (image.Height > image.Width)
                {
                    // Portrait.
                    image.IsLandscape = false;

                    // The ratio is always long side over short side, so it is at least 1 for both
                    // orientations. A square image takes the landscape branch.
                    aspectRatio = (decimal)image.Height / image.Width;
                }
                else
                {
                    // Landscape.
                    image.IsLandscape = true;

                    aspectRatio = (decimal)image.Width / image.Height;
                }

                // Widescreen means more than 3:2. For example, 1920x1080 gives about 1.78 and is
                // widescreen; 1600x1200 gives 1.33 and is not; 1500x1000 gives exactly 1.5 and is
                // not.
                image.IsWidescreen = aspectRatio > 1.5M;
            }

            ImageResizer resizer = new ImageResizer(filename);
            // The extension is taken lowercase; files named by UploadImageOrZipFile already use
            // lowercase extensions, so the Replace below finds it.
            string extension = Path.GetExtension(filename.ToLower());

            // The thumbnail sits beside the picture with _s before the extension, e.g. image4.jpg
            // becomes image4_s.jpg.
            string thumbnailFilename = filename.Replace(extension, "_s" + extension);

            // The output format follows the extension, and any extension other than gif or png is
            // written as JPEG. The long side is given 200 for widescreen images and 181 otherwise,
            // and -1 is passed for the other side.
            switch (extension)
            {
                case ".gif":
                    if (image.IsLandscape)
                    {
                        resizer.ResizeToGif(image.IsWidescreen ? 200 : 181, -1, thumbnailFilename);
                    }
                    else
                    {
                        resizer.ResizeToGif(-1, image.IsWidescreen ? 200 : 181, thumbnailFilename);
                    }
                    break;
                case ".png":
                    if (image.IsLandscape)
                    {
                        resizer.ResizeToPng(image.IsWidescreen ? 200 : 181, -1, thumbnailFilename);
                    }
                    else
                    {
                        resizer.ResizeToPng(-1, image.IsWidescreen ? 200 : 181, thumbnailFilename);
                    }
                    break;
                default:
                    if (image.IsLandscape)
                    {
                        resizer.ResizeToJpeg(image.IsWidescreen ? 200 : 181, -1, thumbnailFilename);
                    }
                    else
                    {
                        resizer.ResizeToJpeg(-1, image.IsWidescreen ? 200 : 181, thumbnailFilename);
                    }
                    break;
            }

            // Disposed before the record is saved, after the thumbnail is written.
            resizer.Dispose();
            image.Save();
        }

        void UnZipAndAddToGallery(string fileName, Coding4Fun.Web.Gallery.Gallery gallery)
        {
        }

        /// <summary>
        /// Full disk path of a gallery's folder: the mapped base folder combined with the gallery's
        /// GalleryPath. The same combination is used when a gallery's folder is deleted.
        /// </summary>
        string GalleryDirectory(Coding4Fun.Web.Gallery.Gallery gallery)
        {
            return Path.Combine(m_Server.MapPath(m_GalleryImageBaseUrl), gallery.GalleryPath);
        }

        /// <summary>
        /// Writes the upload form rows and always returns true so Render marks the view as
        /// rendered. Render passes null, so both inputs start empty.
        /// </summary>
        bool WriteAddImageForm(HtmlTextWriter writer, Coding4Fun.Web.Gallery.Gallery gallery)
        {
            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");
            writer.Write("</td></tr>\n");
            writer.Write("<tr class=\"TableHeadLabelRow\"><td align=\"left\" colspan=\"2\" class=\"TableHeadLabel\">");
            writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.AddImages);
            writer.Write("</td></tr>\n");

            writer.Write("<tr><td colspan=\"2\" class=\"TableItem\">");

            // Empty unless a failed POST set m_ErrorMessage earlier in this request.
            writer.Write(FormatErrorMessage());

            writer.Write(string.Format("<label for=\"Title\">{0}</label>", Coding4Fun.Web.UI.Controls.Properties.Resources.Title));
            writer.Write("<br/>");
            writer.Write(string.Format("<input type=\"text\" class=\"TextBox FormInput\" id=\"Title\" name=\"Title\" value=\"{0}\" maxlength=\"250\" />", gallery != null ? gallery.Title : ""));
            writer.Write("<br/>");

            writer.Write(string.Format("<label for=\"File\">{0}</label>", Coding4Fun.Web.UI.Controls.Properties.Resources.File));
            writer.Write("<br/>");
            writer.Write(string.Format("<input type=\"file\" class=\"TextBox FormInput\" id=\"File\" name=\"File\" value=\"{0}\" />", gallery != null ? gallery.Title : ""));
            writer.Write("<br/>");

            writer.Write(string.Format("<input type=\"submit\" class=\"Button\" value=\"{0}\" />", Coding4Fun.Web.UI.Controls.Properties.Resources.Save));
            writer.Write("</td></tr>\n");

            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");
            writer.Write("</td></tr>\n");

            return true;
        }

        /// <summary>
        /// Writes the add-gallery form when gallery is null and the edit form otherwise, with the
        /// title, the description, and a role select whose posted value becomes AccessRoles. Always
        /// returns true.
        /// </summary>
        bool WriteEditForm(HtmlTextWriter writer, Coding4Fun.Web.Gallery.Gallery gallery)
        {
            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");
            writer.Write("</td></tr>\n");
            writer.Write("<tr class=\"TableHeadLabelRow\"><td align=\"left\" colspan=\"2\" class=\"TableHeadLabel\">");
            if (gallery == null)
                writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.AddGallery);
            else
                writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.EditGallery);
            writer.Write("</td></tr>\n");

            writer.Write("<tr><td colspan=\"2\" class=\"TableItem\">");

            writer.Write(FormatErrorMessage());

            writer.Write(string.Format("<label for=\"Title\">{0}</label>", Coding4Fun.Web.UI.Controls.Properties.Resources.Title));
            writer.Write("<br/>\n");
            // A new gallery's title box is pre-filled with the localized NewGallery text.
            writer.Write(string.Format("<input type=\"text\" class=\"TextBox FormInput\" maxlength=\"100\" name=\"Title\" id=\"Title\" value=\"{0}\" />", gallery != null ? gallery.Title : Coding4Fun.Web.UI.Controls.Properties.Resources.NewGallery));
            writer.Write("<br/>\n");

            writer.Write(string.Format("<label for=\"Description\">{0}</label>", Coding4Fun.Web.UI.Controls.Properties.Resources.Description));
            writer.Write("<br/>\n");
            // Literal braces in the JavaScript would be read by string.Format as placeholders, so
            // they are written as {1} and {2} and filled with "{" and "}". The handlers block the
            // < and > keys and trim the text to 990 characters.
            writer.Write(string.Format("<textarea name=\"Description\" id=\"Description\" rows=\"15\" cols=\"60\" onkeydown=\"var k=(event.which)?event.which:event.keyCode;if(k==60||k==62){1}return false;{2}else if(k==8||k==17){1}return true;{2}else{1}return;(this.value.length>=990);{2}\" onkeyup=\"if(this.value.length>990){1}this.value=this.value.substring(0,990){2}\" onmouseup=\"if(this.value.length>990){1}this.value=this.value.substring(0,990){2}\">{0}</textarea>", gallery != null ? gallery.Description : "", "{", "}"));
            writer.Write("<br/>\n");

            writer.Write(string.Format("<label for=\"AccessRoles\">{0}</label>", Coding4Fun.Web.UI.Controls.Properties.Resources.AccessRoles));
            writer.Write("<br/>\n");

            // Options come from every role the configured role provider knows about.
            string[] roles = Roles.Provider.GetAllRoles();

            writer.Write("<select class=\"TextBox FormInput\" id=\"AccessRoles\" name=\"AccessRoles\">");

            // A blank gallery stands in for null so the AccessRoles comparisons below can run; its
            // AccessRoles picks the "everyone" option.
            if (gallery == null)
                gallery = new Coding4Fun.Web.Gallery.Gallery();

            // The "*" option is selected when AccessRoles is "*" or empty; otherwise the option
            // equal to the stored role name is selected.
            writer.Write(string.Format("<option value=\"*\"{0}>{1}</option>", gallery.AccessRoles == "*" || string.IsNullOrEmpty(gallery.AccessRoles) ? "selected=\"selected\"" : "", Coding4Fun.Web.UI.Controls.Properties.Resources.Everyone));

            for (int i = 0; i < roles.Length; i++)
            {
                // The option value is the role name itself, while the visible text is its
                // localized name when a resource exists for it.
                writer.Write(string.Format("<option value=\"{0}\"{1}>{2}</option>", roles[i], gallery.AccessRoles == roles[i] ? "selected=\"selected\"" : "", GetLocalizedRoleName(roles[i])));
            }

            writer.Write("</select><br/>\n");
            writer.Write("<br/>\n");

            writer.Write(string.Format("<input type=\"submit\" class=\"Button\" value=\"{0}\" />", Coding4Fun.Web.UI.Controls.Properties.Resources.Save));
            writer.Write("</td></tr>\n");

            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");
            writer.Write("</td></tr>\n");

            return true;
        }

        /// <summary>
        /// Writes one gallery: a header with the admin upload link, a breadcrumb back to the list,
        /// then one row per image on the current page with a popup link, thumbnail, number and
        /// admin delete link, followed by the pager links.
        /// </summary>
        void WriteGallery(HtmlTextWriter writer, string title, GalleryImageCollection images)
        {
            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");

            if (HttpContext.Current.User.IsInRole(Gallery.AdminRole))
            {
                writer.Write(string.Format("<span style=\"float: {0};\">", m_FieldDir));
                // The link reuses the current gallery id from the query string and adds
                // action=add, the pair that OnLoad and Render treat as an upload.
                writer.Write(string.Format("<a href=\"?gallery={0}&amp;action=add\">", m_Request.QueryString["gallery"]));
                writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" align=\"middle\" />", m_ImageBasePath + m_UploadImageUrl, Coding4Fun.Web.UI.Controls.Properties.Resources.AddImages));
                writer.Write("</a></span>");
            }

            writer.Write("</td></tr>\n");
            writer.Write("<tr class=\"TableHeadLabelRow\"><td align=\"left\" class=\"TableHeadLabel\">");
            writer.Write(string.Format("{0}</td><td align=\"left\" class=\"TableHeadLabel\">{1}</td></tr>\n", Coding4Fun.Web.UI.Controls.Properties.Resources.Preview, Coding4Fun.Web.UI.Controls.Properties.Resources.Details));

            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            // The breadcrumb link "?" clears the query string, which makes Render show the gallery
            // list.
            writer.Write(string.Format("<span style=\"float: {0};\"><a href=\"?\">{1}</a> {2} {3}</span>", m_LabelDir, Coding4Fun.Web.UI.Controls.Properties.Resources.Gallery, m_BreadCrumbSeperatorSymbol, title));
            writer.Write("</td></tr>\n");

            if (images.Count == 0)
            {
                if (m_User.IsInRole(Gallery.AdminRole))
                {
                    // An admin opening an empty gallery is sent straight to the upload form;
                    // RawUrl already holds ?gallery=..., so appending &action=add gives the add
                    // request.
                    m_Response.Redirect(string.Format("{0}&action=add", m_Request.RawUrl));
                }
                else
                {
                    writer.Write("<tr><td class=\"TableItem\" width=\"260\" align=\"center\" valign=\"top\">");
                    writer.Write("<img src=\"" + m_GalleryImageBaseUrl + "nopic.gif");
                    writer.Write("\" class=\"");
                    writer.Write(GetCssClassFromImage(null));
                    writer.Write("\" alt=\"");
                    writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.NoPicsYet);
                    writer.Write("\" title=\"");
                    writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.NoPicsYet);
                    writer.Write("\" /></a>");
                    writer.Write("</td><td valign=\"top\">");
                    writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.NoPicsYet);
                    writer.Write("</td></tr>\n");
                }
            }

            // Get images.
            Pager<GalleryImage> pager = new Pager<GalleryImage>();
            // PageSize is set before the data source, and the rows are read back from
            // pager.DataSource rather than from images.
            pager.PageSize = m_PageSize;
            pager.DataSource = images;

            for (int i = 0; i < pager.DataSource.Count; i++)
            {
                writer.Write("<tr><td class=\"TableItem\" width=\"260\" align=\"center\" valign=\"top\">");
                writer.Write("<a href=\"javascript: var win = window.open('");
                writer.Write(m_GalleryImageBaseUrl);
                writer.Write(pager.DataSource[i].Url);
                writer.Write("', 'galleryImage', 'width=");

                // The popup is sized to the picture plus 20 pixels each way, with the longer side
                // capped at 800. For example, 1600x1200 gives a scale of 2 and a 820x620 window;
                // 900x1200 gives 1.5 and 620x820; 640x480 gives 660x500.
                if (pager.DataSource[i].Width > pager.DataSource[i].Height && pager.DataSource[i].Width > 800)
                {
                    double scaleFactor = pager.DataSource[i].Width / 800.0;

                    writer.Write((int)((pager.DataSource[i].Width / scaleFactor) + 20));
                    writer.Write(", height=");
                    writer.Write((int)((pager.DataSource[i].Height / scaleFactor) + 20));
                }
                else if (pager.DataSource[i].Height > pager.DataSource[i].Width && pager.DataSource[i].Height > 800)
                {
                    double scaleFactor = pager.DataSource[i].Height / 800.0;

                    writer.Write((int)((pager.DataSource[i].Width / scaleFactor) + 20));
                    writer.Write(", height=");
                    writer.Write((int)((pager.DataSource[i].Height / scaleFactor) + 20));
                }
                else
                {
                    // Also covers square pictures, since neither branch above applies when width
                    // equals height.
                    writer.Write(pager.DataSource[i].Width + 20);
                    writer.Write(", height=");
                    writer.Write(pager.DataSource[i].Height + 20);
                }

                writer.Write("');");
                writer.Write("\">");
                writer.Write("<img src=\"" + m_GalleryImageBaseUrl);
                writer.Write(pager.DataSource[i].ThumbnailUrl);
                writer.Write("\" class=\"");
                writer.Write(GetCssClassFromImage(pager.DataSource[i]));
                writer.Write("\" alt=\"");
                writer.Write(pager.DataSource[i].Title);
                writer.Write("\" title=\"");
                writer.Write(pager.DataSource[i].Title);
                writer.Write("\" /></a><br/><br/>");
                writer.Write("</td><td class=\"TableItem\" valign=\"top\">");
                writer.Write("<h3 class=\"GalleryTitle\">");
                writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.Image);
                writer.Write(" #");
                // Images are numbered from the pager's first position plus the row index, so
                // numbering continues across pages.
                writer.Write(pager.FirstToShow + i);
                writer.Write("</h3>");

                writer.Write(string.Format("<p>{0}</p>", pager.DataSource[i].Title));

                if (Page.User.IsInRole(Gallery.AdminRole))
                {
                    // The delete link carries the image Guid as i, which sends Render down the
                    // single-image delete branch.
                    writer.Write(string.Format(" <a href=\"?action=delete&amp;gallery={0}&amp;i={1}\">", m_Request.QueryString["gallery"], pager.DataSource[i].Guid));
                    writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" align=\"middle\" />", m_ImageBasePath + m_DeleteImageUrl, Coding4Fun.Web.UI.Controls.Properties.Resources.DelImage));
                    writer.Write("</a>");
                }

                writer.Write("</td></tr>\n");
            }

            writer.Write("<tr><td align=\"right\" colspan=\"2\" class=\"TableHead\">&nbsp;");
            writer.Write(pager.LinksToPages());
            writer.Write("&nbsp;</td></tr>\n");
        }

        /// <summary>
        /// Writes the list of galleries for the current page: a header with the admin add link,
        /// then for each gallery its first image's thumbnail (or a placeholder), title, description
        /// or empty note, image count, and admin edit and delete links.
        /// </summary>
        void WriteGalleryList(HtmlTextWriter writer, GalleryCollection galleries)
        {
            Pager<Coding4Fun.Web.Gallery.Gallery> pager = new Pager<Coding4Fun.Web.Gallery.Gallery>();
            pager.PageSize = m_GalleryPageSize;
            pager.DataSource = galleries;

            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">", m_LabelDir));
            writer.Write(DateTime.Now.ToLongDateString());
            writer.Write(" ");
            writer.Write(DateTime.Now.ToShortTimeString());
            writer.Write("</span>");

            if (HttpContext.Current.User.IsInRole(Gallery.AdminRole))
            {
                writer.Write(string.Format("<span style=\"float: {0};\">", m_FieldDir));
                writer.Write(" <a href=\"?action=add\">");
                writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" align=\"middle\" />", m_ImageBasePath + m_AddImageUrl, Coding4Fun.Web.UI.Controls.Properties.Resources.AddGallery));
                writer.Write("</a></span>");
            }

            writer.Write("</td></tr>\n");
            writer.Write("<tr class=\"TableHeadLabelRow\"><td align=\"left\" class=\"TableHeadLabel\">");
            writer.Write(string.Format("{0}</td><td align=\"left\" class=\"TableHeadLabel\">{1}</td></tr>\n", Coding4Fun.Web.UI.Controls.Properties.Resources.Preview, Coding4Fun.Web.UI.Controls.Properties.Resources.Details));

            writer.Write("<tr><td colspan=\"2\" class=\"TableHead\">");
            writer.Write(string.Format("<span style=\"float: {0};\">{1}</span>", m_LabelDir, Coding4Fun.Web.UI.Controls.Properties.Resources.Gallery));
            writer.Write("</td></tr>\n");

            for (int i = 0; i < pager.DataSource.Count; i++)
            {
                // Same Guid format that Render compares against the gallery query value.
                string id = pager.DataSource[i].Guid.ToString("D");

                writer.Write("<tr><td class=\"TableItem\" width=\"260\" align=\"center\" valign=\"top\">");

                // Only galleries with images get a link on their thumbnail; the first image in the
                // collection serves as the cover.
                if (pager.DataSource[i].Images.Count > 0)
                {
                    writer.Write("<a href=\"?gallery=");
                    writer.Write(id);
                    writer.Write("\">");
                    writer.Write("<img src=\"" + m_GalleryImageBaseUrl);
                    writer.Write(pager.DataSource[i].Images[0].ThumbnailUrl);
                    writer.Write("\" class=\"");
                    writer.Write(GetCssClassFromImage(pager.DataSource[i].Images[0]));
                    writer.Write("\" alt=\"");
                    writer.Write(pager.DataSource[i].Title);
                    writer.Write("\" /></a><br/><br/>");
                }
                else
                {
                    writer.Write("<img src=\"" + m_GalleryImageBaseUrl);
                    writer.Write("nopic.gif");
                    writer.Write("\" class=\"");
                    writer.Write(GetCssClassFromImage(null));
                    writer.Write("\" alt=\"");
                    writer.Write(Coding4Fun.Web.UI.Controls.Properties.Resources.NoPicsYet);
                    writer.Write("\" /><br/><br/>");
                }
                writer.Write("</td><td class=\"TableItem\" valign=\"top\">");
                writer.Write("<h3 class=\"GalleryTitle\">");
                writer.Write(pager.DataSource[i].Title);
                writer.Write("</h3>");

                if (pager.DataSource[i].Images.Count == 0)
                {
                    writer.Write(string.Format("<p>{0}</p>", Coding4Fun.Web.UI.Controls.Properties.Resources.NoPicsYet));

                    if (m_User.IsInRole(Gallery.AdminRole))
                    {
                        writer.Write("<p>");
                        // The localized text is a format string whose placeholder receives the
                        // add-image URL for this gallery.
                        writer.Write(string.Format(Coding4Fun.Web.UI.Controls.Properties.Resources.ClickHereToAddImages, string.Format("?gallery={0}&amp;action=add", id)));
                        writer.Write("</p>");
                    }
                }
                else
                {
                    writer.Write(string.Format("<p>{0}</p>", pager.DataSource[i].Description));
                    writer.Write("<p>");
                    // The localized text is a format string filled with the number of images.
                    writer.Write(string.Format(Coding4Fun.Web.UI.Controls.Properties.Resources.NumberOfImages, pager.DataSource[i].Images.Count));
                    writer.Write("</p>");
                }

                if (m_User.IsInRole(Gallery.AdminRole))
                {
                    writer.Write(string.Format("<span style=\"float: {0};\">", m_FieldDir));
                    writer.Write(string.Format(" <a href=\"?action=edit&amp;gallery={0}\">", id));
                    writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" align=\"middle\" />", m_ImageBasePath + m_EditImageUrl, Coding4Fun.Web.UI.Controls.Properties.Resources.EditGallery));
                    writer.Write("</a>");
                    // No i parameter here, so Render deletes the whole gallery.
                    writer.Write(string.Format(" <a href=\"?action=delete&amp;gallery={0}\">", id));
                    writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" align=\"middle\" />", m_ImageBasePath + m_DeleteImageUrl, Coding4Fun.Web.UI.Controls.Properties.Resources.DelGallery));
                    writer.Write("</a>");
                    writer.Write("</span>");
                }

                writer.Write("</td></tr>\n");
            }

            writer.Write("<tr><td colspan=\"2\" align=\"right\" class=\"TableHead\">&nbsp;");
            writer.Write(pager.LinksToPages());
            writer.Write("&nbsp;</td></tr>\n");
        }

        /// <summary>
        /// Builds the CSS classes for a thumbnail: "GalleryImage" plus an orientation class, with a
        /// _Widescreen suffix for widescreen images. For example, null gives "GalleryImage
        /// Landscape", and a widescreen portrait image gives "GalleryImage Portrait_Widescreen".
        /// </summary>
        string GetCssClassFromImage(GalleryImage image)
        {
            string cssClass = "GalleryImage";

            if (image == null || image.IsLandscape)
            {
                cssClass += " Landscape";
            }
            else
            {
                cssClass += " Portrait";
            }

            if (image != null && image.IsWidescreen)
            {
                cssClass += "_Widescreen";
            }

            return cssClass;
        }

        /// <summary>
        /// Looks up a role name as a resource key in the control's own resources, creating the
        /// shared ResourceManager on first use. When no resource is found, the role name itself is
        /// returned.
        /// </summary>
        string GetLocalizedRoleName(string roleName)
        {
            if (m_ResourceManager == null)
            {
                string resourceSource = "Coding4Fun.Web.UI.Controls.Properties.Resources";
                Assembly resourceAssembly = Assembly.GetExecutingAssembly();

                m_ResourceManager = new ResourceManager(resourceSource, resourceAssembly);
            }

            string translatedString = m_ResourceManager.GetString(roleName);

            if (translatedString != null)
            {
                return translatedString;
            }
            else
            {
                return roleName;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no error, so the form writers can write its result
        /// unconditionally; otherwise it wraps the message in a red div under the localized
        /// heading.
        /// </summary>
        private string FormatErrorMessage()
        {
            if (string.IsNullOrEmpty(m_ErrorMessage))
            {
                return string.Empty;
            }
            else
            {
                return string.Format("<div style=\"color: red;\">{0}" +
                    "<ul><li style=\"color: red;\">{1}</li></ul></div>", Resources.FollowingErrorsOccurred, m_ErrorMessage);
            }
        }
    }
}
