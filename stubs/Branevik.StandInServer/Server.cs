// Stand-in for the two remote SOAP web services that the suite calls: the 1004mc market analysis
// service and the location (geocode and map) service. The real servers can't be had here; this one
// answers on 127.0.0.1 and does the work on what it is sent. Every account it sees is unpaid
// (expired, nothing remaining) unless a test's own in-process call to Accounts.SetPaid says otherwise.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Branevik.StandInServer
{
    /// <summary>One account's subscription. A new account is unpaid: it expired the day before it
    /// was first seen and has nothing remaining.</summary>
    public class Account
    {
        public DateTime ExpireDate = DateTime.UtcNow.Date.AddDays(-1);
        public int LookupsRemaining;

        public bool Expired => ExpireDate < DateTime.UtcNow.Date;
    }

    public class Accounts
    {
        private readonly ConcurrentDictionary<string, Account> accounts = new ConcurrentDictionary<string, Account>();

        public Account Get(string user) => accounts.GetOrAdd(user ?? "", u => new Account());

        /// <summary>Sets an account paid until expireDate with that many lookups (or maps) left.
        /// Only a test's in-process call does this: no request, argument, file or setting can.</summary>
        public void SetPaid(string user, DateTime expireDate, int lookupsRemaining)
        {
            Account a = Get(user);
            lock (a)
            {
                a.ExpireDate = expireDate;
                a.LookupsRemaining = lookupsRemaining;
            }
        }
    }

    /// <summary>A SOAP 1.1 document/literal service: each call's parameters arrive as the child
    /// elements of the body's method element, and the answer goes back as MethodResult.</summary>
    public abstract class SoapService
    {
        public abstract string Namespace { get; }

        /// <summary>Returns the result object of the call, serialized under MethodResult.</summary>
        public abstract object Invoke(string method, XElement call);

        protected string Text(XElement call, string name)
        {
            XElement e = call.Element(XName.Get(name, Namespace));
            return e == null ? null : e.Value;
        }
    }

    public class StandInServer : IDisposable
    {
        public readonly Accounts Accounts = new Accounts();
        public readonly string BaseUrl;
        /// <summary>Files served by GET at BaseUrl + "files/" + name.</summary>
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
        private readonly Dictionary<string, SoapService> services = new Dictionary<string, SoapService>();
        private readonly ConcurrentDictionary<string, XmlSerializer> serializers = new ConcurrentDictionary<string, XmlSerializer>();
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;

        public string Url1004mc => BaseUrl + "1004mc/Service.asmx";
        public string UrlLocation => BaseUrl + "location/Service.asmx";
        public LocationService Location => (LocationService)services["/location/Service.asmx"];

        public StandInServer(int port)
        {
            BaseUrl = string.Format("http://127.0.0.1:{0}/", port);
            services["/1004mc/Service.asmx"] = new Service1004mc(this);
            services["/location/Service.asmx"] = new LocationService(this);
            Files["1004mc-guide.htm"] = File.ReadAllBytes(DataFile("1004mc-guide.htm"));
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>A file of data/ beside the exe's original location (CodeBase), which a shadow copy keeps.</summary>
        public static string DataFile(string name)
        {
            return Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInServer).Assembly.CodeBase).LocalPath), "data", name);
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                byte[] file;
                SoapService service;
                if (context.Request.HttpMethod == "GET" && path.StartsWith("/files/") && Files.TryGetValue(path.Substring(7), out file))
                {
                    response.ContentType = path.EndsWith(".htm") ? "text/html" : "application/octet-stream";
                    Write(response, file);
                }
                else if (context.Request.HttpMethod == "POST" && services.TryGetValue(path, out service))
                {
                    XDocument request = XDocument.Load(context.Request.InputStream);
                    XElement call = null;
                    foreach (XElement body in request.Descendants(XName.Get("Body", "http://schemas.xmlsoap.org/soap/envelope/")))
                    {
                        foreach (XElement e in body.Elements()) { call = e; break; }
                    }
                    string method = call.Name.LocalName;
                    string xml;
                    try
                    {
                        object result = service.Invoke(method, call);
                        xml = Envelope(string.Format("<{0}Response xmlns=\"{1}\">{2}</{0}Response>", method, service.Namespace,
                            Serialize(result, method + "Result", service.Namespace)));
                    }
                    catch (Exception e)
                    {
                        response.StatusCode = 500;
                        xml = Envelope(string.Format("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>{0}</faultstring></soap:Fault>",
                            System.Security.SecurityElement.Escape(e.Message)));
                    }
                    response.ContentType = "text/xml; charset=utf-8";
                    Write(response, Encoding.UTF8.GetBytes(xml));
                }
                else
                {
                    response.StatusCode = 404;
                    response.Close();
                }
            }
            catch (Exception)
            {
                try { response.Abort(); } catch (Exception) { }
            }
        }

        private static void Write(HttpListenerResponse response, byte[] bytes)
        {
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" " +
                "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" +
                body + "</soap:Body></soap:Envelope>";
        }

        private string Serialize(object result, string element, string ns)
        {
            if (result == null) return "";
            XmlSerializer serializer = serializers.GetOrAdd(result.GetType().FullName + "/" + element,
                _ => new XmlSerializer(result.GetType(), new XmlRootAttribute(element) { Namespace = ns }));
            StringBuilder b = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(b, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                serializer.Serialize(w, result);
            }
            return b.ToString();
        }

        /// <summary>Reads a call parameter of a complex type (as the client's serializer wrote it).</summary>
        public T Deserialize<T>(XElement element, string ns)
        {
            XmlSerializer serializer = serializers.GetOrAdd(typeof(T).FullName + "/in/" + element.Name.LocalName,
                _ => new XmlSerializer(typeof(T), new XmlRootAttribute(element.Name.LocalName) { Namespace = ns }));
            using (XmlReader r = element.CreateReader())
            {
                return (T)serializer.Deserialize(r);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>Starts the server on the port given as the first argument (default 8731) and
        /// runs until the process is stopped.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            using (StandInServer server = new StandInServer(port))
            {
                Console.WriteLine("Stand-in server listening on {0}", server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
