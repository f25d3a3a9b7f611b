using Branevik.Lib.Util;
using Branevik.TraOleNet;
using System;
using System.Text;

namespace Branevik.TraLoc.Gui
{
    /// <summary>
    /// Used to hold address data retaining string inputs and a possibly-normalized 
    /// address.
    /// </summary>
    public class AddressData
    {
        /// <summary>
        /// Gets the type of the Tra address included on the current line in
        /// the TRI file.
        /// <seealso cref="TraAddressType"/>
        /// </summary>
        public readonly TraAddressType TraAddrType;

        /// <summary>
        /// Gets the component index of the address's line in a Tra Address.
        /// </summary>
        public readonly int CompIndex;

        /// <summary>
        /// Gets or sets the address line's storm TOW/Grid label.
        /// </summary>
        public string Label;

        /// <summary>
        /// Gets or sets the geocodable address line's street information.
        /// </summary>
        public string Street;

        /// <summary>
        /// Gets or sets the geocodeable address line's city.
        /// </summary>
        public string City;

        /// <summary>
        /// Gets or sets the geocodable address line's state.
        /// </summary>
        public string State;

        /// <summary>
        /// Gets or sets the geocodable address line's zip code.
        /// </summary>
        public string Zip;

        /// <summary>
        /// Gets or sets the geocodable address line's zip extension (ZIP+4)
        /// </summary>
        public string Plus4;

        /// <summary>
        /// Gets or sets the geocoded address line's longitude coordinate.
        /// </summary>
        public string Longitude;

        /// <summary>
        /// Gets or sets the geocoded address line's latitude coordinate.
        /// </summary>
        public string Latitude;

        /// <summary>
        /// Gets a reference to any additional geocode information associated
        /// with the current address.
        /// </summary>
        public GeocodeDataCollection GeocodeData;

        /// <summary>
        /// Gets the address as a comma-delimited string.
        /// </summary>
        public string FormattedAddress
        {
            get
            {
                // The extension is attached to the zip before joining, so the zip ends up as one
                // field, such as "62701-1234".
                string zip = this.FormatZip();
                StringBuilder b = new StringBuilder();
                string[] parts = new string[] { this.Street, this.City, this.State, zip };
                // A comma goes before every element except the first. Empty elements are kept, so
                // an empty street gives ",Springfield,IL,62701".
                bool pastFirst = false;
                foreach (string element in parts)
                {
                    if (pastFirst)
                    {
                        b.Append(",");
                    }
                    else
                    {
                        pastFirst = true;
                    }
                    b.Append(element);
                }
                return b.ToString();
            }
        }

        /// <summary>
        /// Gets whether or not the address has an error affecting its presence in a map.
        /// </summary>
        public bool HasNoLocation
        { 
            get
            {
                return (!(this.HasValidAddress) && !(this.HasCoordinates));
            }
        }

        /// <summary>
        /// Gets whether the current address contains any address information at all.
        /// </summary>
        public bool HasSomeAddressInfo
        {
            get
            {
                // Every field read here must be non-null. The check stops at the first non-empty
                // field.
                return Street.Length > 0
                    || City.Length > 0
                    || State.Length > 0
                    || Zip.Length > 0
                    || Plus4.Length > 0;
            }
        }

        /// <summary>
        /// Gets whether the current address is valid.
        /// </summary>
        public bool HasValidAddress
        {
            get
            {
                return this.GetAddressError() == null;
            }
        }

        /// <summary>
        /// Gets a message describing any error that might occur when the address is
        /// normalized, or null if the address is OK.
        /// </summary>
        public string GetAddressError()
        {
            // When the zip has 5 characters, city and state are never checked. The completeness
            // test only runs when both zip and extension are empty.
            if (this.Zip.Length == 5)
            {
                if (!(MathUtility.IsPositiveNumeric(Zip)))
                {
                    return "The zip code must contain only numeric characters.";
                }

                // An extension longer than 4 characters skips this numeric test and gets the
                // length message below instead.
                if (this.Plus4.Length > 0 && this.Plus4.Length <= 4 &&
                    !(MathUtility.IsPositiveNumeric(this.Plus4)))
                {
                    return "The zip code's 4-digit extension must " +
                        "contain only numeric characters.";
                }

                if (this.Plus4.Length > 4)
                {
                    return "The zip code's extension must be " +
                        "no more than 4 characters in length.";
                }
            }
            else if (this.Zip.Length > 0)
            {
                // Any non-empty zip of another length lands here, whatever its characters are.
                return "The zip code must be 5 digits in length.";
            }
            else if (this.Plus4.Length > 0)
            {
                return "An empty zip code can not have a 4-digit extension.";
            }
            else if (this.City.Length == 0 || this.State.Length < 2)
            {
                // Reached when zip and extension are both empty and either the city is empty or
                // the state is shorter than 2 characters.
                return "Incomplete addresses can not be geocoded.";
            }
            return null;
        }

        /// <summary>
        /// Gets whether the current address has coordinates.
        /// </summary>
        public bool HasCoordinates
        {
            get
            {
                // A single coordinate on its own does not count.
                return Longitude.Length > 0 && Latitude.Length > 0;
            }
        }
        
        /// <summary>
        /// Gets the complete zip code, including the extension.
        /// </summary>
        /// <returns>The complete zip code..</returns>
        private string FormatZip()
        {
            // With an empty extension the zip is returned alone, with no trailing dash.
            if (this.Plus4.Length == 0)
            {
                return this.Zip;
            }
            else
            {
                return this.Zip + "-" + this.Plus4;
            }
        }

        /// <summary>
		/// Initializes a new instance of the AddressData class.
		/// </summary>
        /// <param name="traAddrType">Type of the Tra Address included on the 
        /// current line of the TRI file.</param>
        /// <param name="compIndex">The index of the address's line component
        /// in the associated TRI file.</param>
        /// <param name="label">The address line's storm TOW/Grid label.</param>
        /// <param name="street">The address line's street information.</param>
        /// <param name="city">The address line's city.</param>
        /// <param name="state">The address line's state.</param>
        /// <param name="zip">The address line's zip code.</param>
        /// <param name="plus4">The address line's zip extension.</param>
        /// <param name="longitude">The address line's longitude coordinate.</param>
        /// <param name="latitude">The address line's latitude coordinate.</param>
		public AddressData(TraAddressType traAddrType, int compIndex, string label, 
            string street, string city, string state, string zip, string plus4,
            string longitude, string latitude)
        {
            // No argument is checked. The length-based members above need street, city, state,
            // zip, plus4, longitude and latitude to be non-null. GeocodeData always starts as a
            // new, empty collection.
            this.TraAddrType = traAddrType;
            this.CompIndex = compIndex;
            this.Label = label;
            this.Street = street;
            this.City = city;
            this.State = state;
            this.Zip = zip;
            this.Plus4 = plus4;
            this.Longitude = longitude;
            this.Latitude = latitude;
            this.GeocodeData = new GeocodeDataCollection();
        }
    }
}
