// Stand-in for Google Drive's v2 server: a small HttpListener server on 127.0.0.1 that keeps a Drive
// in memory, seeded from a JSON file, and answers the calls that the Drive v2 client stand-in makes.
// It can also serve a folder at /updatefiles/ for GarvaNia's update check.
// Usage: mono DriveServer.exe <port> <seed.json> [update folder]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GarvaNia.DriveServer
{
    public class DriveItem
    {
        public string Id;
        public string Title;
        public string MimeType;
        public List<string> Parents = new List<string>();
        public bool Starred;
        public bool ExplicitlyTrashed;
        public byte[] Content = new byte[0];
        public DateTime ModifiedDate;
        public DateTime? SharedWithMeDate;
        public string Owner;
        public int Version = 1;

        public bool IsFolder { get { return MimeType == FOLDER; } }
        public bool IsGoogleType { get { return MimeType.StartsWith("application/vnd.google-apps."); } }

        public const string FOLDER = "application/vnd.google-apps.folder";
    }

    public class DriveServer
    {
        private readonly Dictionary<string, DriveItem> m_items = new Dictionary<string, DriveItem>();
        private readonly Dictionary<string, UploadSession> m_uploads = new Dictionary<string, UploadSession>();
        private readonly string m_updateFolder;
        private string m_email;
        private string m_userName;
        private int m_nextId = 1;
        private HttpListener m_listener;

        // The export formats the client asks for, by Google type; the stored bytes are served as they are.
        private static readonly Dictionary<string, string> s_exportTypes = new Dictionary<string, string>
        {
            { "application/vnd.google-apps.document", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "application/vnd.google-apps.spreadsheet", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "application/vnd.google-apps.presentation", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "application/vnd.google-apps.drawing", "image/jpeg" },
            { "application/vnd.google-apps.script", "application/vnd.google-apps.script+json" },
        };

        private class UploadSession
        {
            public JObject Metadata;
            public string FileId;
            public string ContentType;
            public MemoryStream Received = new MemoryStream();
        }

        public static void Main(string[] args)
        {
            var server = new DriveServer(args[1], args.Length > 2 ? args[2] : null);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("DriveServer listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public DriveServer(string seedPath, string updateFolder)
        {
            m_updateFolder = updateFolder;
            JObject seed = JObject.Parse(System.IO.File.ReadAllText(seedPath));
            m_email = (string)seed["email"];
            m_userName = (string)seed["name"];
            foreach (JObject entry in seed["items"])
            {
                var item = new DriveItem
                {
                    Id = (string)entry["id"],
                    Title = (string)entry["title"],
                    MimeType = (string)entry["mimeType"],
                    Starred = (bool?)entry["starred"] ?? false,
                    ExplicitlyTrashed = (bool?)entry["trashed"] ?? false,
                    ModifiedDate = ((DateTime)entry["modified"]).ToUniversalTime(),
                    Owner = (string)entry["owner"] ?? m_userName,
                };
                if (entry["parent"] != null)
                {
                    item.Parents.Add((string)entry["parent"]);
                }
                // Only what another owner shares directly is "shared with me", not what lies in it.
                if (item.Owner != m_userName && item.Parents.Count == 0)
                {
                    // Drive records the time an item was actually shared; here the date is made up
                    // as one day after the seeded modified time.
                    item.SharedWithMeDate = item.ModifiedDate.AddDays(1);
                }
                if (entry["content"] != null)
                {
                    item.Content = Encoding.UTF8.GetBytes((string)entry["content"]);
                }
                else if (entry["size"] != null)
                {
                    item.Content = new byte[(int)entry["size"]];
                    for (int i = 0; i < item.Content.Length; i++)
                    {
                        item.Content[i] = (byte)(i * 31 % 251);
                    }
                }
                m_items[item.Id] = item;
            }
        }

        public void Start(int port)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            var thread = new Thread(() =>
            {
                while (m_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = m_listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Handle(context);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var rawBody = new MemoryStream();
                Stream input = request.InputStream;
                if (request.Headers["Content-Encoding"] == "gzip")
                {
                    input = new GZipStream(input, CompressionMode.Decompress);
                }
                input.CopyTo(rawBody);
                lock (m_items)
                {
                    Route(request, response, Encoding.UTF8.GetString(rawBody.ToArray()), rawBody.ToArray());
                }
            }
            catch (HttpError error)
            {
                WriteError(response, error.Code, error.Message);
            }
            catch (Exception exp)
            {
                WriteError(response, 400, exp.Message);
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private class HttpError : Exception
        {
            public int Code;

            public HttpError(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        private void Route(HttpListenerRequest request, HttpListenerResponse response, string body, byte[] rawBody)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string method = request.HttpMethod;
            var query = request.QueryString;
            string baseUrl = "http://" + request.Url.Authority + "/";

            if (path[0] == "updatefiles" && path.Length == 2)
            {
                string localPath = m_updateFolder == null ? null : Path.Combine(m_updateFolder, Path.GetFileName(path[1]));
                if (localPath == null || !System.IO.File.Exists(localPath))
                {
                    throw new HttpError(404, "Not found");
                }
                WriteBytes(response, System.IO.File.ReadAllBytes(localPath), "application/octet-stream", null);
                return;
            }
            if (path[0] == "export" && path.Length == 2)
            {
                WriteBytes(response, Find(path[1]).Content, query["mimeType"], null);
                return;
            }
            if (path[0] == "upload")
            {
                Upload(request, response, path, body, rawBody, baseUrl);
                return;
            }
            if (path.Length < 3 || path[0] != "drive" || path[1] != "v2")
            {
                throw new HttpError(404, "Not found");
            }

            string[] rest = path.Skip(2).ToArray();
            if (rest[0] == "about")
            {
                WriteJson(response, 200, new JObject
                {
                    ["kind"] = "drive#about",
                    ["name"] = m_userName,
                    ["user"] = new JObject { ["displayName"] = m_userName, ["emailAddress"] = m_email },
                });
                return;
            }
            if (rest[0] != "files")
            {
                throw new HttpError(404, "Not found");
            }

            if (rest.Length == 1 && method == "GET")
            {
                WriteJson(response, 200, List(query, baseUrl));
            }
            else if (rest.Length == 1 && method == "POST")
            {
                DriveItem item = NewItem(JObject.Parse(body), null);
                WriteJson(response, 200, ToJson(item, baseUrl));
            }
            else if (rest.Length == 2 && method == "GET")
            {
                DriveItem item = Find(rest[1]);
                // The client's downloader may add alt=media to a link that has it already.
                if (query.GetValues("alt") != null && query.GetValues("alt").Contains("media"))
                {
                    WriteBytes(response, item.Content, "application/octet-stream", request.Headers["Range"]);
                }
                else
                {
                    WriteJson(response, 200, ToJson(item, baseUrl));
                }
            }
            else if (rest.Length == 2 && method == "PUT")
            {
                DriveItem item = Find(rest[1]);
                UpdateMetadata(item, string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body));
                WriteJson(response, 200, ToJson(item, baseUrl));
            }
            else if (rest.Length == 2 && method == "DELETE")
            {
                Delete(Find(rest[1]));
                response.StatusCode = 204;
            }
            else if (rest.Length == 3 && method == "POST" && rest[2] == "copy")
            {
                DriveItem original = Find(rest[1]);
                JObject metadata = JObject.Parse(body);
                DriveItem copy = NewItem(metadata, original.Content);
                copy.MimeType = original.MimeType;
                copy.Parents = new List<string>(original.Parents);
                if (metadata["title"] == null)
                {
                    copy.Title = "Copy of " + original.Title;
                }
                WriteJson(response, 200, ToJson(copy, baseUrl));
            }
            else if (rest.Length == 3 && method == "POST" && (rest[2] == "trash" || rest[2] == "untrash"))
            {
                DriveItem item = Find(rest[1]);
                item.ExplicitlyTrashed = rest[2] == "trash";
                item.Version++;
                WriteJson(response, 200, ToJson(item, baseUrl));
            }
            else if (rest.Length == 3 && method == "POST" && rest[2] == "parents")
            {
                DriveItem item = Find(rest[1]);
                string parentId = (string)JObject.Parse(body)["id"];
                if (parentId != "root")
                {
                    Find(parentId);
                }
                // As Drive does, a folder cannot go into itself or into one of its subfolders.
                if (IsSelfOrInside(parentId, item.Id))
                {
                    throw new HttpError(400, "A folder cannot be moved into itself or its subfolder: " + parentId);
                }
                if (!item.Parents.Contains(parentId))
                {
                    item.Parents.Add(parentId);
                }
                item.Version++;
                WriteJson(response, 200, new JObject { ["kind"] = "drive#parentReference", ["id"] = parentId });
            }
            else if (rest.Length == 4 && method == "DELETE" && rest[2] == "parents")
            {
                DriveItem item = Find(rest[1]);
                if (!item.Parents.Remove(rest[3]))
                {
                    throw new HttpError(404, "Parent not found: " + rest[3]);
                }
                item.Version++;
                response.StatusCode = 204;
            }
            else
            {
                throw new HttpError(404, "Not found");
            }
        }

        private DriveItem Find(string id)
        {
            DriveItem item;
            if (id == null || !m_items.TryGetValue(id, out item))
            {
                throw new HttpError(404, "File not found: " + id);
            }
            return item;
        }

        private DriveItem NewItem(JObject metadata, byte[] content)
        {
            var item = new DriveItem
            {
                Id = "new-" + (m_nextId++),
                Title = (string)metadata["title"] ?? "Untitled",
                MimeType = (string)metadata["mimeType"] ?? "application/octet-stream",
                Owner = m_userName,
                ModifiedDate = DateTime.UtcNow,
                Content = content ?? new byte[0],
            };
            var parents = metadata["parents"] as JArray;
            if (parents != null && parents.Count > 0)
            {
                foreach (JToken parent in parents)
                {
                    string parentId = (string)parent["id"];
                    if (parentId != "root")
                    {
                        Find(parentId);
                    }
                    item.Parents.Add(parentId);
                }
            }
            else
            {
                item.Parents.Add("root");
            }
            m_items[item.Id] = item;
            return item;
        }

        private void UpdateMetadata(DriveItem item, JObject metadata)
        {
            string title = (string)metadata["title"];
            if (!string.IsNullOrEmpty(title) && title != item.Title)
            {
                item.Title = title;
                item.ModifiedDate = DateTime.UtcNow;
            }
            var starred = metadata["labels"]?["starred"];
            if (starred != null && starred.Type == JTokenType.Boolean)
            {
                item.Starred = (bool)starred;
            }
            item.Version++;
        }

        private void Delete(DriveItem item)
        {
            m_items.Remove(item.Id);
            // Children that were only in the deleted folder go with it.
            foreach (DriveItem child in m_items.Values.Where(c => c.Parents.Contains(item.Id)).ToList())
            {
                child.Parents.Remove(item.Id);
                if (child.Parents.Count == 0)
                {
                    Delete(child);
                }
            }
        }

        private bool IsSelfOrInside(string folderId, string ancestorId)
        {
            return folderId == ancestorId || (m_items.ContainsKey(folderId) && m_items[folderId].Parents.Any(p => IsSelfOrInside(p, ancestorId)));
        }

        private bool IsTrashed(DriveItem item)
        {
            // Inside a trashed folder counts as trashed too.
            return item.ExplicitlyTrashed || item.Parents.Any(p => m_items.ContainsKey(p) && IsTrashed(m_items[p]));
        }

        #region Files list

        private JObject List(System.Collections.Specialized.NameValueCollection query, string baseUrl)
        {
            Func<DriveItem, bool> filter = string.IsNullOrEmpty(query["q"]) ? (i => true) : new QueryParser(query["q"], this).Parse();
            IEnumerable<DriveItem> found = m_items.Values.Where(filter);
            found = Order(found, query["orderBy"]);

            // pageToken here is the plain index of the first item to return, so 100 items with
            // maxResults 40 give tokens "40" and then "80", and none after the third page; Drive's
            // page tokens are opaque strings.
            int start = string.IsNullOrEmpty(query["pageToken"]) ? 0 : int.Parse(query["pageToken"]);
            int max = string.IsNullOrEmpty(query["maxResults"]) ? 100 : int.Parse(query["maxResults"]);
            List<DriveItem> all = found.ToList();
            var page = all.Skip(start).Take(max);
            var result = new JObject
            {
                ["kind"] = "drive#fileList",
                ["items"] = new JArray(page.Select(i => ToJson(i, baseUrl))),
            };
            if (start + max < all.Count)
            {
                result["nextPageToken"] = (start + max).ToString();
            }
            return result;
        }

        private static IEnumerable<DriveItem> Order(IEnumerable<DriveItem> items, string orderBy)
        {
            IOrderedEnumerable<DriveItem> ordered = items.OrderBy(i => 0);
            if (string.IsNullOrEmpty(orderBy))
            {
                return ordered.ThenByDescending(i => i.ModifiedDate);
            }
            foreach (string part in orderBy.Split(','))
            {
                string[] words = part.Trim().Split(' ');
                bool desc = words.Length > 1 && words[1] == "desc";
                Func<DriveItem, IComparable> key;
                switch (words[0])
                {
                    case "folder":
                        key = i => i.IsFolder ? 0 : 1;
                        break;
                    case "title":
                        key = i => i.Title.ToLowerInvariant();
                        break;
                    case "modifiedDate":
                        key = i => i.ModifiedDate;
                        break;
                    case "sharedWithMeDate":
                        key = i => i.SharedWithMeDate ?? DateTime.MinValue;
                        break;
                    // Only these four keys are known; other orderBy keys that Drive v2 accepts,
                    // such as createdDate or quotaBytesUsed, end in a 400 error here.
                    default:
                        throw new HttpError(400, "Invalid orderBy: " + words[0]);
                }
                ordered = desc ? ordered.ThenByDescending(key) : ordered.ThenBy(key);
            }
            return ordered;
        }

        /// <summary>
        /// The q expressions of Drive v2: comparisons joined by and/or/not with parentheses.
        /// </summary>
        private class QueryParser
        {
            private readonly List<string> m_tokens = new List<string>();
            private readonly DriveServer m_server;
            private int m_pos;

            public QueryParser(string q, DriveServer server)
            {
                m_server = server;
                int i = 0;
                while (i < q.Length)
                {
                    char c = q[i];
                    if (char.IsWhiteSpace(c))
                    {
                        i++;
                    }
                    else if (c == '\'')
                    {
                        var text = new StringBuilder("'");
                        for (i++; i < q.Length && q[i] != '\''; i++)
                        {
                            if (q[i] == '\\' && i + 1 < q.Length)
                            {
                                i++;
                            }
                            text.Append(q[i]);
                        }
                        if (i >= q.Length)
                        {
                            throw new HttpError(400, "Invalid query: unterminated string");
                        }
                        i++;
                        m_tokens.Add(text.ToString());
                    }
                    else if (c == '!' && i + 1 < q.Length && q[i + 1] == '=')
                    {
                        m_tokens.Add("!=");
                        i += 2;
                    }
                    else if (c == '=' || c == '(' || c == ')')
                    {
                        m_tokens.Add(c.ToString());
                        i++;
                    }
                    else
                    {
                        int start = i;
                        while (i < q.Length && (char.IsLetterOrDigit(q[i]) || q[i] == '_'))
                        {
                            i++;
                        }
                        if (start == i)
                        {
                            throw new HttpError(400, "Invalid query near: " + q.Substring(i));
                        }
                        m_tokens.Add(q.Substring(start, i - start));
                    }
                }
            }

            public Func<DriveItem, bool> Parse()
            {
                Func<DriveItem, bool> result = Or();
                if (m_pos != m_tokens.Count)
                {
                    throw new HttpError(400, "Invalid query near: " + m_tokens[m_pos]);
                }
                return result;
            }

            private string Next()
            {
                if (m_pos >= m_tokens.Count)
                {
                    throw new HttpError(400, "Invalid query: unexpected end");
                }
                return m_tokens[m_pos++];
            }

            private bool Accept(string token)
            {
                if (m_pos < m_tokens.Count && m_tokens[m_pos] == token)
                {
                    m_pos++;
                    return true;
                }
                return false;
            }

            private Func<DriveItem, bool> Or()
            {
                Func<DriveItem, bool> left = And();
                while (Accept("or"))
                {
                    Func<DriveItem, bool> a = left, b = And();
                    left = i => a(i) || b(i);
                }
                return left;
            }

            private Func<DriveItem, bool> And()
            {
                Func<DriveItem, bool> left = Not();
                while (Accept("and"))
                {
                    Func<DriveItem, bool> a = left, b = Not();
                    left = i => a(i) && b(i);
                }
                return left;
            }

            private Func<DriveItem, bool> Not()
            {
                if (Accept("not"))
                {
                    Func<DriveItem, bool> inner = Not();
                    return i => !inner(i);
                }
                if (Accept("("))
                {
                    Func<DriveItem, bool> inner = Or();
                    if (!Accept(")"))
                    {
                        throw new HttpError(400, "Invalid query: missing )");
                    }
                    return inner;
                }
                return Comparison();
            }

            private Func<DriveItem, bool> Comparison()
            {
                string left = Next();
                if (left.StartsWith("'"))
                {
                    string id = left.Substring(1);
                    if (Next() != "in" || Next() != "parents")
                    {
                        throw new HttpError(400, "Invalid query: expected in parents");
                    }
                    return i => i.Parents.Contains(id);
                }

                string op = Next();
                string value = Next();
                switch (left)
                {
                    case "title":
                    case "mimeType":
                    case "fullText":
                        if (!value.StartsWith("'"))
                        {
                            throw new HttpError(400, "Invalid query: " + left + " needs a string");
                        }
                        string text = value.Substring(1);
                        Func<DriveItem, string> field;
                        if (left == "title")
                        {
                            field = i => i.Title;
                        }
                        else if (left == "mimeType")
                        {
                            field = i => i.MimeType;
                        }
                        else
                        {
                            field = i => i.Title + "\n" + Encoding.UTF8.GetString(i.Content);
                        }
                        return StringComparison(field, op, text);
                    case "trashed":
                        return BoolComparison(i => m_server.IsTrashed(i), op, value);
                    case "explicitlyTrashed":
                        return BoolComparison(i => i.ExplicitlyTrashed, op, value);
                    case "starred":
                        return BoolComparison(i => i.Starred, op, value);
                    case "sharedWithMe":
                        return BoolComparison(i => i.SharedWithMeDate != null, op, value);
                    // Drive v2 also lets q test fields such as modifiedDate or owners; any field
                    // outside this list is rejected here with a 400.
                    default:
                        throw new HttpError(400, "Invalid query field: " + left);
                }
            }

            private static Func<DriveItem, bool> StringComparison(Func<DriveItem, string> field, string op, string text)
            {
                switch (op)
                {
                    case "=":
                        return i => field(i) == text;
                    case "!=":
                        return i => field(i) != text;
                    case "contains":
                        return i => field(i).IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0;
                    default:
                        throw new HttpError(400, "Invalid query operator: " + op);
                }
            }

            private static Func<DriveItem, bool> BoolComparison(Func<DriveItem, bool> field, string op, string value)
            {
                if (value != "true" && value != "false")
                {
                    throw new HttpError(400, "Invalid query value: " + value);
                }
                bool wanted = value == "true";
                switch (op)
                {
                    case "=":
                        return i => field(i) == wanted;
                    case "!=":
                        return i => field(i) != wanted;
                    default:
                        throw new HttpError(400, "Invalid query operator: " + op);
                }
            }
        }

        #endregion

        #region Resumable upload

        private void Upload(HttpListenerRequest request, HttpListenerResponse response, string[] path, string body, byte[] chunk, string baseUrl)
        {
            var query = request.QueryString;
            // Drive also accepts uploadType=media and multipart; this server answers anything but
            // resumable with 400.
            if (query["uploadType"] != "resumable")
            {
                throw new HttpError(400, "Only resumable uploads are served");
            }
            string sessionId = query["upload_id"];
            if (sessionId == null)
            {
                // Starts a session: POST upload/drive/v2/files, or PUT upload/drive/v2/files/{id}.
                var session = new UploadSession
                {
                    Metadata = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body),
                    ContentType = request.Headers["X-Upload-Content-Type"],
                };
                if (request.HttpMethod == "PUT" && path.Length == 5)
                {
                    session.FileId = Find(path[4]).Id;
                }
                sessionId = Guid.NewGuid().ToString("N");
                m_uploads[sessionId] = session;
                response.StatusCode = 200;
                response.Headers["Location"] = baseUrl + "upload/drive/v2/files?uploadType=resumable&upload_id=" + sessionId;
                return;
            }

            UploadSession current;
            if (!m_uploads.TryGetValue(sessionId, out current))
            {
                throw new HttpError(404, "No upload session " + sessionId);
            }

            // Content-Range: bytes a-b/total, bytes a-b/*, or bytes */total.
            string range = request.Headers["Content-Range"] ?? "bytes */*";
            string[] parts = range.Substring("bytes ".Length).Split('/');
            if (parts[0] != "*")
            {
                long from = long.Parse(parts[0].Split('-')[0]);
                if (from == current.Received.Length)
                {
                    current.Received.Write(chunk, 0, chunk.Length);
                }
            }
            long total = parts[1] == "*" ? -1 : long.Parse(parts[1]);
            if (total >= 0 && current.Received.Length >= total)
            {
                m_uploads.Remove(sessionId);
                DriveItem item;
                if (current.FileId != null)
                {
                    item = Find(current.FileId);
                    UpdateMetadata(item, current.Metadata);
                    item.Content = current.Received.ToArray();
                    item.ModifiedDate = DateTime.UtcNow;
                }
                else
                {
                    if (current.Metadata["mimeType"] == null && current.ContentType != null)
                    {
                        current.Metadata["mimeType"] = current.ContentType;
                    }
                    item = NewItem(current.Metadata, current.Received.ToArray());
                }
                WriteJson(response, 200, ToJson(item, baseUrl));
                return;
            }
            response.StatusCode = 308;
            if (current.Received.Length > 0)
            {
                response.Headers["Range"] = "bytes=0-" + (current.Received.Length - 1);
            }
        }

        #endregion

        #region Responses

        private JObject ToJson(DriveItem item, string baseUrl)
        {
            string selfLink = baseUrl + "drive/v2/files/" + item.Id;
            // The etag is built from the id and the Version counter, and editable is always true,
            // whereas Drive gives opaque etags and sets editable from the caller's permissions.
            var json = new JObject
            {
                ["kind"] = "drive#file",
                ["id"] = item.Id,
                ["etag"] = "\"" + item.Id + "/" + item.Version + "\"",
                ["selfLink"] = selfLink,
                ["title"] = item.Title,
                ["mimeType"] = item.MimeType,
                ["labels"] = new JObject
                {
                    ["starred"] = item.Starred,
                    ["trashed"] = IsTrashed(item),
                },
                ["explicitlyTrashed"] = item.ExplicitlyTrashed,
                ["parents"] = new JArray(item.Parents.Select(p => new JObject { ["id"] = p, ["isRoot"] = p == "root" })),
                ["modifiedDate"] = item.ModifiedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
                ["ownerNames"] = new JArray(item.Owner),
                ["ownedByMe"] = item.Owner == m_userName,
                ["shared"] = item.SharedWithMeDate != null,
                ["editable"] = true,
                ["quotaBytesUsed"] = item.Content.Length.ToString(),
            };
            if (item.SharedWithMeDate != null)
            {
                json["sharedWithMeDate"] = item.SharedWithMeDate.Value.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
            }
            if (!item.IsGoogleType)
            {
                json["fileSize"] = item.Content.Length.ToString();
                json["downloadUrl"] = selfLink + "?alt=media";
            }
            else if (s_exportTypes.ContainsKey(item.MimeType))
            {
                // Drive lists several export formats for a Google type, such as PDF; here
                // exportLinks holds only the single one mapped for it.
                string exportType = s_exportTypes[item.MimeType];
                json["exportLinks"] = new JObject { [exportType] = baseUrl + "export/" + item.Id + "?mimeType=" + Uri.EscapeDataString(exportType) };
            }
            return json;
        }

        private static void WriteJson(HttpListenerResponse response, int status, JObject json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json.ToString());
            response.StatusCode = status;
            response.ContentType = "application/json; charset=UTF-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        private static void WriteError(HttpListenerResponse response, int status, string message)
        {
            try
            {
                WriteJson(response, status, new JObject
                {
                    ["error"] = new JObject
                    {
                        ["errors"] = new JArray(new JObject { ["domain"] = "global", ["reason"] = status == 404 ? "notFound" : "invalid", ["message"] = message }),
                        ["code"] = status,
                        ["message"] = message,
                    },
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Serves content, or the part that a "Range: bytes=a-b" header asks for.
        /// </summary>
        private static void WriteBytes(HttpListenerResponse response, byte[] data, string contentType, string range)
        {
            int from = 0, to = data.Length - 1;
            response.StatusCode = 200;
            if (!string.IsNullOrEmpty(range) && range.StartsWith("bytes=") && data.Length > 0)
            {
                string[] bounds = range.Substring("bytes=".Length).Split('-');
                from = int.Parse(bounds[0]);
                if (bounds[1].Length > 0)
                {
                    to = Math.Min(to, int.Parse(bounds[1]));
                }
                if (from > to)
                {
                    throw new HttpError(416, "Range not satisfiable");
                }
                response.StatusCode = 206;
                response.Headers["Content-Range"] = "bytes " + from + "-" + to + "/" + data.Length;
            }
            response.ContentType = contentType ?? "application/octet-stream";
            response.ContentLength64 = to - from + 1;
            response.OutputStream.Write(data, from, to - from + 1);
        }

        #endregion
    }
}
