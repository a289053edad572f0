using System;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// A screen that runs one calibration method on a mechanical unit. TpsCtrlMechUnitCalib calls
	/// Init before it shows the screen, once for each unit the method runs on.
	/// </summary>
	public interface IMechCalibUI
	{
		/// <summary>
		/// Initialize the screen with the unit and the method to run on it.
		/// </summary>
		/// <param name="mechUnit">Mechanical unit</param>
		/// <param name="method">Calibration method</param>
		void Init(MechUnit mechUnit, Method method);
	}
}
