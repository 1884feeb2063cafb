// Stand-in for the remote servers GARVILIO and WELMERIX call (festival API, visitor API, beacon
// smart-space API, proximity endpoint, Onyx push campaigns). One in-process server on 127.0.0.1,
// reached as the HTTP and HTTPS proxy, routing by host and path, serving its data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace FestivalServer
{
    public sealed class FestivalServer : IDisposable
    {
        static readonly X509Certificate2 authority = MakeAuthority();
        static readonly WebProxy proxy = new WebProxy();
        readonly List<TcpClient> clients = new List<TcpClient>();
        readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly JObject data, keys, hosts;

        /// <summary>(facebookId, eventId) pairs the visitor API holds.</summary>
        public List<(string facebookId, int eventId)> Recommendations { get; } = new List<(string, int)>();

        /// <summary>Every proximity update received, by parameter.</summary>
        public List<Dictionary<string, string>> ProximityUpdates { get; } = new List<Dictionary<string, string>>();

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "festival.json");

        public FestivalServer(string dataFile = null)
        {
            data = JObject.Parse(File.ReadAllText(dataFile ?? DefaultDataFile));
            keys = (JObject)data["keys"];
            hosts = (JObject)data["hosts"];
            listener.Start();
            Task.Run(Accept);
        }

        /// <summary>Points HttpClient at this server as its HTTP and HTTPS proxy and trusts its certificates.</summary>
        public FestivalServer UseAsProxy()
        {
            proxy.Address = new Uri("http://127.0.0.1:" + Port);
            HttpClient.DefaultProxy = proxy;
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(X509CertificateLoader.LoadCertificate(authority.RawData));
            }
            return this;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Dispose());
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(X509CertificateLoader.LoadCertificate(authority.RawData));
            }
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                lock (clients) clients.Add(client);
                _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var request = await Request.Read(stream);
                    string origin = null;
                    if (request != null && request.Method == "CONNECT")
                    {
                        var host = request.Target.Split(':')[0];
                        await Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n");
                        var ssl = new SslStream(stream);
                        await ssl.AuthenticateAsServerAsync(Certificate(host));
                        stream = ssl;
                        origin = "https://" + host;
                        request = await Request.Read(stream);
                    }
                    while (request != null)
                    {
                        var uri = new Uri(origin == null ? request.Target : origin + request.Target);
                        var (status, body) = Handle(request, uri);
                        var bytes = Encoding.UTF8.GetBytes(body);
                        await Write(stream, "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") +
                            "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\n\r\n");
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                        request = await Request.Read(stream);
                    }
                }
                catch (Exception) { }
            }
        }

        static Task Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            return stream.WriteAsync(bytes, 0, bytes.Length);
        }

        (int, string) Handle(Request request, Uri uri)
        {
            var query = Form(uri.Query.TrimStart('?'));
            var path = uri.AbsolutePath.Trim('/');
            lock (this)
            {
                if (uri.Host == (string)hosts["festival"])
                {
                    if (path.StartsWith("visitor/"))
                        return request.Header("x-api-key") == (string)keys["visitor"] ? Visitor(request, path.Substring(8), query) : (401, "{}");
                    return request.Header((string)keys["festivalHeader"]) == (string)keys["festivalKey"] ? Festival(path, query) : (401, "{}");
                }
                if (uri.Host == (string)hosts["beacon"]) return Beacon(request, path, query);
                if (uri.Host == (string)hosts["proximity"]) return Proximity(query);
                if (uri.Host == (string)hosts["onyx"]) return Onyx(request, path);
                return (404, "{}");
            }
        }

        (int, string) Festival(string path, Dictionary<string, string> query)
        {
            var parts = path.Split('/');
            switch (parts[0])
            {
                case "events":
                    if (parts.Length == 2)
                    {
                        var one = Events().FirstOrDefault(e => (string)e["id"] == parts[1]);
                        return one == null ? (404, "{}") : (200, one.ToString());
                    }
                    return (200, new JArray(FilterEvents(query)).ToString());
                case "routes":
                    if (parts.Length == 2)
                    {
                        var route = data["routes"].FirstOrDefault(r => (string)r["id"] == parts[1]);
                        if (route == null) return (404, "{}");
                        var events = Events();
                        return (200, new JObject(new JProperty("events", new JArray(route["events"].Select(id => events.FirstOrDefault(e => (int)e["id"] == (int)id)).Where(e => e != null)))).ToString());
                    }
                    return (200, new JArray(data["routes"].Select(r => new JObject(((JObject)r).Properties().Where(p => p.Name != "events")))).ToString());
                case "types":
                case "themes":
                case "locations":
                case "categories":
                    return parts.Length == 1 ? (200, data[parts[0]].ToString()) : (404, "{}");
            }
            return (404, "{}");
        }

        /// <summary>The events with their lookups filled in and their visitor count.</summary>
        List<JObject> Events()
        {
            JToken Find(string list, JToken id) => data[list].FirstOrDefault(x => (int)x["id"] == (int)id);
            return data["events"].Select(raw =>
            {
                var e = (JObject)raw.DeepClone();
                e["type"] = Find("types", raw["type"]);
                e["location"] = Find("locations", raw["location"]);
                e["themes"] = new JArray(raw["themes"].Select(id => Find("themes", id)));
                e["categories"] = new JArray(raw["categories"].Select(id => Find("categories", id)));
                e["visitorCount"] = Recommendations.Count(r => r.eventId == (int)raw["id"]);
                return e;
            }).ToList();
        }

        IEnumerable<JObject> FilterEvents(Dictionary<string, string> query)
        {
            string Arg(string name) => query.TryGetValue(name, out var v) && v != "" && v != "all" ? v : null;
            IEnumerable<JObject> events = Events();
            if (Arg("type") != null) events = events.Where(e => (string)e["type"]["id"] == Arg("type"));
            if (Arg("location") != null) events = events.Where(e => (string)e["location"]["id"] == Arg("location"));
            if (Arg("theme") != null) events = events.Where(e => e["themes"].Any(t => (string)t["id"] == Arg("theme")));
            if (Arg("category") != null) events = events.Where(e => e["categories"].Any(c => (string)c["id"] == Arg("category")));
            if (Arg("search") != null)
                events = events.Where(e => ((string)e["title"] + " " + (string)e["introEn"]).IndexOf(Arg("search"), StringComparison.OrdinalIgnoreCase) >= 0);
            if (Arg("date") != null)
            {
                var day = DateTime.ParseExact(Arg("date"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                events = events.Where(e => e["dates"].Any(d => ((DateTime)d["startTime"]).Date <= day && day <= ((DateTime)d["endTime"]).Date));
            }
            if (Arg("lat") != null && Arg("long") != null)
            {
                double lat = double.Parse(Arg("lat"), CultureInfo.InvariantCulture), lon = double.Parse(Arg("long"), CultureInfo.InvariantCulture);
                var near = events.Select(e => (e, metres: Metres(lat, lon, (double)e["latitude"], (double)e["longitude"])));
                if (Arg("range") != null) near = near.Where(n => n.metres <= double.Parse(Arg("range"), CultureInfo.InvariantCulture));
                events = near.OrderBy(n => n.metres).Select(n => n.e);
            }
            return events;
        }

        static double Metres(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180, dLat = (lat2 - lat1) * rad, dLon = (lon2 - lon1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        (int, string) Visitor(Request request, string path, Dictionary<string, string> query)
        {
            if (path == "getrecommendation" && request.Method == "GET")
                return (200, new JObject(Recommendations.GroupBy(r => r.eventId).Select(g => new JProperty(g.Key.ToString(),
                    new JObject(new JProperty("eventId", g.Key), new JProperty("recomendCount", g.Count()))))).ToString());
            if (path != "events") return (404, "{}");
            var args = request.Method == "POST" ? Form(request.Body) : query;
            if (!args.TryGetValue("facebookId", out var user) || !args.TryGetValue("eventId", out var raw) || !int.TryParse(raw, out var id))
                return (400, "{}");
            if (request.Method == "POST" && !Recommendations.Contains((user, id))) Recommendations.Add((user, id));
            else if (request.Method == "DELETE") Recommendations.Remove((user, id));
            return (200, new JObject(new JProperty("eventId", id), new JProperty("recomendCount", Recommendations.Count(r => r.eventId == id))).ToString());
        }

        (int, string) Beacon(Request request, string path, Dictionary<string, string> query)
        {
            if (path == "api/token" && request.Method == "POST")
            {
                var form = Form(request.Body);
                if (form.GetValueOrDefault("grant_type") != "client_credentials" || form.GetValueOrDefault("client_id") != (string)keys["beaconClient"])
                    return (400, "{\"error\":\"invalid_client\"}");
                return (200, new JObject(new JProperty("access_token", NewToken()), new JProperty("token_type", "bearer")).ToString());
            }
            if (path == "api/v1/applications/" + data["beaconApplication"] + "/smartspaces" && Authorized(request))
                return (200, data["smartSpaces"].ToString());
            return (401, "{}");
        }

        (int, string) Proximity(Dictionary<string, string> query)
        {
            var names = new[] { "os", "uuid", "major", "minor", "deviceid", "intdate" };
            if (!names.All(n => query.ContainsKey(n))) return (200, "0");
            ProximityUpdates.Add(query);
            return (200, "1");
        }

        (int, string) Onyx(Request request, string path)
        {
            var onyx = data["onyx"];
            if (path == "oauth/client" && request.Method == "POST")
            {
                var form = Form(request.Body);
                if (form.GetValueOrDefault("client_id") != (string)keys["onyxClient"] || form.GetValueOrDefault("client_secret") != (string)keys["onyxSecret"])
                    return (401, "{\"error\":\"invalid_client\"}");
                return (200, new JObject(new JProperty("access_token", NewToken())).ToString());
            }
            if (!Authorized(request)) return (401, "{}");
            if (path == "api/v2.5/campaigns/" + onyx["appId"] + "/push")
                return (200, new JObject(new JProperty("campaign-push", new JArray(onyx["campaigns"].Select(c =>
                    new JObject(new JProperty("content", new JObject(new JProperty("id", c["coupon"]))), new JProperty("start_at", c["start_at"])))))).ToString());
            var coupon = onyx["coupons"].FirstOrDefault(c => path == "api/v2.5/coupons/" + c["id"]);
            return coupon == null ? (404, "{}") : (200, new JObject(new JProperty("coupon", coupon)).ToString());
        }

        string NewToken()
        {
            var token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            return token;
        }

        bool Authorized(Request request)
        {
            var parts = (request.Header("Authorization") ?? "").Split(' ');
            return parts.Length == 2 && parts[0].Equals("bearer", StringComparison.OrdinalIgnoreCase) && tokens.Contains(parts[1]);
        }

        static Dictionary<string, string> Form(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (var pair in (text ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                result[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
            }
            return result;
        }

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        X509Certificate2 Certificate(string host)
        {
            lock (certificates)
            {
                if (certificates.TryGetValue(host, out var made)) return made;
                using (var key = RSA.Create(2048))
                {
                    var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    var names = new SubjectAlternativeNameBuilder();
                    names.AddDnsName(host);
                    request.CertificateExtensions.Add(names.Build());
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    var serial = BitConverter.GetBytes(DateTime.UtcNow.Ticks);
                    using (var cert = request.Create(authority, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30), serial))
                        return certificates[host] = X509CertificateLoader.LoadPkcs12(cert.CopyWithPrivateKey(key).Export(X509ContentType.Pfx), null);
                }
            }
        }

        static X509Certificate2 MakeAuthority()
        {
            using (var key = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=FestivalServer stand-in authority", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
                using (var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(365)))
                    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
            }
        }

        class Request
        {
            public string Method, Target, Body;
            readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public string Header(string name) => headers.TryGetValue(name, out var v) ? v : null;

            /// <summary>Reads one request, or null at the end of the connection.</summary>
            public static async Task<Request> Read(Stream stream)
            {
                var head = new List<byte>();
                var one = new byte[1];
                while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
                {
                    if (await stream.ReadAsync(one, 0, 1) == 0) return null;
                    head.Add(one[0]);
                }
                var lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                var first = lines[0].Split(' ');
                var request = new Request { Method = first[0], Target = first[1] };
                foreach (var line in lines.Skip(1))
                {
                    var colon = line.IndexOf(':');
                    request.headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
                }
                // Only a Content-Length body is read here, so a chunked body, which an HTTP/1.1
                // server accepts, is not decoded.
                var length = int.Parse(request.Header("Content-Length") ?? "0");
                var body = new byte[length];
                for (int read = 0; read < length;)
                {
                    var n = await stream.ReadAsync(body, read, length - read);
                    if (n == 0) return null;
                    read += n;
                }
                request.Body = Encoding.UTF8.GetString(body);
                return request;
            }
        }
    }
}
