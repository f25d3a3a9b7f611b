// The location web service's "web reference", in the style of a generated SOAP client proxy: only
// the members the callers use. Map members are in Reference.Map.cs.
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Branevik.LocationProxyClient.LocationService
{
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ServiceSoap", Namespace = Service.Ns)]
    public partial class Service : SoapHttpClientProtocol
    {
        /// <summary>
        /// Ns is the namespace of every request and reply, and each SOAPAction is Ns plus the
        /// method name. The data classes below use it too, so their XML elements match the
        /// service's.
        /// </summary>
        internal const string Ns = "http://branevik.example/location/";

        [SoapDocumentMethod(Ns + "Login", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LoginResultProxy Login(string userId, string passwordHash)
        {
            // Invoke finds this method's attributes by its C# name, so the string must match the
            // method name. The array must list the parameters in the signature's order.
            object[] results = this.Invoke("Login", new object[] { userId, passwordHash });
            return (LoginResultProxy)results[0];
        }

        [SoapDocumentMethod(Ns + "ChangePassword", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LoginResultProxy ChangePassword(string userId, string oldPasswordHash, string newPasswordHash)
        {
            object[] results = this.Invoke("ChangePassword", new object[] { userId, oldPasswordHash, newPasswordHash });
            return (LoginResultProxy)results[0];
        }

        /// <summary>
        /// Unlike the other calls, this one sends no password hash, only the user ID and the
        /// answer.
        /// </summary>
        [SoapDocumentMethod(Ns + "ResetPassword", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public LoginResultProxy ResetPassword(string userId, string secretAnswer)
        {
            object[] results = this.Invoke("ResetPassword", new object[] { userId, secretAnswer });
            return (LoginResultProxy)results[0];
        }

        /// <summary>
        /// One wrapper comes back for each address, and each wrapper holds its own login status and
        /// candidates.
        /// </summary>
        [SoapDocumentMethod(Ns + "MassGeocode", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public GeocodeResultWrapper[] MassGeocode(string userId, string passwordHash, string[] addresses)
        {
            object[] results = this.Invoke("MassGeocode", new object[] { userId, passwordHash, addresses });
            return (GeocodeResultWrapper[])results[0];
        }
    }

    /// <summary>
    /// The XML serializer fills these public fields by name from the reply. A field the reply
    /// leaves out keeps its default: false, 0 or null.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class LoginResultProxy
    {
        public string ErrorMessage;
        public bool LoginIsValid;
        public bool Expired;
        public DateTime ExpireDate;
        public int MapsRemainingAfterOp;
    }

    /// <summary>One address's geocode: the account status, and the candidates found.</summary>
    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class GeocodeResultWrapper
    {
        public LoginResultProxy Login;
        public GeocodeResult GeoResult;
    }

    /// <summary>
    /// The candidates lie three levels down, at GeoResult.Result.Results, and each has a Score and
    /// a FoundLocation.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class GeocodeResult
    {
        public FindResults Result;
    }

    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class FindResults
    {
        public FindResult[] Results;
    }

    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class FindResult
    {
        /// <summary>How much of the address matched, 0 to 1.</summary>
        public double Score;
        public Location FoundLocation;
    }

    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class Location
    {
        /// <summary>
        /// Address gives the match as one formatted line, and LatLong gives its coordinates.
        /// </summary>
        public Address Address;
        public LatLong LatLong;
    }

    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class Address
    {
        public string FormattedAddress;
    }

    [Serializable]
    [XmlType(Namespace = Service.Ns)]
    public class LatLong
    {
        public double Latitude;
        public double Longitude;
    }
}
