/*
 * Gets and sets one value by section and key. Each call reads the whole file as lines, then
 * FindSection and FindKey locate the header and the key line by index. A write saves every line
 * back, so comments, blank lines and other keys keep their place. Nothing is cached, so each call
 * sees the file as it is at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Branevik.Lib.Install
{
    /// <summary>
    /// Reads and writes one INI file in managed code, with the rules of the Windows profile
    /// functions: section and key names match without regard to case, a line starting with ';'
    /// is a comment, and a missing file, section or key reads as an empty string.
    /// </summary>
    public class IniConfigManager
    {
        public readonly string ConfigFile;

        public IniConfigManager(string configFile)
        {
            ConfigFile = configFile;
        }

        public string GetPrivateProfileString(string section, string key)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            // The value is everything after the first '=', trimmed, so "Dir = a=b " gives "a=b". A
            // key that sits outside its section or on a ';' line reads as empty.
            return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>Sets the key's value, adding the key or the section where missing.</summary>
        public void WritePrivateProfileString(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            string entry = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines[index] = entry;
            }
            else
            {
                int start = FindSection(lines, section);
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    int end = start + 1;
                    while (end < lines.Count && !IsSection(lines[end]))
                    {
                        end++;
                    }
                    // Steps back over blank lines that come before the next header, so the new key
                    // follows the section's last content line. For [A], x=1, blank, [B], end goes
                    // from 3 to 2, and y=2 lands before the blank line.
                    while (end > start + 1 && lines[end - 1].Trim().Length == 0)
                    {
                        end--;
                    }
                    lines.Insert(end, entry);
                }
            }
            File.WriteAllLines(ConfigFile, lines.ToArray());
        }

        private List<string> ReadLines()
        {
            return File.Exists(ConfigFile) ? new List<string>(File.ReadAllLines(ConfigFile)) : new List<string>();
        }

        private static bool IsSection(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                // The brackets are trimmed and then the inner spaces, so "[ Main ]" matches
                // "main". When two headers match, the first one wins.
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            for (int i = start + 1; start >= 0 && i < lines.Count && !IsSection(lines[i]); i++)
            {
                string t = lines[i].Trim();
                int eq = t.IndexOf('=');
                // The test eq > 0 skips lines with nothing before '='. With duplicate keys, the
                // first one in the section is used.
                if (!t.StartsWith(";") && eq > 0 && string.Equals(t.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
