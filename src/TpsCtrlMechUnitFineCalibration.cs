/*
 * Provides the fine calibration step of mechanical unit calibration as a panel built on
 * TpsCtrlMasterAxisSelMethod. The constructor swaps designer placeholder text for localized label,
 * start command and status strings. An axis row is checked unless its status is exactly
 * NOT_CALIBRATED. The confirmation dialog routes the user's choice to the inherited Warning_Close
 * handler. Init logs a console warning when the method name is not "FineCalibration", then defers
 * to the base Init.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Cfg;
using System.Text;
using DRAVEVIO.Robotics.Tps.Calibration;


namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// The mechanical unit calibration.
	/// </summary>
	public class TpsCtrlMechUnitFineCalibration : TpsCtrlMasterAxisSelMethod, IMechCalibUI
	{
		#region Fields
		#endregion

		#region Constructors
		public TpsCtrlMechUnitFineCalibration()
		{
			try {
				InitializeComponent();
				InitializeText();
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitFineCalibration", ex);
			}
		}

		/// <summary>
		/// Must follow InitializeComponent, so the localized action label replaces the raw key
		/// placed there by the designer method.
		/// </summary>
		protected void InitializeText() 
		{
			_strReady = _calibTpsRM.GetString("VIEWCAL_TXT_CALIBRATED");
			_strNotReady = _calibTpsRM.GetString("VIEWCAL_TXT_NOTCALIBRATED");
			_strProcessText = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_RUN");
			LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_ACTION");
			ActionItem.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_START");
		}
		#endregion
		#region Properties
		#endregion

		#region Operations
		protected override void UpdateListViewItem(DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem item) 
		{
			try {
				// Tag must be an AxisInfo; a failed cast is reported through GenerateException,
				// and the check state stays as it was.
				DRAVEVIO.Robotics.Dcl.Motion.MechUnitStatus status = Axis.GetAxisStatus((AxisInfo)item.Tag);
				// Only NOT_CALIBRATED counts as not done, so COMMUTATED, CALIBRATED or any other
				// status checks the row.
				bool isNotDone = (status == MechUnitStatus.NOT_CALIBRATED);
				item.Checked = !isNotDone;
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "UpdateListViewItem", ex);
			}
		}

		protected override void WarningDialog() 
		{
			try {
				string strMessage = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_WARN");
				string strWarning = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
				// The first button carries the start command's text; Cancel comes second.
				string[] a_strButtons = {ActionItem.Text, _calibTpsRM.GetString("COMMON_TXT_CANCEL")};
				GTPUMessageBox.Show(this, new MessageBoxEventHandler(Warning_Close), 
					strMessage, strWarning, 
					MessageBoxIcon.Warning, a_strButtons);
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "WarningDialog", ex);
			}
		}

		void IMechCalibUI.Init(DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit, Method method)
		{
			try {
				// A mismatched method is reported on the console but is still passed on to
				// base.Init.
				if (method.Name != "FineCalibration") {
					StringBuilder sb = new StringBuilder();
					sb.Append("Running the method '");
					sb.Append(method.Name);
					sb.Append("' in the UI 'TpsCtrlMechUnitFineCalibration' may obtain undesired results.");
					DclConsole.WriteLine("[TpsCtrlMechUnitFineCalibration] Warning: {0}", sb.ToString());
				}
				base.Init(mechUnit, method);
			} catch (DRAVEVIO.Robotics.GeneralException exception) {
				ExceptionHelp.ReThrowException(this, "Init", exception);
			} catch (Exception exception) {
				ExceptionHelp.GenerateException(this, "Init", exception);
			}
		}

		/// <summary>
		/// Required method for Component Designer support - do not modify.
		/// </summary>
		private void InitializeComponent()
		{ 
			LabelAction.Text = "VIEWCAL_TXT_METHOD_FINE_ACTION";
		}
		#endregion
	}
}
