/*
 * Works against the Microsoft Graph REST API for OneDrive through one shared HttpClient and one
 * Service object. GetService either reuses an unexpired access token from
 * Application.Current.Properties or opens the browser sign-in page. InitiateService trades the
 * code that comes back for a token and stores it with its expiry. Later calls add that token as a
 * Bearer header through Request and report outcomes through callbacks. Uploads and downloads keep
 * their token source in Transfer for CancelRequest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CloudMaster.OneDrive.ViewControllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace CloudMaster.OneDrive
{
    public class Service
    {
        const string ClientId = "ONEDRIVE_CLIENT_ID";
        const string RedirectUri = "cloudmaster://auth";
        /// <summary>
        /// Each upload piece is 3,276,800 bytes, ten times 327,680 (320 KiB); Graph upload sessions
        /// take pieces in multiples of 320 KiB.
        /// </summary>
        const int ChunkSize = 327680 * 10;
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// GetService returns this one object, so every caller shares Token and Transfer.
        /// </summary>
        public static Service Instance { get; } = new Service();
        string Token;
        CancellationTokenSource Transfer;

        /// <summary>
        /// Read on every use. Paths are appended directly, so a value set in the environment must
        /// end with a slash.
        /// </summary>
        static string GraphUrl => Environment.GetEnvironmentVariable("ONEDRIVE_GRAPH_URL") ?? "https://graph.microsoft.com/";
        static string LoginUrl => Environment.GetEnvironmentVariable("ONEDRIVE_LOGIN_URL") ?? "https://login.microsoftonline.com/common/oauth2/v2.0/";

        /// <summary>
        /// Returns at once either way. Without a valid token, the returned Service has a null Token
        /// until InitiateService succeeds and GetService runs again.
        /// </summary>
        public static Task<Service> GetService()
        {
            var properties = Application.Current.Properties;
            // A missing or unparsable expiry counts as expired. A token saved with expires_in 3600
            // is reused for one hour from when it was saved.
            if (properties.ContainsKey("OneDriveToken") && properties.ContainsKey("OneDriveTokenExp")
                && DateTimeOffset.TryParse(properties["OneDriveTokenExp"].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset expiry)
                && expiry > DateTimeOffset.UtcNow)
            {
                Instance.Token = properties["OneDriveToken"].ToString();
                return Task.FromResult(Instance);
            }
            Instance.Token = null;
            Device.OpenUri(new Uri(LoginUrl + "authorize?client_id=" + ClientId + "&scope=" + Uri.EscapeDataString("files.readwrite user.read")
                + "&response_type=code&redirect_uri=" + Uri.EscapeDataString(RedirectUri)));
            return Task.FromResult(Instance);
        }

        /// <summary>
        /// A non-success status, unparsable JSON or a missing expires_in gives false.
        /// </summary>
        public async Task<bool> InitiateService(string code)
        {
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["client_id"] = ClientId,
                    ["redirect_uri"] = RedirectUri,
                    ["code"] = code,
                    ["grant_type"] = "authorization_code"
                });
                var response = await client.PostAsync(LoginUrl + "token", form);
                if (!response.IsSuccessStatusCode)
                    return false;
                var json = JObject.Parse(await response.Content.ReadAsStringAsync());
                Application.Current.Properties["OneDriveToken"] = (string)json["access_token"];
                // Written in round-trip form with a trailing Z, so GetService's TryParse reads
                // back the same instant; expires_in 3600 stores a time one hour ahead.
                Application.Current.Properties["OneDriveTokenExp"] = DateTime.UtcNow.AddSeconds((double)json["expires_in"]).ToString("o");
                await Application.Current.SavePropertiesAsync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// path is appended to the Graph base address. space becomes {quota.used, quota.total} and
        /// user becomes {displayName, email} of owner.user. A failed request or a missing quota or
        /// owner object gives null for both.
        /// </summary>
        public async Task GetSpaceAllocation(string path, IInitCallBackService callBack)
        {
            long[] space;
            string[] user;
            try
            {
                var json = JObject.Parse(await GetString(path));
                space = new long[] { (long)json["quota"]["used"], (long)json["quota"]["total"] };
                user = new string[] { (string)json["owner"]["user"]["displayName"], (string)json["owner"]["user"]["email"] };
            }
            catch (Exception)
            {
                space = null;
                user = null;
            }
            // Outside the try, so an exception thrown by the callback is not turned into a null
            // result.
            callBack.OneDriveInitServiceResult(space, user);
        }

        public async void GetDirectory(string path, ICallBackService callBack)
        {
            Models.OneDrive.Mdirectory md;
            try
            {
                md = JsonConvert.DeserializeObject<Models.OneDrive.Mdirectory>(await GetString(path));
            }
            catch (Exception)
            {
                md = null;
            }
            if (md != null)
                callBack.OnServiceActionCompletion(md);
            else
                callBack.IsActionCompletedSuccessfully(false);
        }

        public async void UploadLargeFile(string file, string parentId, ICallBackService callBack, CancellationToken token)
        {
            // Linked to the caller's token, so either that token or CancelRequest can stop the
            // transfer; each new transfer overwrites Transfer.
            var cts = Transfer = CancellationTokenSource.CreateLinkedTokenSource(token);
            bool done;
            try
            {
                // Opens a session for the escaped file name in folder parentId; the pieces then go
                // to uploadUrl without the Bearer header.
                var request = Request(HttpMethod.Post, "v1.0/me/drive/items/" + parentId + ":/" + Uri.EscapeDataString(Path.GetFileName(file)) + ":/createUploadSession");
                var response = await client.SendAsync(request, cts.Token);
                response.EnsureSuccessStatusCode();
                string uploadUrl = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["uploadUrl"];
                using (var stream = File.OpenRead(file))
                {
                    long total = stream.Length, sent = 0;
                    var buffer = new byte[ChunkSize];
                    // A do-while, so an empty file still sends one zero-length piece. Example: a
                    // 7,000,000-byte file goes up as 3,276,800, 3,276,800 and 446,400 bytes,
                    // covering 0-3276799, 3276800-6553599 and 6553600-6999999.
                    do
                    {
                        int count = (int)Math.Min(ChunkSize, total - sent);
                        // Fills the whole count or throws at end of stream, so a file that shrinks
                        // meanwhile fails the upload.
                        await stream.ReadExactlyAsync(buffer, 0, count, cts.Token);
                        var content = new ByteArrayContent(buffer, 0, count);
                        // An empty file gets no Content-Range, because a range from 0 to -1 cannot
                        // be built.
                        if (total > 0)
                            content.Headers.ContentRange = new ContentRangeHeaderValue(sent, sent + count - 1, total);
                        (await client.PutAsync(uploadUrl, content, cts.Token)).EnsureSuccessStatusCode();
                        sent += count;
                        callBack.OnProgressChanged(new long[] { sent, total });
                    }
                    while (sent < total);
                }
                done = true;
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                return;
            }
            catch (Exception)
            {
                done = false;
            }
            callBack.IsActionCompletedSuccessfully(done);
        }

        /// <summary>
        /// Writes to name in the Personal folder, replacing any file of that name. No token is
        /// sent, so url must work without one, as a Graph download address does.
        /// </summary>
        public async void DownLoadFileAsync(string url, long size, ICallBackService callBack, string name, CancellationToken token)
        {
            var cts = Transfer = CancellationTokenSource.CreateLinkedTokenSource(token);
            string target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name);
            bool done;
            try
            {
                using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    response.EnsureSuccessStatusCode();
                    using (var source = new DownLoadProgress(await response.Content.ReadAsStreamAsync(cts.Token), size, callBack))
                    using (var stream = File.Create(target))
                        await source.CopyToAsync(stream, 81920, cts.Token);
                }
                done = true;
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
                // The usings have closed the file by now, so it can be deleted; deleting a file
                // that was never created does nothing. No callback follows.
                File.Delete(target);
                return;
            }
            catch (Exception)
            {
                done = false;
            }
            callBack.IsActionCompletedSuccessfully(done);
        }

        /// <summary>
        /// Asks at path for a view-only link open to anyone (scope anonymous). The webUrl goes to
        /// OnServiceActionCompletion, and a failed request or a reply without link.webUrl reports
        /// false.
        /// </summary>
        public async Task CreateShareLink(string path, ICallBackService callBack)
        {
            string link;
            try
            {
                var request = Request(HttpMethod.Post, path);
                request.Content = new StringContent("{\"type\":\"view\",\"scope\":\"anonymous\"}", Encoding.UTF8, "application/json");
                var response = await client.SendAsync(request);
                response.EnsureSuccessStatusCode();
                link = (string)JObject.Parse(await response.Content.ReadAsStringAsync())["link"]["webUrl"];
            }
            catch (Exception)
            {
                link = null;
            }
            if (link != null)
                callBack.OnServiceActionCompletion(link);
            else
                callBack.IsActionCompletedSuccessfully(false);
        }

        public async Task DeleteFileAsync(string path, ICallBackService callBack)
        {
            bool done;
            try
            {
                // Any success status, such as 204, counts as deleted; network errors give false.
                done = (await client.SendAsync(Request(HttpMethod.Delete, path))).IsSuccessStatusCode;
            }
            catch (Exception)
            {
                done = false;
            }
            callBack.IsActionCompletedSuccessfully(done);
        }

        public void CancelRequest()
        {
            Transfer?.Cancel();
        }

        HttpRequestMessage Request(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, GraphUrl + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            return request;
        }

        async Task<string> GetString(string path)
        {
            var response = await client.SendAsync(Request(HttpMethod.Get, path));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
