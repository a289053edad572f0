/*
 * Implements a dialog where the user enters an X, Y and Z reference point for a named mechanical
 * unit. Each text box opens one shared number pad when it gains focus. While the pad is active,
 * every menu command is disabled and focus is pinned to the box being edited. Closing the pad with
 * Cancel restores the text saved when editing began. The action command parses all three values
 * with en-US number rules before closing with OK. On a parse failure it shows a message and then
 * returns focus to the first bad box.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Cfg;
using System.Drawing;
using System.Text;
using System.Globalization;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.Tps.Controls;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// The master mechanical unit dialog.
	/// </summary>
	public class TpsCtrlMechUnitRefPoint : GTPUMasterDialog_Input1
	{
		#region Fields

	  private System.Windows.Forms.Label _lbX;
	  private System.Windows.Forms.Label _lbY;
	  private System.Windows.Forms.Label _lbZ;
	  private System.Windows.Forms.TextBox _tbX;
	  private System.Windows.Forms.TextBox _tbY;
	  private System.Windows.Forms.TextBox _tbZ;
		/// <summary>
		/// Shared number pad whose Target is whichever text box is currently being edited.
		/// </summary>
		private TpsCtrlNumPadWrapper _numPad;
		/// <summary>
		/// Text of the target box captured when editing starts, written back if the pad is
		/// cancelled.
		/// </summary>
		private string _restoreNumPadValue;

		private CalibTpsResourceManager _calibTpsRM;

		#endregion
		#region Constructors

		/// <summary>
		/// Parses with en-US rules so '.' is the decimal separator whatever the device culture. On
		/// a bad value the exception goes to GenerateException, and if that call returns, the
		/// getter yields 0.
		/// </summary>
		public double RefPointX {
			get  {
				try {
					NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
					return double.Parse(_tbX.Text, nfi);
				} catch (Exception ex) {
					ExceptionHelp.GenerateException(this, "get_RefPointX", ex);
				}
				return 0;
			}
			set {
				// Formats with the same en-US rules as the getter, so 1.5 is written as "1.5" and
				// parses back to the same value.
				this._tbX.Text = value.ToString(new CultureInfo("en-US", false).NumberFormat);
			}
		}

		public double RefPointY {
			get {
				try {
					NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
					return double.Parse(_tbY.Text, nfi);
				} catch (Exception ex) {
					ExceptionHelp.GenerateException(this, "get_RefPointY", ex);
				}
				return 0;
			}
			set {
				this._tbY.Text = value.ToString(new CultureInfo("en-US", false).NumberFormat);
			}
		}

		public double RefPointZ {
			get {
				try {
					NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
					return double.Parse(_tbZ.Text, nfi);
				} catch (Exception ex) {
					ExceptionHelp.GenerateException(this, "get_RefPointZ", ex);
				}
				return 0;
			}
			set {
				this._tbZ.Text = value.ToString(new CultureInfo("en-US", false).NumberFormat);
			}
		}

		public TpsCtrlMechUnitRefPoint()
		{
			try {
				InitializeComponent();
				_calibTpsRM = new CalibTpsResourceManager();

		    // All six controls share one font object taken from the X label.
		    _lbX.Font = TpsFont.Font14;
		    _lbY.Font = _lbX.Font;
		    _lbZ.Font = _lbX.Font;
		    _tbX.Font = _lbX.Font;
		    _tbY.Font = _lbX.Font;
		    _tbZ.Font = _lbX.Font;

				// An empty menu is assigned before the command items are enabled, and
				// _updateCmdBar later walks its items.
				DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu menu = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
				this.Menu = menu;
				this.ActionItemEnabled = true;
				this.CancelItemEnabled = true;
				InitializeText();
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitRefPoint", ex);
			}
		}

		private void _updateCmdBar() 
		{
			try {
				foreach (DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem mi in Menu.MenuItems) {
					// With the pad enabled, every command is disabled, so OK or Cancel cannot fire
					// in the middle of an entry.
					mi.Enabled = !this._numPad.Enabled;
				}
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "_updateCmdBar", ex);
			}
		}
		#endregion
		#region Properties
		#endregion

		#region Methods

		protected void InitializeText() 
		{
			LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_BASEFRAME_REF_ACTION");
			LabelDescription.Text = _calibTpsRM.GetString("VIEWCAL_TXT_BASEFRAME_REF_DESC");
			LabelItemType.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MECHUNIT:");
		}

		#region Operations
		protected override void Dispose(bool disposing)
		{
			try {
				// The IsDisposed guard keeps a second Dispose call from disposing the number pad
				// again.
				if (!IsDisposed) {
					if (disposing) {
						this._numPad.Dispose();
					}
					base.Dispose(disposing);
				}
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "Dispose", ex);
			}
		}

		/// <summary>
		/// Initialize the dialog with the mechanical unit.
		/// </summary>
		/// <param name="mechUnit">Mechanical unit</param>
		public void Init(MechUnit mechUnit) 
		{
			LabelItem.Text = mechUnit.MechUnitInfo.Name;
		}

		/// <summary>
		/// Makes this UI be the active UI.
		/// </summary>
		/// <param name="newParent">Parent control</param>
		public void ShowMe(System.Windows.Forms.Control newParent) 
		{
			try {
				base.ShowMe(newParent);
				// Starts with the pad disabled, so the first focus on a box takes the set-up
				// branch in _tb_Focus.
				this._numPad.Enabled = false;
			} catch (Exception ex) {
				ExceptionHelp.GenerateException(this, "ShowMe", ex);
			}
		}

	  /// <summary>
	  /// Required method for Component Designer support - do not modify.
	  /// </summary>
	  private void InitializeComponent()
	  {
	    this._tbX = new System.Windows.Forms.TextBox();
	    this._lbX = new System.Windows.Forms.Label();
	    this._lbY = new System.Windows.Forms.Label();
	    this._lbZ = new System.Windows.Forms.Label();
	    this._tbY = new System.Windows.Forms.TextBox();
	    this._tbZ = new System.Windows.Forms.TextBox();
	    this._numPad = new TpsCtrlNumPadWrapper();
      
	    this.LabelAction.Size = new System.Drawing.Size(624, 24);
	    this.LabelAction.Text = "VIEWCAL_TXT_BASEFRAME_REF_ACTION";
	    this.LabelDescription.Text = "VIEWCAL_TXT_BASEFRAME_REF_DESC";
	    this.LabelItemType.Text = "VIEWCAL_TXT_MECHUNIT:";
	    this.MainPanel.Controls.Add(this._tbX);
	    this.MainPanel.Controls.Add(this._lbX);
	    this.MainPanel.Controls.Add(this._lbY);
	    this.MainPanel.Controls.Add(this._lbZ);
	    this.MainPanel.Controls.Add(this._tbY);
	    this.MainPanel.Controls.Add(this._tbZ);
	    this._tbX.Location = new System.Drawing.Point(88, 32);
	    this._tbX.Size = new System.Drawing.Size(144, 32);
	    this._tbX.Text = "0";
	    this._tbX.GotFocus += new System.EventHandler(this._tb_Focus);
	    this._lbX.Location = new System.Drawing.Point(40, 32);
	    this._lbX.Size = new System.Drawing.Size(32, 32);
	    this._lbX.Text = "X:";
	    this._lbY.Location = new System.Drawing.Point(40, 96);
	    this._lbY.Size = new System.Drawing.Size(32, 32);
	    this._lbY.Text = "Y:";
	    this._lbZ.Location = new System.Drawing.Point(40, 160);
	    this._lbZ.Size = new System.Drawing.Size(32, 32);
	    this._lbZ.Text = "Z:";
	    this._tbY.Location = new System.Drawing.Point(88, 96);
	    this._tbY.Size = new System.Drawing.Size(144, 32);
	    this._tbY.Text = "0";
	    this._tbY.GotFocus += new System.EventHandler(this._tb_Focus);
	    this._tbZ.Location = new System.Drawing.Point(88, 160);
	    this._tbZ.Size = new System.Drawing.Size(144, 32);
	    this._tbZ.Text = "0";
	    this._tbZ.GotFocus += new System.EventHandler(this._tb_Focus);

	    this.Controls.Add(this._numPad);
	    this._numPad.Closed += new System.EventHandler(this._OnNumPad_Closed);
	    this._numPad.BringToFront();
	    this._numPad.Visible = true;
	  }
		#endregion
		#region Operations

		private void _tb_Focus(object sender, System.EventArgs e)
		{
			try {
				// While an entry is in progress, focus is sent back to the current target, so
				// another box cannot take over the pad.
				if (this._numPad.Enabled) {    
					_numPad.Target.Focus();
				} else  {
					this._numPad.Target = (TextBoxBase)sender;
					// The current text is saved before editing, so Cancel can restore it in
					// _OnNumPad_Closed.
					this._restoreNumPadValue = _numPad.Target.Text;
					this._numPad.Enabled = true;
					this._updateCmdBar();
					// Selects the existing text so that the first key press replaces it.
					_numPad.TargetWrapper.SelectAll();
				} 
			} catch (Exception ex) {
				ExceptionHelp.HandleException(this, "_tb_Focus", ex);
			}
		}

		private void _OnNumPad_Closed(object sender, System.EventArgs e)
		{
			try {
				if (this._numPad.DialogResult == DialogResult.Cancel) {
					// Restores the saved text to whichever box was the target; any target other
					// than X or Y falls to Z.
					if (this._numPad.Target.Equals(this._tbX)) {
						_tbX.Text = _restoreNumPadValue;
						} else if (this._numPad.Target.Equals(this._tbY)) {
						this._tbY.Text = _restoreNumPadValue;
					} else {
						this._tbZ.Text = _restoreNumPadValue;
					}
				}
				// Focus moves back to the dialog before the pad is disabled and the commands are
				// re-enabled.
				this.Focus();
				this._numPad.Enabled = false;
				this._updateCmdBar();
			} catch (Exception ex) {
				ExceptionHelp.HandleException(this, "_OnNumPad_Closed", ex);
			}
		}
		
		protected override void ActionItem_Click(object sender, System.EventArgs e) 
		{
			try {
				// Tracks which box is being parsed, so the catch block knows which box failed. For
				// example, with X "1.5" and Y "abc", textbox is _tbY when the exception fires.
				System.Windows.Forms.TextBox textbox = null;
				NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
				try {
					textbox = this._tbX;
					double.Parse(_tbX.Text, nfi);
					textbox = this._tbY;
					double.Parse(_tbY.Text, nfi);
					textbox = this._tbZ;
					double.Parse(_tbZ.Text, nfi);
				} catch (Exception ) {
					string strWarning = _calibTpsRM.GetString("VIEWCAL_TXT_INVALIDDATA");
					// Pointing the pad at the failing box lets Invalid_Close focus that box after
					// the message closes.
					_numPad.Target = textbox;
					GTPUMessageBox.Show(this, new MessageBoxEventHandler(Invalid_Close), 
						strWarning);
					// Returns without setting DialogResult, so the dialog stays open for
					// correction.
					return;
				}
				this.DialogResult = DialogResult.OK;
				this.CloseMe();
			} catch (Exception ex) {
				ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
			}
		}

		private void Invalid_Close(object sender, MessageBoxEventArgs me) 
		{
			try {
				// Focuses the first invalid box and selects its text, so the user can retype it
				// directly.
				this._numPad.TargetWrapper.Focus();
				this._numPad.TargetWrapper.SelectAll();
			} catch (Exception ex) {
				ExceptionHelp.HandleException(this, "Invalid_Close", ex);
			}
		}
		#endregion
		#endregion
	}
}
