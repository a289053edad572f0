// Stand-in for the pendant's host framework (texts, images and system settings). Written from
// the calibration application's call sites only; it is not the pendant's own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;

namespace DRAVEVIO.Robotics.Tps.Resources
{
    /// <summary>
    /// Texts and images by name, from the resource "DRAVEVIO.Robotics.Tps.Resources.Texts"
    /// embedded in this assembly.
    /// </summary>
    public class TpsResourceManager
    {
        private static readonly ResourceManager _resources =
            new ResourceManager("DRAVEVIO.Robotics.Tps.Resources.Texts", typeof(TpsResourceManager).Assembly);

        /// <summary>The text for the key; the key itself when there is none.</summary>
        public string GetString(string key)
        {
            string s = _resources.GetString(key);
            return s ?? key;
        }

        /// <summary>The image of that name, or null.</summary>
        public Image GetImage(string name)
        {
            return _resources.GetObject(name) as Image;
        }
    }
}

namespace DRAVEVIO.Robotics.Tps.Settings
{
    /// <summary>View levels of the user authorization system.</summary>
    public enum UASViewLevelTypes
    {
        BASIC
    }

    /// <summary>
    /// The pendant's system settings: lines "section.name=value" in a text file (FileName),
    /// read at every call, so a change shows at once.
    /// </summary>
    public class TpsFPSystemSettings
    {
        /// <summary>The settings file.</summary>
        public static string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pendant-settings.ini");

        public TpsFPSystemSettings(string s)
        {
        }

        /// <summary>The value, or String.Empty when it is not set.</summary>
        public string GetProperty(string section, string name)
        {
            string value;
            return Read().TryGetValue(section + "." + name, out value) ? value : String.Empty;
        }

        /// <summary>Sets the value and writes the file at once.</summary>
        public void SetProperty(string section, string name, string value)
        {
            Dictionary<string, string> values = Read();
            values[section + "." + name] = value ?? String.Empty;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FileName, lines.ToArray());
        }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists(FileName))
            {
                foreach (string line in File.ReadAllLines(FileName))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
            }
            return values;
        }
    }
}
