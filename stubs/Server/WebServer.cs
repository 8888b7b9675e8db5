// Replacement for the program's web server (HTTP, form posts, JSON replies in the shapes of
// src/NetworkTables). Accounts and their curriculum are seeded from accounts.json beside it; profiles, MAC addresses and
// play logs are kept in memory. Binds 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    public class WebServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDir, baseUrl;
        readonly JsonArray accounts, curriculums;
        readonly Dictionary<int, JsonObject> profiles = new Dictionary<int, JsonObject>();
        readonly Dictionary<int, Dictionary<string, string>> logs = new Dictionary<int, Dictionary<string, string>>();

        public WebServer(string dataDir, int port)
        {
            this.dataDir = dataDir;
            baseUrl = $"http://127.0.0.1:{port}";
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "accounts.json")));
            accounts = seed["accounts"].AsArray();
            curriculums = seed["curriculum_list"].AsArray();
            listener.Prefixes.Add(baseUrl + "/");
        }

        public WebServer Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
            return this;
        }

        public void Stop() => listener.Close();

        void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] body;
                if (path.StartsWith("/files/"))
                {
                    string file = Path.Combine(dataDir, "files", Path.GetFileName(path));
                    if (!File.Exists(file)) { response.StatusCode = 404; response.Close(); return; }
                    body = File.ReadAllBytes(file);
                }
                else
                {
                    var form = ReadForm(context.Request);
                    string reply;
                    lock (this) reply = Answer(path, form);
                    if (reply == null) { response.StatusCode = 404; response.Close(); return; }
                    body = Encoding.UTF8.GetBytes(reply);
                    response.ContentType = "application/json; charset=utf-8";
                }
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                response.Abort();
            }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            return reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(kv => WebUtility.UrlDecode(kv[0]), kv => kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "");
        }

        static string Ok(JsonNode data) => new JsonObject { ["error"] = false, ["data"] = data }.ToJsonString();
        const string Error = "{\"error\":true}";

        JsonObject Account(Dictionary<string, string> form) =>
            accounts.Select(a => a.AsObject()).FirstOrDefault(a =>
                form.TryGetValue("user_uid", out var uid) && (int)a["user_uid"] == int.Parse(uid));

        string Answer(string path, Dictionary<string, string> form)
        {
            form.TryGetValue("id", out var id);
            form.TryGetValue("password", out var password);
            switch (path)
            {
                case "/account":
                    var account = accounts.Select(a => a.AsObject())
                        .FirstOrDefault(a => (string)a["id"] == id && (string)a["password"] == password);
                    return account == null ? Error : Ok(UserInfo(account));
                case "/mac":
                    var owner = Account(form);
                    if (owner == null) return Error;
                    var macs = owner["mac_address"].AsArray();
                    if (macs.Count < (int)owner["mac_address_cnt"] && !macs.Any(m => (string)m == form["mac_address"]))
                        macs.Add(form["mac_address"]);
                    return Ok(string.Join("\n", macs.Select(m => (string)m)));
                case "/profile":
                    var user = Account(form);
                    if (user == null) return Error;
                    return Ok(profiles.TryGetValue((int)user["user_uid"], out var profile)
                        ? profile.DeepClone() : new JsonObject { ["result"] = "프로필 미입력" });
                case "/profile/update":
                    var member = Account(form);
                    if (member == null || !int.TryParse(form["class_size"], out int size)) return Error;
                    profiles[(int)member["user_uid"]] = new JsonObject
                    {
                        ["result"] = "프로필 입력 완료", ["school"] = form["school"], ["class_name"] = form["class_name"], ["class_size"] = size,
                    };
                    return Ok("updated");
                case "/playlog":
                    return PlayLog(form);
            }
            return null;
        }

        /// <summary>A row is inserted for a user_uid and answered with its new log id; a log_uid updates that row.</summary>
        string PlayLog(Dictionary<string, string> form)
        {
            if (form.TryGetValue("log_uid", out var logUid))
            {
                if (!int.TryParse(logUid, out int uid) || !logs.ContainsKey(uid)) return Error;
                logs[uid]["step"] = form["step"];
                logs[uid]["time"] = form["time"];
                Console.WriteLine($"play log {uid}: step {form["step"]}, {form["time"]}");
                return Ok(logUid);
            }
            if (Account(form) == null) return Error;
            int newUid = logs.Count + 1;
            logs[newUid] = new Dictionary<string, string>(form);
            Console.WriteLine($"play log {newUid}: user {form["user_uid"]}, step {form["step"]}, {form["time"]}");
            return Ok(newUid.ToString());
        }

        /// <summary>The play log rows by their id.</summary>
        public IReadOnlyDictionary<int, Dictionary<string, string>> Logs { get { lock (this) return new Dictionary<int, Dictionary<string, string>>(logs); } }

        /// <summary>The account reply: MAC addresses joined by "\n", each file name made a URL on this server.</summary>
        JsonObject UserInfo(JsonObject account)
        {
            var list = curriculums.DeepClone().AsArray();
            foreach (var mission in list.SelectMany(c => c["missions"].AsArray()).SelectMany(m => m.AsArray()).Select(m => m.AsObject()))
                foreach (var key in mission.Select(kv => kv.Key).Where(k => k.EndsWith("_file")).ToList())
                {
                    string file = (string)mission[key];
                    mission[key + "_url"] = file == "" ? "" : baseUrl + "/files/" + file;
                    mission.Remove(key);
                }
            return new JsonObject
            {
                ["user_uid"] = (int)account["user_uid"],
                ["mac_address_cnt"] = (int)account["mac_address_cnt"],
                ["mac_address"] = string.Join("\n", account["mac_address"].AsArray().Select(m => (string)m)),
                ["curriculum_list"] = list,
            };
        }
    }
}
