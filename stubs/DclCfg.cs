// Stand-in for the robot controller: validating and loading configuration (cfg) files.
using System;
using System.IO;

namespace DRAVEVIO.Robotics.Dcl.Cfg
{
    public enum CfgLoadMode { ReplacePossible }

    public enum CfgDomainType { Transfer }

    /// <summary>Configuration files on the controller's file system (ControllerData.Folder).</summary>
    public class Cfg : IDisposable
    {
        /// <summary>The domain is the first line's text before the first ':'; only "TRANSFER" is known.</summary>
        public void ValidateFile(string file, CfgLoadMode mode, out CfgDomainType domain)
        {
            string line;
            try
            {
                using (var r = new StreamReader(ControllerData.LocalPath(file))) line = r.ReadLine() ?? "";
            }
            catch (Exception e)
            {
                throw new GeneralException("Cannot read " + file + ": " + e.Message);
            }
            int colon = line.IndexOf(':');
            if ((colon < 0 ? line : line.Substring(0, colon)).Trim() != "TRANSFER")
                throw new GeneralException("Unknown domain in " + file);
            domain = CfgDomainType.Transfer;
        }

        public void LoadFile(string file, CfgLoadMode mode)
        {
            if (!File.Exists(ControllerData.LocalPath(file))) throw new GeneralException("File not found: " + file);
            ControllerData.LoadedCfgFiles.Add(file);
        }

        public void Dispose() { }
    }
}
