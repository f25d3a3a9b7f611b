/*
 * Holds one geocoded address candidate: a precision score, a display address and coordinates. The
 * candidate either comes from a service FindResult or is built by hand with a zero precision.
 * CompareTo orders candidates by descending precision so that sorting puts the best match first.
 */
using System;
using Branevik.LocationProxyClient.LocationService;

namespace Branevik.TraLoc.Gui {

	/// <summary>
	/// Contains geocoded data returned from the geocoding server.
	/// </summary>
	public class GeocodedAddressData : IComparable<GeocodedAddressData> {

		public readonly double Precision;
		public readonly string FormattedAddress;
		public readonly LatLong Coords;

		/// <summary>
		/// Precision is scaled by 1000 and rounded before subtracting, and the order is reversed.
		/// For example, this=0.8 gives 800 and other=0.95 gives 950, so the method returns 150 and
		/// this sorts after the other.
		/// </summary>
		public int CompareTo(GeocodedAddressData obj) {
			int x = Convert.ToInt32(1000 * this.Precision);
			int y = Convert.ToInt32(1000 * obj.Precision);
			return y - x;
		}

		/// <summary>
		/// Leaves Precision at its default of 0, so a hand-built candidate sorts after any
		/// candidate with a positive score.
		/// </summary>
		public GeocodedAddressData(String formattedAddressValue, LatLong coordsValue) {
			this.FormattedAddress = formattedAddressValue;
			this.Coords = coordsValue;
		}
		public GeocodedAddressData(FindResult data) {
			this.Precision = data.Score;
			this.FormattedAddress = data.FoundLocation.Address.FormattedAddress;
			this.Coords = data.FoundLocation.LatLong;
		}

	} // class GeocodedAddressData
} // namespace
