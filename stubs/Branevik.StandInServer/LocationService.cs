using System;
using System.Xml.Linq;

namespace Branevik.StandInServer
{
    public partial class LocationService : SoapService
    {
        private readonly StandInServer server;

        public LocationService(StandInServer server)
        {
            this.server = server;
        }

        public override string Namespace => "http://branevik.example/location/";

        public override object Invoke(string method, XElement call)
        {
            throw new NotSupportedException("Unknown method " + method + ".");
        }
    }
}
