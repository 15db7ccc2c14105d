// Stands in for Microsoft Graph's drive API and the Microsoft sign-in, served on 127.0.0.1 over a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OneDriveStub
{
    public class GraphServer : IDisposable
    {
        readonly string root;
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly HashSet<string> codes = new HashSet<string>(), tokens = new HashSet<string>();
        readonly Dictionary<string, string[]> sessions = new Dictionary<string, string[]>();
        string baseUrl;

        public GraphServer(string folder)
        {
            root = Path.GetFullPath(folder);
            Directory.CreateDirectory(root);
            if (File.Exists(TokenFile))
                tokens.UnionWith(File.ReadAllLines(TokenFile));
        }

        // Issued tokens outlive a restart, as Graph's do.
        string TokenFile => root + ".tokens";

        public string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            Task.Run(Loop);
            return baseUrl;
        }

        public void Dispose()
        {
            listener.Close();
            lock (gate)
                foreach (var s in sessions.Values)
                    File.Delete(s[1]);
        }

        async Task Loop()
        {
            try
            {
                while (true)
                {
                    var ctx = await listener.GetContextAsync();
                    _ = Task.Run(() => Serve(ctx));
                }
            }
            catch (Exception)
            {
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                Handle(ctx.Request, ctx.Response);
            }
            catch (Exception)
            {
                ctx.Response.Abort();
            }
        }

        void Handle(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = string.Join("/", req.RawUrl.Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries));
            string route = req.HttpMethod + " " + path;
            Match m;
            if (route == "GET common/oauth2/v2.0/authorize")
            {
                // The code is issued at once with no sign-in page, and client_id and scope are not
                // read, whereas the Microsoft sign-in makes the user authenticate before it
                // redirects.
                string code = Guid.NewGuid().ToString("N"), state = req.QueryString["state"];
                lock (gate)
                    codes.Add(code);
                res.StatusCode = 302;
                res.RedirectLocation = req.QueryString["redirect_uri"] + "?code=" + code + (state == null ? "" : "&state=" + Uri.EscapeDataString(state));
                res.Close();
            }
            else if (route == "POST common/oauth2/v2.0/token")
            {
                // Only the code field of the form is read here, and grant_type, client_id and
                // redirect_uri are ignored, whereas the Microsoft token endpoint checks those
                // fields.
                string code = System.Web.HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd())["code"] ?? "", token = Guid.NewGuid().ToString("N");
                lock (gate)
                    if (codes.Remove(code))
                    {
                        // Tokens here never expire despite the expires_in sent back, whereas Graph
                        // access tokens stop working once that time has passed.
                        tokens.Add("Bearer " + token);
                        File.AppendAllText(TokenFile, "Bearer " + token + "\n");
                    }
                    else
                        token = null;
                if (token == null)
                    Send(res, 400, new JObject { ["error"] = "invalid_grant" });
                else
                    Send(res, 200, new JObject { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600 });
            }
            else if ((m = Regex.Match(route, "^GET (download|share)/([^/]+)$")).Success && File.Exists(Resolve(m.Groups[2].Value)))
            {
                using (var file = File.OpenRead(Resolve(m.Groups[2].Value)))
                {
                    res.ContentLength64 = file.Length;
                    file.CopyTo(res.OutputStream);
                }
                res.Close();
            }
            else if ((m = Regex.Match(route, "^PUT upload/([^/]+)$")).Success)
                Upload(req, res, m.Groups[1].Value);
            else if (path.StartsWith("v1.0/"))
            {
                bool known;
                lock (gate)
                    known = tokens.Contains(req.Headers["Authorization"] ?? "");
                if (!known)
                    Send(res, 401, new JObject { ["error"] = new JObject { ["code"] = "InvalidAuthenticationToken" } });
                else
                    Drive(req, res, route);
            }
            else
                Send(res, 404, null);
        }

        void Drive(HttpListenerRequest req, HttpListenerResponse res, string route)
        {
            Match m;
            if (route == "GET v1.0/me/drive")
            {
                long used = SizeOf(root);
                Send(res, 200, new JObject
                {
                    ["owner"] = new JObject { ["user"] = new JObject { ["displayName"] = Environment.UserName, ["email"] = Environment.UserName + "@onedrive" } },
                    ["quota"] = new JObject { ["used"] = used, ["total"] = used + new DriveInfo(root).AvailableFreeSpace }
                });
            }
            else if ((m = Regex.Match(route, @"^GET v1\.0/me/drive/(root|items/([^/]+))/children$")).Success && Directory.Exists(Resolve(m.Groups[2].Success ? m.Groups[2].Value : "root")))
            {
                string dir = Resolve(m.Groups[2].Success ? m.Groups[2].Value : "root");
                // Every child comes back in one response with no @odata.nextLink, whereas Graph
                // pages the children of large folders.
                var items = Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal)
                    .Concat(Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)).Select(Item);
                Send(res, 200, new JObject { ["value"] = new JArray(items) });
            }
            else if ((m = Regex.Match(route, @"^POST v1\.0/me/drive/items/([^/]+):/([^/]+):/createUploadSession$")).Success && Directory.Exists(Resolve(m.Groups[1].Value)))
            {
                string session = Guid.NewGuid().ToString("N");
                lock (gate)
                    sessions[session] = new[] { Path.Combine(Resolve(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value)), Path.GetTempFileName() };
                Send(res, 200, new JObject { ["uploadUrl"] = baseUrl + "upload/" + session, ["expirationDateTime"] = DateTime.UtcNow.AddDays(1).ToString("o") });
            }
            else if ((m = Regex.Match(route, @"^POST v1\.0/me/drive/items/([^/]+)/createLink$")).Success && Path.Exists(Resolve(m.Groups[1].Value)))
                Send(res, 200, new JObject { ["link"] = new JObject { ["type"] = "view", ["webUrl"] = baseUrl + "share/" + m.Groups[1].Value } });
            else if ((m = Regex.Match(route, @"^DELETE v1\.0/me/drive/items/([^/]+)$")).Success && m.Groups[1].Value != "root" && Path.Exists(Resolve(m.Groups[1].Value)))
            {
                // Items are removed for good here, whereas Graph moves deleted items to the
                // recycle bin.
                string target = Resolve(m.Groups[1].Value);
                if (Directory.Exists(target))
                    Directory.Delete(target, true);
                else
                    File.Delete(target);
                Send(res, 204, null);
            }
            else
                Send(res, 404, null);
        }

        void Upload(HttpListenerRequest req, HttpListenerResponse res, string session)
        {
            string[] s;
            lock (gate)
                sessions.TryGetValue(session, out s);
            if (s == null)
            {
                Send(res, 404, null);
                return;
            }
            lock (s)
            {
                string range = req.Headers["Content-Range"];
                var m = Regex.Match(range ?? "", @"^bytes (\d+)-(\d+)/(\d+)$");
                // A PUT with no Content-Range is taken as the whole file from offset 0, whereas
                // Graph requires that header on each fragment.
                if (range != null && !m.Success || (range == null ? 0 : long.Parse(m.Groups[1].Value)) != new FileInfo(s[1]).Length)
                {
                    Send(res, 416, null);
                    return;
                }
                using (var file = new FileStream(s[1], FileMode.Append))
                    req.InputStream.CopyTo(file);
                long received = new FileInfo(s[1]).Length;
                if (range != null && received < long.Parse(m.Groups[3].Value))
                {
                    Send(res, 202, new JObject { ["nextExpectedRanges"] = new JArray(received + "-") });
                    return;
                }
                File.Move(s[1], s[0], true);
                lock (gate)
                    sessions.Remove(session);
                Send(res, 201, Item(s[0]));
            }
        }

        JObject Item(string full)
        {
            var item = new JObject { ["id"] = Id(full), ["name"] = Path.GetFileName(full) };
            if (Directory.Exists(full))
            {
                item["size"] = SizeOf(full);
                item["folder"] = new JObject { ["childCount"] = Directory.GetFileSystemEntries(full).Length };
            }
            else
            {
                item["size"] = new FileInfo(full).Length;
                item["file"] = new JObject { ["mimeType"] = Mime(full) };
                item["@microsoft.graph.downloadUrl"] = baseUrl + "download/" + Id(full);
            }
            item["parentReference"] = new JObject { ["id"] = Id(Path.GetDirectoryName(full)) };
            return item;
        }

        string Id(string full)
        {
            string rel = Path.GetRelativePath(root, full).Replace('\\', '/');
            return rel == "." ? "root" : Convert.ToHexString(Encoding.UTF8.GetBytes(rel));
        }

        string Resolve(string id)
        {
            if (id == "root")
                return root;
            try
            {
                string full = Path.GetFullPath(Path.Combine(root, Encoding.UTF8.GetString(Convert.FromHexString(id))));
                return full.StartsWith(root + Path.DirectorySeparatorChar) ? full : "";
            }
            catch (FormatException)
            {
                return "";
            }
        }

        static long SizeOf(string dir) => new DirectoryInfo(dir).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);

        static string Mime(string file) => Path.GetExtension(file).ToLowerInvariant() switch
        {
            ".txt" => "text/plain",
            ".htm" or ".html" => "text/html",
            ".json" => "application/json",
            ".pdf" => "application/pdf",
            ".zip" => "application/zip",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".gif" => "image/gif",
            ".mp3" => "audio/mpeg",
            ".mp4" => "video/mp4",
            _ => "application/octet-stream"
        };

        static void Send(HttpListenerResponse res, int status, JToken body)
        {
            res.StatusCode = status;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                res.ContentType = "application/json";
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
            }
            res.Close();
        }
    }
}
