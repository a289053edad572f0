using System;
using System.Drawing;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Dialog with a two-column list of items in its main panel, the base of the calibration
	/// screens that list axes, points or units.
	/// </summary>
	public class TpsCtrlMasterListViewCalib : GTPUMasterDialog_Input1
	{
		#region Fields
		protected ListView _lvItems;
		protected ColumnHeader _chHeader1;
		protected ColumnHeader _chHeader2;
		protected CalibTpsResourceManager _calibTpsRM;
		#endregion

		#region Constructors
		public TpsCtrlMasterListViewCalib()
		{
			try
			{
				_calibTpsRM = new CalibTpsResourceManager();
				InitializeComponent();
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMasterListViewCalib", ex);
			}
		}
		#endregion

		#region Initialize Component
		private void InitializeComponent()
		{
			_lvItems = new ListView();
			_chHeader1 = new ColumnHeader();
			_chHeader2 = new ColumnHeader();
			_chHeader1.Width = 255;
			_chHeader2.Width = 255;
			_lvItems.Location = new Point(0, 0);
			_lvItems.Size = new Size(MainPanel.Width, MainPanel.Height);
			_lvItems.View = System.Windows.Forms.View.Details;
			_lvItems.Columns.Add(_chHeader1);
			_lvItems.Columns.Add(_chHeader2);
			MainPanel.Controls.Add(_lvItems);
		}
		#endregion
	}
}
