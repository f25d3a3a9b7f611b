// Stand-in for the TRA report program's automation library (Branevik.TraOleNet). TRA itself can't be
// had here: a report is a plain text file (the "TRI file") of lines split by '|':
//   TYPE|<report type>
//   ADDRESS|<TraAddressType>|<component index>|<label>|<street>|<city>|<state>|<zip>|<plus4>|<longitude>|<latitude>
//   SLOT|<image id>                       an image slot the report's forms have
//   CELL|<form>|<map id>|<value>          appended by SetCellByMapFileId
//   IMAGE|<image id>|<file path>          appended by SetImage
//   PROXIMITY|<TraAddressType>|<component index>|<text>   appended by SetProximity
// Line breaks inside a value are written as "\n". TRA's own settings live in one folder, TRA_DIR.
using System;
using System.Collections.Generic;
using System.IO;

namespace Branevik.TraOleNet
{
    /// <summary>The kinds of address line a report holds.</summary>
    public enum TraAddressType { TYPE_HOME, TYPE_COMP }

    /// <summary>TRA's settings: the folder that holds tra.ini (environment variable TRA_DIR,
    /// else ~/.tra) and its private folder.</summary>
    public class TraSettings
    {
        public static string TraDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("TRA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tra");
                }
                return dir;
            }
        }

        public static string IniPath => Path.Combine(TraDir, "tra.ini");

        public string PrivateDir => Directory.CreateDirectory(Path.Combine(TraDir, "private")).FullName;
    }

    /// <summary>Resolves a form's map file ids for one report type. In the stand-in the ids are
    /// the report's cell names.</summary>
    public class MapFileManager
    {
        public MapFileManager(TraSettings settings, string reportType)
        {
        }
    }

    public class TraToolkit
    {
        public string GetReportType(string report)
        {
            foreach (string[] fields in ReadLines(report))
            {
                if (fields[0] == "TYPE") return fields[1];
            }
            throw new InvalidDataException("The report " + report + " names no type.");
        }

        public void SetCellByMapFileId(MapFileManager mapManager, string report, string form, string mapId, string value)
        {
            Append(report, "CELL", form, mapId, value);
        }

        public bool ImageIdExists(string report, string imageId)
        {
            foreach (string[] fields in ReadLines(report))
            {
                if (fields[0] == "SLOT" && fields[1] == imageId) return true;
            }
            return false;
        }

        public void SetImage(string report, string imageId, string imagePath)
        {
            if (!ImageIdExists(report, imageId))
            {
                throw new ArgumentException("The report has no image " + imageId + ".");
            }
            Append(report, "IMAGE", imageId, Path.GetFullPath(imagePath));
        }

        public void SetProximity(string report, TraAddressType type, int compIndex, string proximity)
        {
            Append(report, "PROXIMITY", type.ToString(), compIndex.ToString(), proximity);
        }

        /// <summary>Each line of the report split into its fields, with "\n" turned back into line breaks.</summary>
        public static IEnumerable<string[]> ReadLines(string report)
        {
            foreach (string line in File.ReadAllLines(report))
            {
                if (line.Length == 0) continue;
                string[] fields = line.Split('|');
                for (int i = 0; i < fields.Length; i++) fields[i] = fields[i].Replace("\\n", "\n");
                yield return fields;
            }
        }

        private static void Append(string report, params string[] fields)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i] = (fields[i] ?? "").Replace("\r\n", "\n").Replace("\n", "\\n").Replace("|", "/");
            }
            File.AppendAllText(report, string.Join("|", fields) + Environment.NewLine);
        }
    }
}
