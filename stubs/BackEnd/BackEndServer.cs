// Stand-in for the vendor's web back end (the hosts of BackendConstants and AppUrls.CommonUrl) and its licence server
// (EntitlementClient's <EntitlementsUrl>/init, validate, activate, activate/trial): HTTP on 127.0.0.1 only.
// Requests are matched by the path part of those URLs, so pointing a URL's host at BaseUrl is all a caller needs:
//  - licence endpoints: always refused (403, empty body, which the clients read as no answer);
//  - a POST whose JSON names a pageID (EntitlementController.GetUrl): the address of that page, built from what was posted;
//  - a POST whose JSON names a service (the hints and toaster content, Utils.GetRequest): the file <folder>/<path>/<service>.<type>,
//    else 404;
//  - uploads (bug report, TUDs, uninstall and install records; any other POST to a path with no file, as telemetry):
//    stored under <folder>/uploads/<endpoint>/;
//  - anything else: the file <folder>/<path> (update packages, TUD ini/cab, setups, defs), else 404.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackEnd
{
    public class BackEndServer : IDisposable
    {
        #region Constants

        /// <summary>
        /// The folder under the served folder that holds the stored uploads, one sub folder per endpoint.
        /// </summary>
        public const string UploadsFolder = "uploads";

        // The endpoints EntitlementClient posts to, below EntitlementsUrl.
        private static readonly string[] LicencePaths = { "/init", "/validate", "/activate", "/activate/trial" };

        // The path parts of BackendConstants.BugReport_URL, TUD_Upload_URL, Uninstall_Record_URL and Install_Record_URL
        // (the install record comes as a query with no body).
        private static readonly string[] UploadPaths =
        {
            "/__svc/sbv/ProductBugReport.ashx", "/__svc/sbv/TUDInsert.ashx", "/__svc/sbv/Uninstall.ashx", "/__svc/installer/record.aspx"
        };

        // The path part of BackendConstants.WebUpdate_Redirect_URL: the page that GetUrl's answer points at.
        private const string PagePath = "/redirect/process.aspx";

        #endregion

        #region Fields

        private readonly string folder;
        private readonly int port;
        private readonly object uploadLock = new object();
        private HttpListener listener;
        private Thread thread;

        #endregion

        public BackEndServer(string folder, int port = 0)
        {
            this.folder = Path.GetFullPath(folder);
            this.port = port;
        }

        #region Properties

        public string Folder => folder;

        public string UploadsPath => Path.Combine(folder, UploadsFolder);

        /// <summary>
        /// http://127.0.0.1:port/ once started.
        /// </summary>
        public string BaseUrl { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Starts listening on the given port, or on a free one, and returns the base URL.
        /// </summary>
        public string Start()
        {
            for (int attempt = 0; listener == null; attempt++)
            {
                int listenPort = port != 0 ? port : GetFreePort();
                HttpListener newListener = new HttpListener();
                newListener.Prefixes.Add("http://127.0.0.1:" + listenPort + "/");
                try
                {
                    newListener.Start();
                    listener = newListener;
                    BaseUrl = "http://127.0.0.1:" + listenPort + "/";
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    newListener.Close();
                }
            }
            thread = new Thread(() => Listen(listener)) { IsBackground = true, Name = "BackEnd" };
            thread.Start();
            return BaseUrl;
        }

        public void Stop()
        {
            HttpListener oldListener = listener;
            listener = null;
            if (oldListener != null)
            {
                oldListener.Close();
                thread.Join();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private static int GetFreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int freePort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return freePort;
        }

        private void Listen(HttpListener httpListener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = httpListener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Stop
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimEnd('/');
                byte[] body;
                using (MemoryStream buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                bool isPost = request.HttpMethod == "POST";
                string file = Path.Combine(folder, path.TrimStart('/'));

                if (LicencePaths.Any(p => path.EndsWith(p, StringComparison.OrdinalIgnoreCase)))
                {
                    Reply(response, 403, null);
                    return;
                }
                JObject posted = isPost ? Parse(body) : null;
                string page = posted != null ? GetPageAddress(request, posted) : null;
                if (page != null)
                {
                    Reply(response, 200, Encoding.UTF8.GetBytes(page));
                    return;
                }
                if (posted?.Property("service", StringComparison.OrdinalIgnoreCase) != null)
                {
                    // the content of that service and type
                    string content = Path.Combine(file, posted.GetValue("service", StringComparison.OrdinalIgnoreCase) + "." + posted.GetValue("type", StringComparison.OrdinalIgnoreCase));
                    Reply(response, File.Exists(content) ? 200 : 404, File.Exists(content) ? File.ReadAllBytes(content) : null);
                    return;
                }
                if (UploadPaths.Contains(path, StringComparer.OrdinalIgnoreCase) || (isPost && !File.Exists(file)))
                {
                    StoreUpload(path, request.Url.Query.TrimStart('?'), body);
                    Reply(response, 200, null);
                    return;
                }
                Reply(response, File.Exists(file) ? 200 : 404, File.Exists(file) ? File.ReadAllBytes(file) : null);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("BackEnd: " + request.Url + ": " + ex.Message);
                try
                {
                    Reply(response, 500, null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The posted JSON object; null when the body is none
        /// </summary>
        private static JObject Parse(byte[] body)
        {
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(body));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// GetUrl posts {ePID, brandID, pageID, serial, pversion, platform}: the answer is the redirect page's address
        /// on this server, with every posted field as a query parameter. Null when the body names no page.
        /// </summary>
        private static string GetPageAddress(HttpListenerRequest request, JObject posted)
        {
            if (posted.Property("pageID", StringComparison.OrdinalIgnoreCase) == null)
            {
                return null;
            }
            var fields = posted.Properties().Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value.ToString()));
            return request.Url.GetLeftPart(UriPartial.Authority) + PagePath + "?" + string.Join("&", fields);
        }

        /// <summary>
        /// Stores the body as uploads/(last path segment)/NNNN.txt, and the query, when there is one, as NNNN.query.txt.
        /// </summary>
        private void StoreUpload(string path, string query, byte[] body)
        {
            string endpointFolder = Path.Combine(UploadsPath, Path.GetFileName(path));
            lock (uploadLock)
            {
                Directory.CreateDirectory(endpointFolder);
                int number = 1;
                while (File.Exists(Path.Combine(endpointFolder, number.ToString("D4") + ".txt")))
                {
                    number++;
                }
                string stem = Path.Combine(endpointFolder, number.ToString("D4"));
                if (query.Length > 0)
                {
                    File.WriteAllText(stem + ".query.txt", Uri.UnescapeDataString(query));
                }
                File.WriteAllBytes(stem + ".txt", body);
            }
        }

        private static void Reply(HttpListenerResponse response, int status, byte[] data)
        {
            response.StatusCode = status;
            response.ContentLength64 = data == null ? 0 : data.Length;
            if (data != null)
            {
                response.OutputStream.Write(data, 0, data.Length);
            }
            response.Close();
        }

        #endregion
    }
}
