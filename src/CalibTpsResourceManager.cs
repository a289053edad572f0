using System;
using System.Drawing;
using System.Resources;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Texts and images of the calibration view, read from its own text table (CalibTexts.resx).
	/// </summary>
	public class CalibTpsResourceManager
	{
		#region Fields
		private ResourceManager _resources;
		#endregion

		#region Constructors
		public CalibTpsResourceManager()
		{
			_resources = new ResourceManager("DRAVEVIO.Robotics.Tps.Calibration.CalibTexts", typeof(CalibTpsResourceManager).Assembly);
		}
		#endregion

		#region Methods
		/// <summary>
		/// The text of a key; a key without a text is returned as it is.
		/// </summary>
		public string GetString(string key)
		{
			string text = _resources.GetString(key);
			return (text == null) ? key : text;
		}

		/// <summary>
		/// The description of a calibration method: the text kept under its name, else the name.
		/// </summary>
		public string GetDesc(Method method)
		{
			return GetString(method.Name);
		}

		/// <summary>
		/// The image of that name, or null when the table holds none.
		/// </summary>
		public Image GetImage(string name)
		{
			return _resources.GetObject(name) as Image;
		}

		public Image GetImage(Method method)
		{
			return GetImage(method.Name + ".png");
		}

		public Image GetImage(MechanicalUnitType type)
		{
			return GetImage(type.ToString() + ".png");
		}

		/// <summary>
		/// The calibration status of a mechanical unit as a text.
		/// </summary>
		public string GetStatusMechUnit(MechUnitInfo info)
		{
			using (MechUnit mechUnit = new MechUnit(info))
			{
				switch (mechUnit.Status)
				{
					case MechUnitStatus.CALIBRATED:
					case MechUnitStatus.ROB_CALIBRATED_AND_UPDATED:
						return GetString("VIEWCAL_TXT_CALIBRATED");
					case MechUnitStatus.NOT_CALIBRATED:
						return GetString("VIEWCAL_TXT_NOTCALIBRATED");
					case MechUnitStatus.COMMUTATED:
						return GetString("VIEWCAL_TXT_COMMUTATED");
					case MechUnitStatus.UNSYNCHRONIZED:
						return GetString("VIEWCAL_TXT_NOTREVCOUNTUPDATED");
					case MechUnitStatus.Locked:
						return GetString("VIEWCAL_TXT_LOCKED");
					default:
						return mechUnit.Status.ToString();
				}
			}
		}
		#endregion
	}
}
