/*
 * Provides the commutation step of mechanical unit calibration as a panel built on
 * TpsCtrlMasterAxisSelMethod. The constructor replaces designer placeholder text with localized
 * strings for the label, the start command and the ready, not-ready and running texts. Each axis
 * row is checked when the axis reports commutated or calibrated. The confirmation dialog hands the
 * user's choice to the inherited Warning_Close handler. Init accepts any method, logs a console
 * warning when its name is not "Commutation", and then defers to the base Init.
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
	public class TpsCtrlMechUnitCommutation : TpsCtrlMasterAxisSelMethod, IMechCalibUI
	{
		#region Fields
		#endregion

		#region Constructors
		public TpsCtrlMechUnitCommutation()
		{
			try {
				InitializeComponent();
				InitializeText();
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitCommutation", ex);
			}
		}

		/// <summary>
		/// Runs after InitializeComponent, so the localized action label overwrites the raw
		/// resource key placed there by the designer method; the three inherited text fields are
		/// filled here as well.
		/// </summary>
		protected void InitializeText() 
		{
			_strReady = _calibTpsRM.GetString("VIEWCAL_TXT_COMMUTATED");
			_strNotReady = _calibTpsRM.GetString("VIEWCAL_TXT_NOTCOMMUTATED");
			_strProcessText = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_COMMUTATE_RUN");
			LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_COMMUTATE_ACTION");
			ActionItem.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_COMMUTATE_START");
		}
		#endregion
		#region Properties
		#endregion

		#region Operations
		protected override void UpdateListViewItem(DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem item) 
		{
			try {
				// The row's Tag must hold an AxisInfo; any other object makes the cast throw, and
				// the exception goes to GenerateException, leaving the check state unchanged.
				DRAVEVIO.Robotics.Dcl.Motion.MechUnitStatus status = Axis.GetAxisStatus((AxisInfo)item.Tag);
				// A calibrated axis also counts as done, because calibration implies commutation
				// here; every other status leaves the row unchecked.
				bool isDone = (status == MechUnitStatus.COMMUTATED || status == MechUnitStatus.CALIBRATED);
				item.Checked = isDone;
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "UpdateListViewItem", ex);
			}
		}

		protected override void WarningDialog() 
		{
			try {
				string strMessage = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_COMMUTATE_WARN");
				string strWarning = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
				// The confirm button reuses the start command's text, so both read the same;
				// Cancel is the second button.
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
        // A name mismatch is only logged and does not block initialization.
        if (method.Name != "Commutation") {
					StringBuilder sb = new StringBuilder();
          sb.Append("Running the method '");
          sb.Append(method.Name);
          sb.Append("' in the UI 'TpsCtrlMechUnitCommutation' may obtain undesired results.");
          DclConsole.WriteLine("[TpsCtrlMechUnitCommutation] Warning: {0}", sb.ToString());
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
			LabelAction.Text = "VIEWCAL_TXT_METHOD_COMMUTATE_ACTION";
		}
		#endregion
	}
}
