using System.Net;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.LocationProxyClient
{
    /// <summary>Retrieves one map of the given points at the given size.</summary>
    public class MapRetriever
    {
        private readonly LocationProxyClientConfig config;
        private readonly LatLong[] points;
        private readonly int width;
        private readonly int height;
        private volatile bool cancelled;
        private volatile Service service;

        public MapRetriever(LocationProxyClientConfig config, LatLong[] points, int width, int height)
        {
            this.config = config;
            this.points = points;
            this.width = width;
            this.height = height;
        }

        /// <summary>The map; throws WebException (RequestCanceled) once cancelled, so a cancelled
        /// request that has not gone out yet uses no map.</summary>
        public GetMapResultWrapper GetMap()
        {
            using (Service s = config.CreateService())
            {
                service = s;
                if (cancelled)
                {
                    throw new WebException("The map request was cancelled.", WebExceptionStatus.RequestCanceled);
                }
                return s.GetMap(config.UserId, config.Password, points, width, height);
            }
        }

        /// <summary>Aborts the request from any thread.</summary>
        public void Cancel()
        {
            cancelled = true;
            Service s = service;
            if (s != null)
            {
                s.Abort();
            }
        }
    }
}
