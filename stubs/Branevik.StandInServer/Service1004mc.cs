using System;
using System.Xml.Linq;

namespace Branevik.StandInServer
{
    public partial class Service1004mc : SoapService
    {
        private readonly StandInServer server;

        public Service1004mc(StandInServer server)
        {
            this.server = server;
        }

        public override string Namespace => "http://branevik.example/1004mc/";

        public override object Invoke(string method, XElement call)
        {
            throw new NotSupportedException("Unknown method " + method + ".");
        }
    }
}
