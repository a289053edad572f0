using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using MainMenu = DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu;
using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;
using RCT = DRAVEVIO.Robotics.Controllers.RapidDomain;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Screen for a calibration method that takes measured points: a row per robtarget
	/// parameter, ModPos, reset, save and load of the points, and Calibrate, which shows the
	/// method's result and asks to restart.
	/// </summary>
	public abstract class TpsCtrlMasterMethodPoints : TpsCtrlMasterListViewCalib
	{
		#region class
		/// <summary>
		/// One saved value: its name, its RAPID data type and the value.
		/// </summary>
		public class DataEx
		{
			private string _name;
			private string _dataType;
			private object _value;

			public DataEx(string name, string dataType, object value)
			{
				_name = name;
				_dataType = dataType;
				_value = value;
			}
			public string Name
			{
				get { return _name; }
			}
			public string DataType
			{
				get { return _dataType; }
			}
			public object Value
			{
				get { return _value; }
			}
		}
		#endregion

		#region Fields
		protected RCT.CoordinateSystemType _coordinateSystem;
		protected Method _method;
		protected MechUnit _mechUnit;
		protected string _strModified;
		private string _strNotModified;
		private MenuItem _miModPos;
		private MenuItem _miReset;
		private MenuItem _miSave;
		private MenuItem _miLoad;
		#endregion

		#region Constructors
		public TpsCtrlMasterMethodPoints()
		{
			try
			{
				InitializeComponent();
				InitializeText();
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMasterMethodPoints", ex);
			}
		}

		private void InitializeText()
		{
			_strModified = _calibTpsRM.GetString("VIEWCAL_TXT_MODIFIED");
			_strNotModified = _calibTpsRM.GetString("VIEWCAL_TXT_NOTMODIFIED");
			_chHeader1.Text = _calibTpsRM.GetString("VIEWCAL_TXT_POINT");
			_chHeader2.Text = _calibTpsRM.GetString("VIEWCAL_TXT_STATUS");
			_miModPos.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MODPOS");
			_miReset.Text = _calibTpsRM.GetString("VIEWCAL_TXT_RESET");
			_miSave.Text = _calibTpsRM.GetString("VIEWCAL_TXT_SAVE");
			_miLoad.Text = _calibTpsRM.GetString("VIEWCAL_TXT_LOAD");
			ActionItem.Text = _calibTpsRM.GetString("VIEWCAL_TXT_CALIBRATE");
			CancelItem.Text = _calibTpsRM.GetString("COMMON_TXT_CANCEL");
		}
		#endregion

		#region Operations
		/// <summary>
		/// Asks whether to restart; the answer goes to Restart_Closed.
		/// </summary>
		protected abstract void ReStartDialog();

		/// <summary>
		/// Adds the rows that show the method's result.
		/// </summary>
		protected abstract void FormatResultString(object result, ListView.ListViewItemCollection items);

		/// <summary>
		/// Initialize the screen with the unit and the method whose points it measures.
		/// </summary>
		protected void Init(MechUnit mechUnit, Method method)
		{
			_mechUnit = mechUnit;
			_method = method;
			LabelItem.Text = mechUnit.MechUnitInfo.Name;
			InitListView();
		}

		/// <summary>
		/// Fills the list with the points.
		/// </summary>
		protected virtual void InitListView()
		{
			_lvItems.Items.Clear();
			AddRobTargetsToListView(_method.Parameters);
			_lvItems.Invalidate();
		}

		/// <summary>
		/// Adds a row for each robtarget parameter of the collection, then offers Calibrate by
		/// the rows now shown.
		/// </summary>
		protected void AddRobTargetsToListView(MethodParameterCollection parameters)
		{
			foreach (MethodParameter param in parameters)
			{
				if (param.Type == RapidDataType.RobTarget)
				{
					ListViewItem item = new ListViewItem(GetParamDescription(param));
					item.Tag = param;
					item.SubItems.Add((param.Value != null) ? _strModified : _strNotModified);
					_lvItems.Items.Add(item);
				}
			}
			EnableMenus();
		}

		protected virtual string GetParamDescription(MethodParameter param)
		{
			return param.Name;
		}

		/// <summary>
		/// Calibrate is offered only when every point is set.
		/// </summary>
		protected void EnableMenus()
		{
			bool allSet = _lvItems.Items.Count > 0;
			foreach (ListViewItem item in _lvItems.Items)
			{
				if (((MethodParameter)item.Tag).Value == null)
				{
					allSet = false;
				}
			}
			ActionItem.Enabled = allSet;
		}

		/// <summary>
		/// Tells the operator when a position could not be read.
		/// </summary>
		/// <returns>The given result</returns>
		protected bool CheckGetPos(bool ok)
		{
			if (!ok)
			{
				GTPUMessageBox.Show(this, null, _calibTpsRM.GetString("VIEWCAL_TXT_GETPOS_FAILED"),
					_calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK);
			}
			return ok;
		}

		/// <summary>
		/// Sets every robtarget parameter of the collection back to unset.
		/// </summary>
		protected void ResetRobTargetsFromCollection(MethodParameterCollection parameters)
		{
			foreach (MethodParameter param in parameters)
			{
				if (param.Type == RapidDataType.RobTarget)
				{
					param.Value = null;
				}
			}
		}

		protected virtual void ResetRobTargets()
		{
			ResetRobTargetsFromCollection(_method.Parameters);
		}

		/// <summary>
		/// The points to save.
		/// </summary>
		protected virtual ArrayList GenerateDataToSave()
		{
			ArrayList data = new ArrayList();
			foreach (ListViewItem item in _lvItems.Items)
			{
				MethodParameter param = (MethodParameter)item.Tag;
				data.Add(new DataEx(param.Name, "robtarget", param.Value));
			}
			return data;
		}

		/// <summary>
		/// Puts a loaded value into the parameter of that name.
		/// </summary>
		protected virtual void MatchLoadedValue(string name, object value)
		{
			MethodParameter param = _method.Parameters.GetParamItem(name);
			if (param != null)
			{
				param.Value = value;
			}
		}

		private void ShowFileDialog(EventHandler closed)
		{
			GTPUOpenFileDialog dlg = new GTPUOpenFileDialog();
			dlg.Text = Text;
			dlg.Filter = _calibTpsRM.GetString("VIEWCAL_TXT_POINTSFILE") + "(*.pts)| *.pts";
			dlg.AddExtension = true;
			dlg.Closed += closed;
			dlg.ShowMe(this);
		}
		#endregion

		#region Handlers
		/// <summary>
		/// Stores the unit's current position in the selected point.
		/// </summary>
		protected virtual void OnModPos_Click(object sender, EventArgs e)
		{
			try
			{
				ListViewItem item = _lvItems.SelectedItem;
				if (item == null)
				{
					return;
				}
				RCT.RobTarget robTarget = new RCT.RobTarget();
				if (!CheckGetPos(MechUnit.GetPosition(_mechUnit.MechUnitInfo.Name, ref robTarget, _coordinateSystem)))
				{
					return;
				}
				((MethodParameter)item.Tag).Value = robTarget;
				item.SubItems[1].Text = _strModified;
				_lvItems.Invalidate();
				EnableMenus();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnModPos_Click", ex);
			}
		}

		private void OnReset_Click(object sender, EventArgs e)
		{
			try
			{
				ResetRobTargets();
				InitListView();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnReset_Click", ex);
			}
		}

		private void OnSave_Click(object sender, EventArgs e)
		{
			try
			{
				ShowFileDialog(new EventHandler(SaveFile_Closed));
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnSave_Click", ex);
			}
		}

		private void OnLoad_Click(object sender, EventArgs e)
		{
			try
			{
				ShowFileDialog(new EventHandler(LoadFile_Closed));
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnLoad_Click", ex);
			}
		}

		/// <summary>
		/// Writes the points, a line each: name, data type and value separated by tabs.
		/// </summary>
		private void SaveFile_Closed(object sender, EventArgs e)
		{
			GTPUOpenFileDialog dlg = (GTPUOpenFileDialog)sender;
			string localFile = Path.GetTempFileName();
			try
			{
				if (dlg.DialogResult == DialogResult.OK)
				{
					using (StreamWriter writer = new StreamWriter(localFile))
					{
						foreach (DataEx data in GenerateDataToSave())
						{
							writer.WriteLine("{0}\t{1}\t{2}", data.Name, data.DataType, data.Value);
						}
					}
					using (FileSystem fsys = new FileSystem())
					{
						fsys.PutFile(localFile, dlg.FileName);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "SaveFile_Closed", ex);
			}
			finally
			{
				File.Delete(localFile);
				dlg.Dispose();
			}
		}

		/// <summary>
		/// Reads the points that Save wrote and shows them.
		/// </summary>
		private void LoadFile_Closed(object sender, EventArgs e)
		{
			GTPUOpenFileDialog dlg = (GTPUOpenFileDialog)sender;
			string localFile = Path.GetTempFileName();
			try
			{
				if (dlg.DialogResult == DialogResult.OK)
				{
					using (FileSystem fsys = new FileSystem())
					{
						fsys.GetFile(dlg.FileName, localFile);
					}
					foreach (string line in File.ReadAllLines(localFile))
					{
						string[] fields = line.Split('\t');
						if (fields.Length == 3)
						{
							object value = null;
							if (fields[1] == "robtarget" && fields[2].Length > 0)
							{
								value = RCT.RobTarget.Parse(fields[2]);
							}
							MatchLoadedValue(fields[0], value);
						}
					}
					InitListView();
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "LoadFile_Closed", ex);
			}
			finally
			{
				File.Delete(localFile);
				dlg.Dispose();
			}
		}

		/// <summary>
		/// Runs the method with the points, shows its result and asks to restart.
		/// </summary>
		protected override void ActionItem_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				object result = _mechUnit.Calibrate(_method, null);
				_lvItems.Items.Clear();
				FormatResultString(result, _lvItems.Items);
				ActionItem.Enabled = false;
				ReStartDialog();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Restarts the controller on Yes, then closes the screen.
		/// </summary>
		protected void Restart_Closed(object sender, MessageBoxEventArgs e)
		{
			try
			{
				if (e.DialogResult == DialogResult.Yes)
				{
					using (Controller controller = new Controller())
					{
						controller.Restart(Controller.RestartModeType.WarmStart);
					}
				}
				DialogResult = DialogResult.OK;
				CloseMe();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "Restart_Closed", ex);
			}
		}
		#endregion

		#region Initialize Component
		private void InitializeComponent()
		{
			_miModPos = new MenuItem();
			_miReset = new MenuItem();
			_miSave = new MenuItem();
			_miLoad = new MenuItem();
			_miModPos.Click += new EventHandler(OnModPos_Click);
			_miReset.Click += new EventHandler(OnReset_Click);
			_miSave.Click += new EventHandler(OnSave_Click);
			_miLoad.Click += new EventHandler(OnLoad_Click);
			Menu = new MainMenu();
			Menu.MenuItems.Add(_miModPos);
			Menu.MenuItems.Add(_miReset);
			Menu.MenuItems.Add(_miSave);
			Menu.MenuItems.Add(_miLoad);
			ActionItemEnabled = true;
			ActionItem.Enabled = false;
			CancelItemEnabled = true;
			_chHeader1.Width = 320;
			_chHeader2.Width = 300;
		}
		#endregion
	}
}
