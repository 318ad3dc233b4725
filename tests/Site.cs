/*
 * Copies the site folder into a temporary directory and moves its database connection to a free
 * port. It then starts the run script with SITE and PORT set and polls until Login.aspx answers.
 * After that, it hosts the same copy in-process through ApplicationHost, so SiteRunner can call
 * the libraries with a chosen user. Browser keeps cookies, sees redirects as they come and posts
 * forms with the page's hidden fields. SiteCollection binds one Site to the "site" collection,
 * which keeps one shared instance alive until its tests end and then disposes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    /// <summary>
    /// A fresh copy of the site started by ./run (SQL Server stand-in, FastCGI, nginx) on free ports,
    /// ended when the tests are done; and the same site hosted in-process for calls of the libraries.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Browser logs in with these and asserts the redirect, so the copied site must accept
        /// them.
        /// </summary>
        public const string Admin = "admin", AdminPassword = "Admin#2026";
        public readonly string Root;
        public readonly string BaseUrl;
        readonly Process m_Run;
        readonly SiteRunner m_Runner;

        public Site()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            // Parent directories are climbed from the test output directory until the project file
            // is found.
            while (!File.Exists(Path.Combine(repo, "Coding4Fun.Web.csproj")))
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Root = Path.Combine(Path.GetTempPath(), "c4f-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(repo, "site"), Root);
            string config = Path.Combine(Root, "Web.config");
            // The fixed port in the connection string is replaced with a free one. The text must
            // match exactly, or the file stays as it was.
            File.WriteAllText(config, File.ReadAllText(config).Replace("Server=127.0.0.1,14330", "Server=127.0.0.1," + FreePort()));
            // The freshly built assemblies are copied into the site's bin, overwriting, so the
            // site runs them and the in-process host can load SiteRunner.
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(dll, Path.Combine(Root, "bin", Path.GetFileName(dll)), true);

            int port = FreePort();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            var start = new ProcessStartInfo("bash", Path.Combine(repo, "run")) { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["SITE"] = Root;
            start.EnvironmentVariables["PORT"] = port.ToString();
            m_Run = Process.Start(start);
            // An empty handler plus BeginOutputReadLine keeps draining the redirected output, so
            // the child does not block on a full pipe.
            m_Run.OutputDataReceived += (s, e) => { };
            m_Run.BeginOutputReadLine();
            // Polls once a second for up to three minutes, and stops early if the run script has
            // exited.
            var until = DateTime.Now.AddMinutes(3);
            while (!Answers())
            {
                if (DateTime.Now > until || m_Run.HasExited)
                    throw new Exception("the site did not start");
                System.Threading.Thread.Sleep(1000);
            }
            m_Runner = (SiteRunner)ApplicationHost.CreateApplicationHost(typeof(SiteRunner), "/", Root);
        }

        bool Answers()
        {
            try
            {
                // A refused connection surfaces through .Result as an AggregateException and
                // counts as not ready, and so does any status other than 200.
                return new Browser(this).Get("Login.aspx").StatusCode == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // TERM is sent to the run script, which then gets up to 30 seconds to stop before its
            // copy is deleted.
            Process.Start("kill", "-TERM " + m_Run.Id).WaitForExit();
            m_Run.WaitForExit(30000);
            Directory.Delete(Root, true);
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            // .sqlite files and Gallery_ directories are skipped, so the copy starts without them.
            foreach (string file in Directory.GetFiles(from))
                if (!file.EndsWith(".sqlite"))
                    File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                if (!Path.GetFileName(dir).StartsWith("Gallery_"))
                    Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Runs the action inside the hosted site as the given user (null: anonymous).</summary>
        public void As(string user, Action action)
        {
            // Run executes in the hosted application domain and returns any exception as text,
            // which Assert shows as its message.
            string failure = m_Runner.Run(user, action);
            Assert.True(failure == null, failure);
        }

        /// <summary>Creates a member through the membership provider, with the given roles.</summary>
        public void CreateMember(string name, string password, params string[] roles)
        {
            m_Runner.CreateMember(name, password, roles);
        }
    }

    public sealed class SiteRunner : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // A null lease keeps the remote SiteRunner alive for as long as the fixture uses it.
            return null;
        }

        public string Run(string user, Action action)
        {
            try
            {
                // Each call gets a fresh context. A null user becomes an empty name, which
                // GenericIdentity treats as unauthenticated, and RolePrincipal makes role checks
                // use this identity.
                var context = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
                context.User = new RolePrincipal(new GenericIdentity(user ?? ""));
                HttpContext.Current = context;
                action();
                return null;
            }
            catch (Exception e)
            {
                return e.ToString();
            }
            finally
            {
                // Cleared in finally so no user carries over to the next call.
                HttpContext.Current = null;
            }
        }

        public void CreateMember(string name, string password, string[] roles)
        {
            Membership.CreateUser(name, password, name + "@example.org");
            if (roles.Length > 0)
                Roles.AddUserToRoles(name, roles);
        }
    }

    /// <summary>A browser session on the site: cookies kept, redirects not followed.</summary>
    public sealed class Browser
    {
        readonly HttpClient m_Client;
        readonly Site m_Site;

        public Browser(Site site, string user = null, string password = null)
        {
            m_Site = site;
            // Automatic redirects are off so tests see 302 Found themselves. The cookie container
            // holds the login session.
            m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
            if (user != null)
            {
                var answer = Post("Login.aspx", "Login.aspx", new Dictionary<string, string> { { "Login$UserName", user }, { "Login$Password", password }, { "Login$LoginButton", "Log In" } });
                Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
            }
        }

        public HttpResponseMessage Get(string url)
        {
            return m_Client.GetAsync(m_Site.BaseUrl + url).Result;
        }

        public string Page(string url)
        {
            var answer = Get(url);
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            return answer.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts a form as a browser does: the hidden fields of the page first shown, then the given fields.</summary>
        public HttpResponseMessage Post(string formUrl, string url, Dictionary<string, string> fields, HttpContent file = null, string fileName = null)
        {
            var values = new List<KeyValuePair<string, string>>();
            if (formUrl != null)
                foreach (Match m in Regex.Matches(Page(formUrl), "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                    values.Add(new KeyValuePair<string, string>(m.Groups[1].Value, HttpUtility.HtmlDecode(m.Groups[2].Value)));
            values.AddRange(fields);
            HttpContent content = new FormUrlEncodedContent(values);
            if (file != null)
            {
                // With a file, every value becomes a string part and the file is sent as "File".
                // The default name is upload.png for image/png and upload.jpg otherwise.
                var multipart = new MultipartFormDataContent();
                foreach (var value in values)
                    multipart.Add(new StringContent(value.Value), value.Key);
                multipart.Add(file, "File", fileName ?? "upload" + (file.Headers.ContentType.MediaType == "image/png" ? ".png" : ".jpg"));
                content = multipart;
            }
            return m_Client.PostAsync(m_Site.BaseUrl + url, content).Result;
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
