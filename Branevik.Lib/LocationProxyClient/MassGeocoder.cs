using System;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>One address's answer to a mass geocode: the Error that kept it from being
    /// geocoded, or else its Result.</summary>
    public class MassGeocodeSingleResult
    {
        public Exception Error;
        public GeocodeResultWrapper Result;
    }

    /// <summary>Geocodes all of a report's addresses in one request.</summary>
    public class MassGeocoder
    {
        private readonly LocationProxyClientConfig config;
        private readonly string[] addresses;

        public MassGeocoder(LocationProxyClientConfig config, string[] addresses)
        {
            this.config = config;
            this.addresses = addresses;
        }

        /// <summary>One result per address, in order. A failed request gives each address its
        /// error; an answer missing for an address gives that address an error.</summary>
        public MassGeocodeSingleResult[] MassGeocode()
        {
            MassGeocodeSingleResult[] results = new MassGeocodeSingleResult[addresses.Length];
            GeocodeResultWrapper[] answers = null;
            Exception error = null;
            try
            {
                using (Service service = config.CreateService())
                {
                    answers = service.MassGeocode(config.UserId, config.Password, addresses);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = new MassGeocodeSingleResult();
                if (error == null && answers != null && i < answers.Length && answers[i] != null)
                {
                    results[i].Result = answers[i];
                }
                else
                {
                    results[i].Error = error ?? new InvalidOperationException("The service gave no answer for this address.");
                }
            }
            return results;
        }
    }
}
