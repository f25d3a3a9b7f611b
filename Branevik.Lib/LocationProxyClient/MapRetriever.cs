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

        public MapRetriever(LocationProxyClientConfig config, LatLong[] points, int width, int height)
        {
            this.config = config;
            this.points = points;
            this.width = width;
            this.height = height;
        }

        public GetMapResultWrapper GetMap()
        {
            using (Service service = config.CreateService())
            {
                return service.GetMap(config.UserId, config.Password, points, width, height);
            }
        }
    }
}
