/*
 * Shows one row per axis of a mechanical unit with its stored resolver offset and validity, lets
 * the operator edit offsets through a num pad, and writes the changed ones back to the axes. Init
 * fills the list and one dirty flag per row. Activating a row copies its value into an overlay
 * text box driven by the num pad. Closing the pad commits that text into the row through
 * _tbChangeValue_Check, which marks the row dirty. The Ready action validates every row, writes
 * only dirty rows to their Axis objects, then asks whether to restart the controller, while Reset
 * restores a row from its Axis and clears its flag.
 */
using System;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Controls;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Summary description for TpsCtrlMechUnitResolverOffsets.
	/// </summary>
	public class TpsCtrlMechUnitResolverOffsets :  TpsCtrlMasterListViewCalib, IMechCalibUI
	{
  		private Controls.TpsCtrlNumPadWrapper _numPad;
		/// <summary>
		/// Text of the target box when the pad opened; _OnNumPad_Closed puts it back on Cancel.
		/// </summary>
		private string _restoreNumPadValue;
		private Windows.Forms.MenuItem _miReset;
		private System.Windows.Forms.TextBox _tbChangeValue;
		private Windows.Forms.ColumnHeader _chHeader3;
		private bool _showPad;
		/// <summary>
		/// Indexed like _lvItems.Items, since Init adds one row and one flag per axis in the same
		/// loop; it is null until Init runs.
		/// </summary>
		private bool[] _bDirty; // Information about ListViewItems changed. If it is the value then true.
		private Dcl.Motion.MechUnit _mechUnit = null;
		/// <summary>
		/// Row being edited; set on activation and read by _tbChangeValue_Check, null until a row
		/// is first activated.
		/// </summary>
		private Windows.Forms.ListViewItem _itemSelected;
		/// <summary>
		/// Shared by Double.Parse and ToString so that offset text round-trips with the same
		/// decimal separator.
		/// </summary>
		private NumberFormatInfo _usNFI;

		/// <summary>
		/// Constructor
		/// </summary>
		public TpsCtrlMechUnitResolverOffsets() : base()
		{
			try
			{
				InitializeComponent ();
				// The false argument stops user overrides of the culture from changing separators.
				_usNFI = new CultureInfo("en-US", false).NumberFormat;
				_numPad.Font = TpsFont.Font14;
				// Brought to front so the box lies over the list view's value column while
				// editing.
				_tbChangeValue.BringToFront ();
				_tbChangeValue.Font = TpsFont.Font12b;

				// Define Menu
				Windows.Forms.MainMenu menu = new Windows.Forms.MainMenu();
				_miReset = new Windows.Forms.MenuItem();
				// Stays disabled until an activated row shows text that differs from its axis
				// value.
				_miReset.Enabled = false;
				_miReset.Click += new EventHandler (this.OnReset_CmdBarItemPressed);

				menu.MenuItems.Add (_miReset);

				this.Menu = menu;

				base.ActionItemEnabled = true;
				base.CancelItemEnabled = true;
				// Ready stays disabled until some row becomes dirty; EvaluateActionItem turns it
				// on.
				base.ActionItem.Enabled = false;
				// Runs after the menu item exists, because it sets _miReset.Text.
				InitializeText ();
				_itemSelected = null;
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitResolverOffsets", e);
			}
		}//TpsCtrlMechUnitResolverOffsets

		/// <summary>
		/// Validation of the value of a resolver offset.
		/// </summary>
		/// <param name="src">
		/// Value of a resolver offset.
		/// </param>
		/// <returns>
		/// true : when it is a value of a valid resolver offset.
		/// false: when it is a value of an invalid resolver offset.
		/// </returns>
		private bool ValidInputResolverOffset(string src)
		{
			try
			{
				double fData;

				// Get the value of the double type from the character string of the ports attribute.
				// Return false in the case of invalid data.
				try
				{
					// Any parse failure, such as empty or non-numeric text, counts as invalid.
					fData = System.Double.Parse(src, _usNFI);
				}
				catch (Exception)
				{
					return false;
				}

				// Inspect whether the value is a valid resolver offset or not.
				// Return false if invalid.
				double fResolverOffsetMax = 2.0 * System.Math.PI;
				// The range is open at both ends: 6.283185 passes since 2π is about 6.2831853,
				// while 6.283186 and -6.3 fail.
				if (fData >= fResolverOffsetMax || fData <= -fResolverOffsetMax)
				{
					return false;
				}
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "ValidInputResolverOffset", e);
			}
			return true;
		}//ValidInputResolverOffset

		/// <summary>
		/// _updateCmdBar Private function
		/// </summary>
		private void _updateCmdBar()
		{
			try
			{
				// While the pad is open every menu item is disabled; closing it enables them all
				// again.
				bool bEnable = !_numPad.Enabled;
				foreach ( Windows.Forms.MenuItem myMenuItem in this.Menu.MenuItems )
				{
					myMenuItem.Enabled = bEnable;
				}
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "_updateCmdBar", e);
			}
		}//_updateCmdBar

		/// <summary>
		/// EvaluateActionItem Private function
		/// Updates the state of Ready-button.
		/// </summary>
		private void EvaluateActionItem()
		{
			try
			{
				// Ready is enabled as soon as one flag is true and disabled only if none is.
				foreach(bool bDirty in _bDirty)
				{
					if(bDirty)
					{
						base.ActionItem.Enabled = true;
						return;
					}
				}
				base.ActionItem.Enabled = false;
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "EvaluateActionItem", e);
			}
		}//EvaluateActionItem
		
		/// <summary>
		/// Method referring to the texts.
		/// </summary>
		protected void InitializeText() 
		{
			_chHeader1.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MOTORNAME");
			_chHeader2.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_RESOFFSET_VALUE");
			_chHeader3.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_RESOFFSET_VALID");
			this.LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_RESOFFSET_ACTION");
			this.LabelItemType.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MECHUNIT:");
			_miReset.Text = _calibTpsRM.GetString("VIEWCAL_TXT_RESET");
			this.Text = _calibTpsRM.GetString("VIEWCAL_TXT_PARAM");
		}//InitializeText

		/// <summary>
		/// Turning the object into the state that it can discard.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources, 
		/// <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The guard keeps a second Dispose call from disposing the axes again.
				if (!this.IsDisposed) 
				{
					if (disposing)
					{
						// Release the native resource.
						_numPad.Dispose();
						// Each row's Tag holds the Axis created for it in Init.
						foreach (Windows.Forms.ListViewItem item in _lvItems.Items)
						{
							Dcl.Motion.Axis axis = (Dcl.Motion.Axis)item.Tag;
							axis.Dispose();
						}
					}
					base.Dispose(disposing);
				}
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException(this, "Dispose", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "Dispose", ex);
			}
		}//Dispose

		/// <summary>
		/// Display or concealing of the numpad.
		/// </summary>
		/// <param name="bShow">
		/// bShow : true  -> Display the numpad.
		///       : false -> Conceal the numpad.
		/// </param>
		protected void ShowNumPad(bool bShow) 
		{
			try
			{
				if (bShow)
				{
					// Makes room for the pad beside the list, with 2 px overlap; e.g. a 640 px
					// list and a 200 px pad leave 442 px.
					_lvItems.Width = _lvItems.Width - _numPad.Width + 2;
				}
				else
				{
					_lvItems.Width = MainPanel.Width;
				}
				_lvItems.ShowNumberOfItems = !bShow;
				// The edit box follows the value column width, less 2 px, after any resize.
				_tbChangeValue.Size = new System.Drawing.Size(_lvItems.Columns[1].Width - 2, _tbChangeValue.Height);
				_showPad = bShow;
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "ShowNumPad", e);
			}
		}//ShowNumPad

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="mechUnit"> Mechanical Unit</param>
		/// <param name="method"> Calibration method</param>
		void IMechCalibUI.Init(Dcl.Motion.MechUnit mechUnit, Dcl.Rapid.Method method)
		{
			try
			{
				// Any other method name raises an ArgumentException, which goes to the
				// GenerateException branch below, not the rethrow branch.
				if (method.Name != "TypeResolverOffsetValues")
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("Running the method '");
					sb.Append(method.Name);
					sb.Append("' in the UI 'TpsCtrlMechUnitResolverOffsets' may obtain undesired results.");
					throw new System.ArgumentException(sb.ToString());
				 }

				this.LabelItem.Text = mechUnit.MechUnitInfo.Name;
				this.LabelDescription.Text = _calibTpsRM.GetDesc(method);
				_mechUnit = mechUnit;
				// One flag per axis, all false until a value is edited.
				_bDirty = new bool[_mechUnit.Axes.Count];

				int index = 0;
				foreach ( Dcl.Motion.AxisInfo axisInfo in _mechUnit.Axes )
				{
					_bDirty[index] = false;
					index++;

					Windows.Forms.ListViewItem listViewItem = new Windows.Forms.ListViewItem();
					// Locked axes get a disabled row with empty value and validity cells;
					// ActionItem_Click accepts empty cells only for locked axes.
					if (Dcl.Motion.Axis.GetAxisStatus(axisInfo) != MechUnitStatus.Locked)
					{
						listViewItem.Text = axisInfo.MotorName;
						// Every row, locked or not, gets an Axis in Tag so that Dispose, Reset and
						// the write loop can cast it.
						Dcl.Motion.Axis axis = new Axis(axisInfo);
						listViewItem.Tag = axis;
					
						Windows.Forms.ListViewSubItem subitem = new Windows.Forms.ListViewSubItem();
						subitem.Text = this.ToString(axis.ResolverOffsetValue);
						subitem.ForeColor = _lvItems.ForeColor;
						listViewItem.SubItems.Add(subitem);
	
						if (axis.ResolverOffsetValid)
						{
							listViewItem.SubItems.Add(_calibTpsRM.GetString("COMMON_TXT_YES"));
						}
						else
						{
							listViewItem.SubItems.Add(_calibTpsRM.GetString("COMMON_TXT_NO"));
						}
					}
					else
					{
						listViewItem.Text = _calibTpsRM.GetString("VIEWCAL_TXT_LOCKED");
						Dcl.Motion.Axis axis = new Axis(axisInfo);
						listViewItem.Tag = axis;
						listViewItem.Enabled = false;
						listViewItem.SubItems.Add(string.Empty);
						listViewItem.SubItems.Add(string.Empty);
					}
					_lvItems.Items.Add(listViewItem);
				}
				// Once the rows exist the list is narrowed for the pad.
				ShowNumPad (true);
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

		/// <summary>
		/// Placeholder texts set here are replaced by InitializeText; _chHeader3 becomes the third,
		/// validity column.
		/// </summary>
		private void InitializeComponent()
		{
			_numPad = new DRAVEVIO.Robotics.Tps.Controls.TpsCtrlNumPadWrapper();
			_tbChangeValue = new System.Windows.Forms.TextBox();
			_chHeader3 = new DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader();
			// 1) ListView
			_lvItems.SelectionEnabledOverScrollbuttons = true;
			_lvItems.Columns.Add (_chHeader3);

			this._lvItems.ItemActivate += new System.EventHandler(this._lvItems_ItemActivate);
			_chHeader1.Text = "COMMON_TXT_AXIS";
			_chHeader2.Text = "VIEWCAL_TXT_METHOD_RESOFFSETVALUE";
			_chHeader2.Width = 150;
			_chHeader3.Text = "VIEWCAL_TXT_METHOD_RESOFFSET_VALID";
			_chHeader3.Width = 235;
			this.LabelAction.Text = "VIEWCAL_TXT_METHOD_RESOFFSET_ACTION";
			this.LabelItemType.Text = "VIEWCAL_TXT_MECHUNIT";
			this.MainPanel.Controls.Add(this._tbChangeValue);
			
			// 2) Numpad
			this._numPad.EnableSign = false;
			this._numPad.Enabled = false;
			this._numPad.Closed += new EventHandler(this._OnNumPad_Closed);
			this._numPad.Target = this._tbChangeValue;
			this.Controls.Add(this._numPad);
			this._numPad.BringToFront();
			this._numPad.Visible = true;

			//
			// _tbChangeValue
			//
			this._tbChangeValue.Location = new System.Drawing.Point(200, 88);
			this._tbChangeValue.Size = new System.Drawing.Size(248, 32);
			this._tbChangeValue.Text = "textBox1";
			this._tbChangeValue.Visible = false;
		}//InitializeComponent

		#region Private Handlers
		private void _lvItems_ItemActivate(object sender, System.EventArgs e)
		{
			try
			{
				// If the pad is already open, activation only refocuses its target instead of
				// starting a new edit.
				if (this._numPad.Enabled)
				{
					_numPad.Target.Focus();
				}
				else
				{
					Windows.Forms.ListViewItem selectedItem = ( (Windows.Forms.ListView)sender ).SelectedItem;
					if ( selectedItem != null )
					{
						// Sub item 1 is the value column; editing starts from the row's current
						// text, edited or not.
						this._tbChangeValue.Text = selectedItem.SubItems[1].Text;
				
						// Correct tbChangeValue position 
						Rectangle rcBounds = selectedItem.Bounds;
						// Places the box over the value cell of the activated row.
						this._tbChangeValue.Location = new System.Drawing.Point(_lvItems.Columns[0].Width + 2, rcBounds.Top); 
						_tbChangeValue.Size = new System.Drawing.Size(_lvItems.Columns[1].Width - 2, rcBounds.Height);

						_itemSelected = selectedItem;
						
						// Reset is offered only when the row already holds an edit, e.g.
						// "0.500000" against an axis value of 0.25 shown as "0.250000".
						if (_tbChangeValue.Text != this.ToString(((Dcl.Motion.Axis)selectedItem.Tag).ResolverOffsetValue))
						{
							_miReset.Enabled = true;
						}
						else
						{
							_miReset.Enabled = false;
						}

						this._numPad.Enabled = true;
						// Saved after the text is set, so Cancel restores this row's value.
						_restoreNumPadValue = _numPad.Target.Text;
						// The pad is enabled first so _updateCmdBar disables the menu while
						// editing.
						this._updateCmdBar();
						_tbChangeValue.Visible = true;
						this._tbChangeValue.SelectAll();
						this._tbChangeValue.Focus();
					}
					else
					{
						NetTrace.Write("[TpsCtrlMechUnitResolverOffsets] ListView.SelectedItem is null. Can not open numpad.\n");
					}
				}
			}
			catch (Exception re)
			{
				ExceptionHelp.HandleException(this, "_lvItems_ItemActivate", re);
			}
		}//_lvItems_ItemActivate

		private void _tbChangeValue_Check()
		{
			try
			{
				// With no activated row there is nothing to commit.
				if (this._itemSelected == null)
				{
					return;
				}
				Color fontColor = Color.Black;
			
				if ( ! ValidInputResolverOffset(_tbChangeValue.Text) )
				{
					fontColor = Color.Red;
				}

				Windows.Forms.ListViewSubItem subitem = _itemSelected.SubItems[1];
				// Only changed text is committed; red marks a value outside the range check, and
				// the row is flagged dirty.
				if ( subitem != null && subitem.Text != _tbChangeValue.Text )
				{
					subitem.ForeColor = fontColor;
					subitem.Text = _tbChangeValue.Text;
					// The validity column reads Yes for any edit; the color alone shows whether
					// the value passed.
					_itemSelected.SubItems[2].Text = _calibTpsRM.GetString("COMMON_TXT_YES");
					_bDirty[_itemSelected.Index] = true;
				}
				_tbChangeValue.Visible = false;
				EvaluateActionItem();
			}
			catch (Exception e)
			{
				ExceptionHelp.GenerateException(this, "_tbChangeValue_Check", e);
			}
		}//_tbChangeValue_Check

		private void OnReset_CmdBarItemPressed(object sender, System.EventArgs e)
		{
			try {
				Windows.Forms.ListViewItem selectedItem = _lvItems.SelectedItem;
				if ( selectedItem == null )
				{
					return;
				}
				// The selected row is reset: its text, validity and dirty flag are all taken from
				// the current selection.
				Windows.Forms.ListViewSubItem subitem = selectedItem.SubItems[1];
				subitem.ForeColor = _lvItems.ForeColor;
				// Formatted like Init so the row matches the text it showed before editing.
				subitem.Text = this.ToString(((Dcl.Motion.Axis)selectedItem.Tag).ResolverOffsetValue);
				_tbChangeValue.Text = subitem.Text;
				
				if (((Dcl.Motion.Axis)selectedItem.Tag).ResolverOffsetValid)
				{
					selectedItem.SubItems[2].Text = _calibTpsRM.GetString("COMMON_TXT_YES");
				}
				else
				{
					selectedItem.SubItems[2].Text = _calibTpsRM.GetString("COMMON_TXT_NO");
				}

				_bDirty[selectedItem.Index] = false;
				_miReset.Enabled = false;
				EvaluateActionItem();
			}
			catch (Exception re)
			{
				ExceptionHelp.HandleException(this, "OnReset_CmdBarItemPressed", re);
			}
		}//OnReset_CmdBarItemPressed

		private string ToString(double value)
		{
			// Always six decimals, e.g. 3.14159265 becomes "3.141593". The value is formatted with
			// the en-US number format that parsing uses, whatever the panel's culture is.
			return value.ToString("F6", _usNFI);
		}//ToString

		private void _OnNumPad_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// Restoring the saved text first means the commit below finds no change for this
				// row.
				if ( _numPad.DialogResult == DialogResult.Cancel )
				{
					_numPad.Target.Text = _restoreNumPadValue;
				}
				// Disabled before _updateCmdBar so the menu items are enabled again.
				_numPad.Enabled = false;
				_tbChangeValue.Visible = false;
				this._tbChangeValue_Check();
				this._updateCmdBar();
				this.Focus();
			}
			catch ( Exception re )
			{
				ExceptionHelp.HandleException(this, "_OnNumPad_Closed", re);
			}
		}//_OnNumPad_Closed
		#endregion

		/// <summary>
		/// Carrying out of an action
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void ActionItem_Click (object sender, System.EventArgs e)
		{
			try
			{
				// Commits an edit still shown in the box before validating.
				if (_tbChangeValue.Visible)
				{
					_tbChangeValue_Check();
				}

				Axis axis = null;
				bool valid = false;
				foreach (Windows.Forms.ListViewItem item in _lvItems.Items)
				{
					// Non-empty text must pass the range check; an empty cell is valid only when
					// its axis is locked.
					if ( item.SubItems[1].Text != string.Empty ) 
					{
						valid = ValidInputResolverOffset(item.SubItems[1].Text);
					}
					else
					{
						axis = item.Tag as Axis;
						valid = axis != null && axis.Status == MechUnitStatus.Locked;
					}
					if (!valid)
					{
						string str = _calibTpsRM.GetString("VIEWCAL_TXT_INVALIDDATA");
						item.Selected = true;
						// The row index travels as the message box state so Invalid_Close can
						// reopen editing on that row.
						GTPUMessageBox.Show (this, new MessageBoxEventHandler(Invalid_Close), str, item.Index);
						return;
					}
					valid = false;
				}

				{
					int index = 0;
					foreach ( Windows.Forms.ListViewItem item in _lvItems.Items )
					{
						// Only dirty rows are written; index walks the flags in step with the
						// rows.
						if ( _bDirty[index++] )
						{
							axis = (Dcl.Motion.Axis)item.Tag;
							// Dirty rows passed the range check above, and parsing uses the same
							// en-US format they were shown in.
							axis.ResolverOffsetValue = System.Double.Parse(item.SubItems[1].Text, _usNFI);
							axis.ResolverOffsetValid = true;
						}
					}

					// The view's result is OK whatever the restart answer is.
					DialogResult = DialogResult.OK;
					string str = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_RESOFFSET_RESTART");
					string caption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUSYSTEM");
					GTPUMessageBox.Show (this, new MessageBoxEventHandler(Restart_Close), str, caption, MessageBoxIcon.Question, MessageBoxButtons.YesNo);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
			}
		}//ActionItem_Click

		private void Restart_Close(object sender, MessageBoxEventArgs me)
		{
			try {
				if ( me.DialogResult == DialogResult.Yes )
				{
					// Restarts the controller in automatic mode; the controller object is disposed
					// right after.
					using (Dcl.Controller controller = new Dcl.Controller())
					{
						controller.Restart(Dcl.Controller.RestartModeType.Auto);
					}
				}
				// The view closes on both Yes and No.
				CloseMe();
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "Restart_Close", ex);
			}
		}//Restart_Close

		private void Invalid_Close(object sender, MessageBoxEventArgs e)
		{
			try
			{
				// e.State holds the row index passed from ActionItem_Click; selecting and
				// activating it reopens the pad on that row.
				this._lvItems.SelectedIndex = (int)e.State;
				this._lvItems_ItemActivate(this._lvItems, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "Invalid_Close", ex);
			}
		}//Invalid_Close
	}//class
}//namespace
