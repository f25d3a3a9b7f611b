using System;
using System.Drawing;
using System.Globalization;
using Branevik.Labels;
using Branevik.LocationProxyClient.LocationService;
using Branevik.TraOleNet;

namespace Branevik.TraLoc.Gui
{
    /// <summary>
    /// One address on the map: its coordinates, its label and the arrow at its point.
    /// </summary>
    public class LocResultData : IDisposable
    {
        private const double EarthRadiusMiles = 3958.8;
        private static readonly string[] Directions = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };

        public readonly TraAddressType AddrType;
        public readonly int CompIndex;
        public readonly LatLong Coords;

        /// <summary>The label, street and line 2 on one line.</summary>
        public readonly string Description;

        /// <summary>A DetailsLabel (label, street, line 2) when UseDetailLabels is set, else the
        /// label's text alone.</summary>
        public readonly TextLabel Label;
        public readonly ArrowLabel Arrow;
        private readonly float scale;

        public LocResultData(TraAddressType addrType, int compIndex, string label, LatLong coords,
            string street, string line2, ParentWizardForm parentForm, float initialLabelScale)
        {
            this.AddrType = addrType;
            this.CompIndex = compIndex;
            this.Coords = coords;
            this.Description = string.Format("{0}: {1}, {2}", label, street, line2);
            this.scale = initialLabelScale;
            if (parentForm.TraStreetSettings.UseDetailLabels)
            {
                this.Label = new DetailsLabel(label + "\n" + street + "\n" + line2, initialLabelScale);
            }
            else
            {
                this.Label = new TextLabel(label, initialLabelScale);
            }
            this.Arrow = new ArrowLabel(initialLabelScale);
        }

        /// <summary>
        /// Puts the arrow's tip at the address's point on the image and the label above the arrow.
        /// </summary>
        public void PlaceAt(Point point)
        {
            this.Arrow.Position = point;
            Point above = new Point(point.X, point.Y - (int)(ArrowLabel.Length * this.scale) - this.Label.BoxSize.Height / 2 - 2);
            DetailsLabel details = this.Label as DetailsLabel;
            if (details != null)
            {
                details.Position = point;
                details.LabelPosition = above;
            }
            else
            {
                this.Label.Position = above;
            }
        }

        /// <summary>
        /// The great-circle distance from the given point in miles and the direction (of eight)
        /// in which this address lies from it, e.g. "0.52 miles NE".
        /// </summary>
        public string GetProximity(LatLong from)
        {
            double lat1 = from.Latitude * Math.PI / 180;
            double lat2 = this.Coords.Latitude * Math.PI / 180;
            double dLon = (this.Coords.Longitude - from.Longitude) * Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            double miles = 2 * EarthRadiusMiles * Math.Asin(Math.Min(1, Math.Sqrt(a)));
            double bearing = Math.Atan2(Math.Sin(dLon) * Math.Cos(lat2),
                Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon)) * 180 / Math.PI;
            string direction = Directions[(int)Math.Round((bearing + 360) % 360 / 45) % Directions.Length];
            return string.Format(CultureInfo.InvariantCulture, "{0:0.00} miles {1}", miles, direction);
        }

        public void Dispose()
        {
            this.Label.Dispose();
            this.Arrow.Dispose();
        }
    }
}
