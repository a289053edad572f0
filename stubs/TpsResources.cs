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
            try
            {
                string s = _resources.GetString(key);
                return s ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }

        /// <summary>The image of that name, or null.</summary>
        public Image GetImage(string name)
        {
            try
            {
                return _resources.GetObject(name) as Image;
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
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
    /// read on construction.
    /// </summary>
    public class TpsFPSystemSettings
    {
        private static string _fileName =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pendant-settings.ini");

        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public TpsFPSystemSettings(string s)
        {
            if (!File.Exists(_fileName))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(_fileName))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.TrimStart().StartsWith("#"))
                {
                    _values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
                }
            }
        }

        /// <summary>The settings file.</summary>
        public static string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>The value, or String.Empty when it is not set.</summary>
        public string GetProperty(string section, string name)
        {
            string value;
            return _values.TryGetValue(section + "." + name, out value) ? value : String.Empty;
        }

        /// <summary>Sets the value and writes the file at once.</summary>
        public void SetProperty(string section, string name, string value)
        {
            _values[section + "." + name] = value ?? String.Empty;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in _values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(_fileName, lines.ToArray());
        }
    }
}
