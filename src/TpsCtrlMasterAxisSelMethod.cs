using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using MainMenu = DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Screen that runs a calibration method on the checked axes of one or more mechanical units:
	/// a row per axis with its status, the method's warning on Action, and the rows refreshed
	/// after the run.
	/// </summary>
	public abstract class TpsCtrlMasterAxisSelMethod : TpsCtrlMasterListViewCalib
	{
		#region Fields
		protected string _strReady;
		protected string _strNotReady;
		protected string _strProcessText;
		private Method _method;
		private List<MechUnit> _mechUnits;
		/// <summary>
		/// The unit of each row, by row index.
		/// </summary>
		private List<MechUnit> _rowUnits;
		#endregion

		#region Constructors
		public TpsCtrlMasterAxisSelMethod() : base()
		{
			try
			{
				_mechUnits = new List<MechUnit>();
				_rowUnits = new List<MechUnit>();
				InitializeComponent();
				InitializeText();
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMasterAxisSelMethod", ex);
			}
		}

		private void InitializeText()
		{
			_chHeader1.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MOTORNAME");
			_chHeader2.Text = _calibTpsRM.GetString("VIEWCAL_TXT_STATUS");
			LabelItemType.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MECHUNIT:");
			CancelItem.Text = _calibTpsRM.GetString("COMMON_TXT_CLOSE");
		}
		#endregion

		#region Operations
		/// <summary>
		/// Sets the check of an axis row; item.Tag holds the axis' AxisInfo.
		/// </summary>
		protected abstract void UpdateListViewItem(ListViewItem item);

		/// <summary>
		/// Shows the method's warning; its confirming button carries the Action item's text and
		/// closes to Warning_Close.
		/// </summary>
		protected abstract void WarningDialog();

		/// <summary>
		/// Adds the unit's axes to the list. Each further call adds the next unit's axes.
		/// </summary>
		protected void Init(MechUnit mechUnit, Method method)
		{
			_method = method;
			_mechUnits.Add(mechUnit);
			string[] names = new string[_mechUnits.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = _mechUnits[i].MechUnitInfo.Name;
			}
			LabelItem.Text = String.Join(", ", names);
			LabelDescription.Text = _calibTpsRM.GetDesc(method);
			foreach (AxisInfo axisInfo in mechUnit.Axes)
			{
				ListViewItem item = new ListViewItem(axisInfo.MotorName);
				item.Tag = axisInfo;
				item.SubItems.Add(String.Empty);
				_lvItems.Items.Add(item);
				_rowUnits.Add(mechUnit);
				UpdateItem(item);
			}
		}

		/// <summary>
		/// Sets the check and the status text of a row from its axis' status.
		/// </summary>
		private void UpdateItem(ListViewItem item)
		{
			UpdateListViewItem(item);
			MechUnitStatus status = Axis.GetAxisStatus((AxisInfo)item.Tag);
			bool ready = status != MechUnitStatus.NOT_CALIBRATED
				&& status != MechUnitStatus.UNSYNCHRONIZED
				&& status != MechUnitStatus.Fault;
			item.SubItems[1].Text = ready ? _strReady : _strNotReady;
		}

		protected override void ActionItem_Click(object sender, EventArgs e)
		{
			try
			{
				WarningDialog();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
			}
		}

		/// <summary>
		/// Runs the method on the checked axes of each unit when the warning was confirmed, then
		/// refreshes the rows.
		/// </summary>
		protected void Warning_Close(object sender, MessageBoxEventArgs e)
		{
			string actionText = LabelAction.Text;
			try
			{
				if (e.ButtonText != ActionItem.Text)
				{
					return;
				}
				Cursor.Current = Cursors.WaitCursor;
				LabelAction.Text = _strProcessText;
				LabelAction.Refresh();
				foreach (MechUnit mechUnit in _mechUnits)
				{
					List<AxisInfo> axes = new List<AxisInfo>();
					foreach (ListViewItem item in _lvItems.Items)
					{
						if (item.Checked && _rowUnits[item.Index] == mechUnit)
						{
							axes.Add((AxisInfo)item.Tag);
						}
					}
					if (axes.Count > 0)
					{
						mechUnit.Calibrate(_method, axes.ToArray());
					}
				}
				foreach (ListViewItem item in _lvItems.Items)
				{
					UpdateItem(item);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "Warning_Close", ex);
			}
			finally
			{
				LabelAction.Text = actionText;
				Cursor.Current = Cursors.Default;
			}
		}

		private void InitializeComponent()
		{
			_lvItems.CheckBoxes = true;
			Menu = new MainMenu();
			ActionItemEnabled = true;
			CancelItemEnabled = true;
		}
		#endregion
	}
}
