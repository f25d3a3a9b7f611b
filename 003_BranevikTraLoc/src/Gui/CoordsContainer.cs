/*
 * Builds and owns located results for the selected addresses, alongside the subject's address
 * fields. The constructor turns each AddressData into a LocResultData from its selected geocode.
 * The home-type entry in that list serves as the subject. Removing an entry disposes it, and
 * disposing the container disposes every entry still held.
 */
using System;
using System.Collections.Generic;
using Branevik.Labels;
using Branevik.Lib.Util;
using LocationService = Branevik.LocationProxyClient.LocationService;
using Branevik.TraOleNet;

namespace Branevik.TraLoc.Gui {
	public class CoordsContainer : IDisposable {
		public readonly List<LocResultData> Addresses;
		public readonly string SubjectStreet;
		public readonly string SubjectCity;
		public readonly string SubjectState;
		public readonly string SubjectZip;
		public readonly string SubjectPlus4;
		public readonly string FormattedSubjectAddress;

		/// <summary>
		/// With two entries, one of them home-type, this is true; a lone home-type entry gives
		/// false.
		/// </summary>
		public bool HasProximities => Addresses.Count > 1 && HasSubject;

		public bool HasSubject => SubjectLoc != null;

		/// <summary>
		/// Linear scan on each access; returns the first home-type entry in list order, or null
		/// when none exists.
		/// </summary>
		public LocResultData SubjectLoc {
			get {
				foreach ( LocResultData lrd in Addresses ) {
					if ( lrd.AddrType.Equals( TraAddressType.TYPE_HOME ) ) {
						return lrd;
					}
				}
				return null;
			}
		}

		public bool Remove( LocResultData item ) {
			// The item is disposed only when it was found and removed; otherwise false is returned
			// and nothing is disposed.
			if ( Addresses.Remove( item ) ) {
				item.Dispose();
				return true;
			}

			return false;
		}

		public LocResultData GetLocResultData( AbstractLabel label ) {
			foreach ( LocResultData addr in Addresses ) {
				// Reference comparison, so an entry matches whether the label passed is its text
				// label or its arrow.
				if ( ( addr.Label == label ) || ( addr.Arrow == label ) ) {
					return addr;
				}
			}
			return null;
		}

		public CoordsContainer( string subjectStreet, string subjectCity, string subjectState, string subjectZip,
				string subjectPlus4, string subjectFormattedAddress, AddressData[] selectedAddresses,
				ParentWizardForm parentForm, float initialLabelScale ) {
			SubjectStreet = subjectStreet;
			SubjectCity = subjectCity;
			SubjectState = subjectState;
			SubjectZip = subjectZip;
			SubjectPlus4 = subjectPlus4;
			FormattedSubjectAddress = subjectFormattedAddress;
			Addresses = new List<LocResultData>();
			for ( int i = 0; i < selectedAddresses.Length; i++ ) {
				AddressData addr = selectedAddresses[i];
				int selectedIndex = addr.GeocodeData.SelectedIndex;
				LocationService.LatLong origCoords = addr.GeocodeData.Geocodes[selectedIndex].Coords;
				// Latitude and longitude go into a new LatLong, so the entry does not share the
				// coordinates object held in the AddressData geocodes.
				LocationService.LatLong newCoords = new LocationService.LatLong();
				newCoords.Latitude = origCoords.Latitude;
				newCoords.Longitude = origCoords.Longitude;
				string line2 = AddressUtility.FormatAddressLine2(addr.City, addr.State, addr.Zip, addr.Plus4);
				LocResultData data = new LocResultData(
					addr.TraAddrType, addr.CompIndex, addr.Label, newCoords, addr.Street, line2, parentForm, initialLabelScale );
				Addresses.Add( data );
			}
		}

		protected void Dispose( bool disposing ) {
			if ( disposing ) {
				if ( Addresses != null ) {
					foreach ( LocResultData result in Addresses ) {
						result.Dispose();
					}
				}
				GC.SuppressFinalize( this );
			}
		}

		/// <summary>
		/// Disposes of this container's resources.
		/// </summary>
		public void Dispose() {
			Dispose( true );
		}

		~CoordsContainer() {
			Dispose( false );
		}
	}
}
