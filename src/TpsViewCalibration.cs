using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// The start of the calibration view: the pendant host calls it to open the robot
	/// calibration overview of a mechanical unit.
	/// </summary>
	public class TpsViewCalibration
	{
		/// <summary>
		/// Opens the overview of the unit named by the launch parameter in the window.
		/// </summary>
		/// <param name="tafSite">The host's site</param>
		/// <param name="window">The window to show in</param>
		/// <param name="mechUnitName">The unit; the first unit when null or empty</param>
		/// <returns>The overview</returns>
		/// <exception cref="GeneralException">No unit has the given name</exception>
		public static TpsCtrlMechUnitRobCal Start(ITafSite tafSite, Control window, string mechUnitName)
		{
			try
			{
				MechUnitInfo info = null;
				using (Motion motion = new Motion())
				{
					foreach (MechUnitInfo mInfo in motion.MechUnits)
					{
						if (info == null && (String.IsNullOrEmpty(mechUnitName) || mInfo.Name == mechUnitName))
						{
							info = mInfo;
						}
					}
				}
				if (info == null)
				{
					throw new GeneralException("No mechanical unit is named " + mechUnitName + ".");
				}
				MechUnit mechUnit = new MechUnit(info);
				TpsCtrlMechUnitRobCal robCal = new TpsCtrlMechUnitRobCal();
				robCal.Text = new CalibTpsResourceManager().GetString("VIEWCAL_TXT_TITLE");
				robCal.Init(mechUnit, tafSite, window, mechUnit.RobCalibrationInfo);
				robCal.ShowMe(window);
				return robCal;
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException("TpsViewCalibration", "Start", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException("TpsViewCalibration", "Start", ex);
			}
			return null;
		}
	}
}
