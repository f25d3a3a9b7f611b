/*
 * Adds the map call and its result types to the partial Service proxy. GetMap sends the
 * credentials, the points and the image size in pixels. The reply carries the account status, the
 * image's URL and each point's pixel position.
 */
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Branevik.LocationProxyClient.LocationService
{
    public partial class Service
    {
        /// <remarks/>
        [SoapDocumentMethod(Ns + "GetMap", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GetMapResultWrapper GetMap(string userId, string passwordHash, LatLong[] points, int width, int height)
        {
            // Invoke returns the reply's values with the return value first, so results[0] is the
            // wrapper.
            object[] results = this.Invoke("GetMap", new object[] { userId, passwordHash, points, width, height });
            return (GetMapResultWrapper)results[0];
        }
    }

    /// <remarks/>
    [XmlType(Namespace = Service.Ns)]
    public partial class GetMapResultWrapper
    {
        /// <remarks/>
        public LoginResultProxy Login;

        /// <remarks/>
        public string MapUrl;

        /// <summary>Where each requested point lies on the image, in the order requested.</summary>
        public MapPoint[] Points;
    }

    /// <remarks/>
    [XmlType(Namespace = Service.Ns)]
    public partial class MapPoint
    {
        /// <remarks/>
        public int X;

        /// <remarks/>
        public int Y;
    }
}
