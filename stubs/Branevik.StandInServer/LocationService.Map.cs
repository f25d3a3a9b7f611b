// The location service's map: the stand-in renders a plain map instead of a street map.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.StandInServer
{
    public partial class LocationService
    {
        private static readonly double[] GridSteps = { 0.001, 0.002, 0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 90 };

        /// <summary>
        /// Draws a blank ground with a latitude/longitude grid and the points, the view fitted
        /// around them (at least 0.01 degree, a margin of an eighth of the width), stores the PNG
        /// in the server's files and returns its URL and each point's pixel. Uses one map.
        /// </summary>
        private GetMapResultWrapper GetMap(XElement call)
        {
            int width = int.Parse(Text(call, "width"));
            int height = int.Parse(Text(call, "height"));
            LatLong[] points = server.Deserialize<LatLong[]>(call.Element(XName.Get("points", Namespace)), Namespace);
            if (points == null || points.Length == 0 || width < 64 || height < 64 || width > 4096 || height > 4096)
            {
                throw new ArgumentException("A map needs at least one point and a size from 64 to 4096 pixels.");
            }
            GetMapResultWrapper result = new GetMapResultWrapper();
            bool granted;
            result.Login = CheckLogin(Text(call, "userId"), Text(call, "passwordHash"), 1, out granted);
            if (!granted)
            {
                return result;
            }

            double minLat = double.MaxValue, maxLat = double.MinValue, minLon = double.MaxValue, maxLon = double.MinValue;
            foreach (LatLong p in points)
            {
                minLat = Math.Min(minLat, p.Latitude);
                maxLat = Math.Max(maxLat, p.Latitude);
                minLon = Math.Min(minLon, p.Longitude);
                maxLon = Math.Max(maxLon, p.Longitude);
            }
            double midLat = (minLat + maxLat) / 2, midLon = (minLon + maxLon) / 2;
            double k = Math.Max(Math.Cos(midLat * Math.PI / 180), 0.01);
            int margin = width / 8;
            // Pixels per degree of latitude; a degree of longitude is k times as wide.
            double ppd = Math.Min((width - 2 * margin) / Math.Max((maxLon - minLon) * k, 0.01),
                (height - 2 * margin) / Math.Max(maxLat - minLat, 0.01));
            Func<double, float> toX = lon => (float)(width / 2.0 + (lon - midLon) * k * ppd);
            Func<double, float> toY = lat => (float)(height / 2.0 - (lat - midLat) * ppd);

            using (Bitmap map = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(map))
            using (Pen grid = new Pen(Color.FromArgb(196, 190, 174)))
            using (Font font = new Font(FontFamily.GenericSansSerif, 10f, GraphicsUnit.Pixel))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.FromArgb(238, 234, 222));
                double step = Array.Find(GridSteps, s => s * ppd >= 90 || s == 90);
                double lonStep = Array.Find(GridSteps, s => s * k * ppd >= 90 || s == 90);
                double lat0 = midLat - height / 2.0 / ppd, lon0 = midLon - width / 2.0 / (k * ppd);
                for (double lat = Math.Ceiling(lat0 / step) * step; toY(lat) >= 0; lat += step)
                {
                    g.DrawLine(grid, 0, toY(lat), width, toY(lat));
                    g.DrawString(lat.ToString("0.###"), font, Brushes.Gray, 2, toY(lat) + 1);
                }
                for (double lon = Math.Ceiling(lon0 / lonStep) * lonStep; toX(lon) <= width; lon += lonStep)
                {
                    g.DrawLine(grid, toX(lon), 0, toX(lon), height);
                    g.DrawString(lon.ToString("0.###"), font, Brushes.Gray, toX(lon) + 2, height - 14);
                }
                result.Points = new MapPoint[points.Length];
                for (int i = 0; i < points.Length; i++)
                {
                    float x = toX(points[i].Longitude), y = toY(points[i].Latitude);
                    g.FillEllipse(Brushes.DarkRed, x - 4, y - 4, 8, 8);
                    result.Points[i] = new MapPoint { X = (int)Math.Round(x), Y = (int)Math.Round(y) };
                }
                using (MemoryStream png = new MemoryStream())
                {
                    map.Save(png, ImageFormat.Png);
                    string name = Guid.NewGuid().ToString("N") + ".png";
                    server.Files[name] = png.ToArray();
                    result.MapUrl = server.BaseUrl + "files/" + name;
                }
            }
            return result;
        }
    }
}
