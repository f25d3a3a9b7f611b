using System;
using System.Collections.Generic;
using System.IO;
using Branevik.TraLoc.Gui;
using Branevik.TraOleNet;

namespace Branevik.TraLoc.Data
{
    /// <summary>
    /// Reads a report's address lines from its TRI file:
    /// ADDRESS|type|compIndex|label|street|city|state|zip|plus4|longitude|latitude.
    /// </summary>
    public static class TriFileReader
    {
        /// <summary>
        /// The report's addresses in file order. A missing or unreadable file throws, and so does a
        /// malformed address line (InvalidDataException naming its line).
        /// </summary>
        public static AddressData[] ReadAddresses(string triFile)
        {
            List<AddressData> addresses = new List<AddressData>();
            foreach (string[] f in TraToolkit.ReadLines(triFile))
            {
                if (f[0] != "ADDRESS")
                {
                    continue;
                }
                TraAddressType type;
                int compIndex;
                if (f.Length != 11 || !Enum.TryParse(f[1], out type) || !int.TryParse(f[2], out compIndex))
                {
                    throw new InvalidDataException("The report " + triFile + " has a malformed address line: " + string.Join("|", f));
                }
                addresses.Add(new AddressData(type, compIndex, f[3], f[4].Trim(), f[5].Trim(), f[6].Trim(),
                    f[7].Trim(), f[8].Trim(), f[9].Trim(), f[10].Trim()));
            }
            return addresses.ToArray();
        }
    }
}
