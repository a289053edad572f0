/*
 * Revolution counter update view built on TpsCtrlMasterAxisSelMethod. It sets its texts,
 * pre-checks each axis row unless the axis is in fault, and warns before the update with Update
 * and Cancel buttons. Init rejects every calibration method except RevCountersCalibration before
 * passing control to the base class.
 */
using System;
using System.Text;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	public class TpsCtrlMechUnitRevCounters:  TpsCtrlMasterAxisSelMethod, IMechCalibUI
	{

		public TpsCtrlMechUnitRevCounters() : base()
		{
			try 
			{
				InitializeComponent();
				InitializeText();
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitRevCounters", e);
			}
		}//TpsCtrlMechUnitRevCounters

		protected void InitializeText()
		{
			// Status strings for the base class to show for updated and not updated axes.
			_strReady    = _calibTpsRM.GetString("VIEWCAL_TXT_REVCOUNTUPDATED");
			_strNotReady = _calibTpsRM.GetString("VIEWCAL_TXT_NOTREVCOUNTUPDATED");
			_strProcessText = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT_RUN");
			this.LabelAction.Text =  _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT_ACTION"); 
			this.ActionItem.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_UPDATE"); 
		}//InitializeText

		protected override void UpdateListViewItem(Windows.Forms.ListViewItem item)
		{
			try
			{
				// Here Tag holds AxisInfo, not an Axis as in the resolver offset view.
				MechUnitStatus status = Axis.GetAxisStatus((Dcl.Motion.AxisInfo)item.Tag);
				bool bFault = (status == MechUnitStatus.Fault);
				// Faulted axes start unchecked, all others checked.
				item.Checked = !bFault;
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException(this, "UpdateListViewItem", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "UpdateListViewItem", ex);
			}
		}//UpdateListViewItem

		protected override void WarningDialog()
		{
			try 
			{
				string str = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT_WARN");
				string caption =_calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
				// The first button reuses the Update label set in InitializeText.
				string[] buttonLabels = {ActionItem.Text, _calibTpsRM.GetString("COMMON_TXT_CANCEL")};
				GTPUMessageBox.Show (this, new MessageBoxEventHandler(this.Warning_Close), str, caption, MessageBoxIcon.Exclamation, buttonLabels);
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "WarningDialog", e);
			}
		}//WarningDialog

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="mechUnit"> Mechanical Unit</param>
		/// <param name="method"> Calibration method</param>
		void IMechCalibUI.Init(Dcl.Motion.MechUnit mechUnit, Dcl.Rapid.Method method)
		{
			try
			{
				// Any other method name raises an ArgumentException, handled by GenerateException
				// below.
				if (method.Name != "RevCountersCalibration")
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("Running the method '");
					sb.Append(method.Name);
					sb.Append("' in the UI 'TpsCtrlMechUnitRevCounters' may obtain undesired results.");
					throw new System.ArgumentException(sb.ToString());
				}
				base.Init(mechUnit, method);
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException(this, "Init", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "Init", ex);
			}
		}//IMechCalibUI.Init

		private void InitializeComponent()
		{
			this.LabelAction.Text = "VIEWCAL_TXT_METHOD_REVCOUNT_ACTION";
		}//InitializeComponent

	}//class
}//namespace
