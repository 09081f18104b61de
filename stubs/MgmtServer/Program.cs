// Stand-in for SAC's management server (a server that commands other machines, so not rebuilt):
// answers on 127.0.0.1 the routes SAC's CPublic calls, with replies of the MyMessage /
// MySecurityKeys shapes, stores what it receives and serves an update list and its files.
//   mono MgmtServer.exe --port 18080 --data DIR --updates DIR [--user NAME:PASSWORD] [--encrypt]
// DIR/requests.log has one line a request; each body received is kept (decrypted) as
// DIR/received/<route>/<n>.json, uploaded files as DIR/uploads/<name>. The update list is
// UPDATES/list.json (a JSON array of MyDownloadItem), the files are UPDATES/<File>.
// --encrypt answers like a server whose Encryption is 1: replies AES-encrypted with SAC's
// CryptoService, and encrypted request bodies read back.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using LibJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

class MgmtServer
{
    static string m_DataDir = "server-data";
    static string m_UpdatesDir = "updates";
    static string m_User = "admin:admin";
    static bool m_Encrypt = false;
    static int m_Count = 0;

    static void Main(string[] args)
    {
        string port = "18080";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": port = args[++i]; break;
                case "--data": m_DataDir = args[++i]; break;
                case "--updates": m_UpdatesDir = args[++i]; break;
                case "--user": m_User = args[++i]; break;
                case "--encrypt": m_Encrypt = true; break;
                default: Console.Error.WriteLine("unknown argument " + args[i]); Environment.Exit(2); break;
            }
        }
        Directory.CreateDirectory(m_DataDir);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        listener.Start();
        Console.WriteLine("MgmtServer listening on http://127.0.0.1:{0}/", port);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    static MyMessage Message(string status, string message)
    {
        return new MyMessage()
        {
            ServerName = "SAC stand-in server",
            ServerVersion = "1.0",
            ServerFunction = new MyServerFunction() { update = 1, deviceinfo = 1, events = 1, job = 1 },
            Encryption = m_Encrypt ? 1 : 0,
            Url = "/",
            Status = status,
            Message = message
        };
    }

    static MySecurityKeys Keys()
    {
        MySecurityKeys keys = JsonConvert.DeserializeObject<MySecurityKeys>(JsonConvert.SerializeObject(Message("true", "")));
        keys.Security = new MySecurity() { Enabled = true, UploadFile = true, Keys = "", FileUrl = "/scanner/upload/" };
        return keys;
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath.TrimEnd('/');
        File.AppendAllText(Path.Combine(m_DataDir, "requests.log"), string.Format("{0} {1}\n", request.HttpMethod, request.Url.PathAndQuery));

        byte[] raw;
        using (MemoryStream ms = new MemoryStream())
        {
            request.InputStream.CopyTo(ms);
            raw = ms.ToArray();
        }

        if (path.StartsWith("/scanner/upload/"))
        {
            Directory.CreateDirectory(Path.Combine(m_DataDir, "uploads"));
            File.WriteAllBytes(Path.Combine(m_DataDir, "uploads", Path.GetFileName(HttpUtility.UrlDecode(path.Substring("/scanner/upload/".Length)))), raw);
            Reply(context, Message("true", ""));
            return;
        }
        if (path == "/scanner/download")
        {
            string file = Path.Combine(m_UpdatesDir, Path.GetFileName(request.QueryString["fileName"] ?? ""));
            if (!File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] data = File.ReadAllBytes(file);
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            return;
        }

        string body = Encoding.UTF8.GetString(raw);
        if (body.Length > 0 && !body.TrimStart().StartsWith("{"))
            body = SAC.CryptoService.AesDecrypt(body.Trim('"'));
        if (body.Length > 0)
        {
            string dir = Path.Combine(m_DataDir, "received", path.Trim('/').Split('/').Take(2).Aggregate((a, b) => a + "_" + b));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, string.Format("{0:D4}.json", ++m_Count)), body);
        }

        if (path == "/sys/hello")
            Reply(context, Message("true", ""));
        else if (path == "/user/auth")
        {
            MyLogin login = JsonConvert.DeserializeObject<MyLogin>(body);
            bool ok = login != null && login.Name + ":" + login.Password == m_User;
            Reply(context, Message(ok ? "true" : "false", ok ? "" : "Invalid name or password"));
        }
        else if (path == "/scanner/updatefiles")
            Reply(context, File.Exists(Path.Combine(m_UpdatesDir, "list.json")) ? File.ReadAllText(Path.Combine(m_UpdatesDir, "list.json")) : "[]");
        else if (path == "/security/keys" || path == "/scanner/ocredjob")
            Reply(context, Keys());
        else if (path.StartsWith("/scanner/"))
        {
            bool ok = body.Length > 0 && JToken.Parse(body) != null;
            Reply(context, Message(ok ? "true" : "false", ok ? "" : "Empty request"));
        }
        else
            context.Response.StatusCode = 404;
    }

    static void Reply(HttpListenerContext context, object reply)
    {
        string json = reply as string ?? JsonConvert.SerializeObject(reply);
        if (m_Encrypt)
            json = "\"" + SAC.CryptoService.AesEnprypt(json) + "\"";
        byte[] data = Encoding.UTF8.GetBytes(json);
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = data.Length;
        context.Response.OutputStream.Write(data, 0, data.Length);
    }
}
