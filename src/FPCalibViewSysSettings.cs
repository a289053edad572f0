using System;
using DRAVEVIO.Robotics.Tps.Settings;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// The calibration view's settings on the pendant: the folder calibration files are loaded
	/// from by default, and the folder one was last loaded from.
	/// </summary>
	public class FPCalibViewSysSettings : IDisposable
	{
		#region Fields
		private const string Section = "Calibration";
		private TpsFPSystemSettings _settings;
		#endregion

		#region Constructors
		public FPCalibViewSysSettings()
		{
			_settings = new TpsFPSystemSettings(String.Empty);
		}

		public void Dispose()
		{
			_settings = null;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The configured folder, or an empty string when none is configured.
		/// </summary>
		public string DefaultPath
		{
			get { return _settings.GetProperty(Section, "DefaultPath"); }
		}

		/// <summary>
		/// The folder a calibration file was last loaded from; kept across runs.
		/// </summary>
		public string LoadMotorCalibLastPath
		{
			get { return _settings.GetProperty(Section, "LoadMotorCalibLastPath"); }
			set { _settings.SetProperty(Section, "LoadMotorCalibLastPath", value); }
		}
		#endregion
	}
}
