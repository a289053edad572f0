/*
 * Calibration window for IRB robot calibration. It shows the active tool of the calibrated unit
 * and a read-only reference point written as "x=..., y=..., z=...". The "..." button parses that
 * text back into three numbers and opens TpsCtrlMechUnitRefPoint with them. On OK, the dialog's
 * values are written back both to the text and to the method parameters TipX, TipY and TipZ.
 * IMechCalibUI.Init resets the reference to zeros, runs the base Init, and subscribes to the
 * unit's data-change events so the tool label stays current; Dispose removes that subscription.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Globalization; 
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;
using Button = System.Windows.Forms.Button;
using TextBox = System.Windows.Forms.TextBox;
using RCT = DRAVEVIO.Robotics.Controllers.RapidDomain;
using RCM = DRAVEVIO.Robotics.Controllers.MotionDomain;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    /// <summary>
    /// Window for generic mechunit calibration method with single RobTarget as input
    /// </summary>
    public class TpsCtrlMechUnitBaseFrameIRB : TpsCtrlMechUnitBaseFrame, IMechCalibUI
    {
		#region Private members
		/// <summary>
		/// Created and placed in InitializeComponent; the text box is read-only, so it changes only
		/// through FillReferenceText.
		/// </summary>
		private Label _lblActiveTool;
		private TpsLabel _lblActiveToolName;
		private TextBox _tbRefPoint;
		private Button _btRefPoint;
		#endregion Private members

		#region constructor

		/// <summary> 
		/// Create and initialize a new instance of the <c>TpsCtrlMechUnitBaseFrameIRB</c> class.
		/// </summary> 
        public TpsCtrlMechUnitBaseFrameIRB()
        {
            try
            {
                // This call is required by the Windows.Forms Designer.
                InitializeComponent();

                // Language dependent initialization
                InitializeText();

            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitBaseFrameIRB", e);
            }
        }

		#endregion

		#region method members
        /// <summary>
        /// Fill the text field with a new reference.
        /// </summary>
        /// <param name="x">entered x-position.</param>
        /// <param name="y">entered y-position.</param>
        /// <param name="z">entered z-position.</param>
        private void FillReferenceText(double x, double y, double z)
        {
            try
            {
                StringBuilder sbRefText = new StringBuilder();
                sbRefText.Append("x=");
                // Invariant formatting always uses "." as the decimal point, which matches the
                // en-US parse in _btRefPoint_Click; for example, (1.5, 0, -2) gives "x=1.5, y=0,
                // z=-2".
                sbRefText.Append(x.ToString(CultureInfo.InvariantCulture));
                sbRefText.Append(", y=");
                sbRefText.Append(y.ToString(CultureInfo.InvariantCulture));
                sbRefText.Append(", z=");
                sbRefText.Append(z.ToString(CultureInfo.InvariantCulture));                
                _tbRefPoint.Text = sbRefText.ToString();
            }
            catch (Exception e)
            {
                // A formatting failure leaves the previous reference text in place.
                ExceptionHelp.GenerateException(this, "FillReferenceText", e);
            }
        }

		/// <summary>
        /// Initializing object data members for text to selected language
        /// </summary>
        protected void InitializeText()
        {
            // The designer put the raw resource key in LabelAction; here it is replaced by the
            // translated text.
            LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_BASEFRAME_REF:");
            _lblActiveTool.Text = _calibTpsRM.GetString("VIEWCAL_TXT_ACTTOOL:");
            // The base part runs last and sets the mechanical-unit label.
            base.InitializeText();
        }

        #endregion method members

        #region overrides

        /// <summary>
        /// Clean up all used resourses.
        /// </summary>
        /// <param name="disposing">True if resources should be disposed, otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!this.IsDisposed)
                {
                    if (disposing)
                    {
                        // Only the handler added in Init is removed here; the unit object itself
                        // is left to the base class.
                        if (_mechUnit != null)
                        {
                            _mechUnit.MechUnitDataChanged -= new MechUnitDataEventHandler(_mechUnit_MechUnitDataChanged);
                        }
                    }

                    // base.Dispose runs only while the control is not yet disposed.
                    base.Dispose(disposing);
                }
            }
            catch (GeneralException ge)
            {
                ExceptionHelp.ReThrowException(this, "Dispose", ge);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "Dispose", e);
            }
        }
        #endregion overrides

        #region message handlers
        
        #region IMechCalibUI Members
		void IMechCalibUI.Init(MechUnit mechUnit, Method method)
		{
			try
			{
                // Check if unsupported calibration method running
                if (method.Name != "IRBRobotCalibration")
                {
					// This UI component is not intended for use when running this method.
					StringBuilder sbWarning = new StringBuilder();
					sbWarning.Append("Running the method '");
					sbWarning.Append(method.Name);
					sbWarning.Append("' in the UI 'TpsCtrlMechUnitBaseFrameIRB' may obtain undesired results.");
					DclConsole.WriteLine("[TpsCtrlMechUnitBaseFrameIRB] Warning: {0}",sbWarning.ToString());
                }

				// Initialize reference display
                FillReferenceText(0, 0, 0);

				// Initialize Windows controller
                Init(mechUnit, method);

                // Initialize tool data from collection
                _lblActiveToolName.Text = _mechUnit.ActiveToolName;
                // Moves the tool name label to the front of InfoPanel's z-order.
                _lblActiveToolName.BringToFront();

                // Subscribes after base Init, which sets the _mechUnit used here.
                _mechUnit.MechUnitDataChanged += new MechUnitDataEventHandler(_mechUnit_MechUnitDataChanged);
            }
            catch (GeneralException ge)
            {
                // GeneralException is passed on through ReThrowException, while other exceptions
                // are wrapped by GenerateException.
                ExceptionHelp.ReThrowException(this, "Init", ge);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "Init", e);
            }

		}
		#endregion

		#endregion

        #region private methods

		#region Initialize Component
		/// <summary>
		/// Besides adding its own controls, this moves and resizes the inherited LabelAction,
		/// LabelItem and LabelItemType; it is called before InitializeText, which needs these
		/// controls.
		/// </summary>
		private void InitializeComponent()
		{
			_lblActiveTool = new Label();
			_lblActiveToolName = new TpsLabel();
			_tbRefPoint = new TextBox();
			_btRefPoint = new Button();
			//  
			_lblActiveTool.Location = new Point(8,32);
			_lblActiveTool.Size = new Size(170,23);
			_lblActiveTool.Font = LabelItem.Font;
			_lblActiveToolName.Location = new Point(180,32);
			_lblActiveToolName.Size = new Size(460,23);
			_lblActiveToolName.Font = LabelItem.Font;
			LabelAction.Size = new Size(170,24);
			LabelAction.Font = LabelDescription.Font;
			LabelAction.Text = "VIEWCAL_TXT_BASEFRAME_REF:";                                                      
			LabelItem.Size = new Size(100,24);   
			LabelItem.Location = new Point(180,8);
			LabelItemType.Location = new Point(8,8);             
			_tbRefPoint.BackColor = Color.White;
			_tbRefPoint.Location = new Point(184, 72);
			_tbRefPoint.ReadOnly = true;
			_tbRefPoint.Size = new Size(304, 25);
			_tbRefPoint.Font = TpsFont.Font12b;			
			_btRefPoint.BackColor = SystemColors.Control;
			_btRefPoint.Location = new Point(488, 72);
			_btRefPoint.Size = new Size(54, 25);
			_btRefPoint.Text = "...";
			_btRefPoint.Font = TpsFont.Font13b;
			_btRefPoint.Click += new System.EventHandler(this._btRefPoint_Click);
			//                       
			InfoPanel.Controls.Add(_tbRefPoint);
			InfoPanel.Controls.Add(_btRefPoint);
			InfoPanel.Controls.Add(_lblActiveToolName);
			InfoPanel.Controls.Add(_lblActiveTool);
			//                                       
		}
		#endregion

		/// <summary>
		/// Open serach reference position dialog
		/// </summary>        
		private void _btRefPoint_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Extract the position from the reference text
				string strRefPos = _tbRefPoint.Text;
				// The text normally comes from FillReferenceText, so splitting on commas gives
				// three "name=value" parts; with fewer parts, the indexing below throws and the
				// outer catch handles it.
				string[] RefPoint = strRefPos.Split(',');

				double [] tempPosOut = new double[3];
				// Parsing with the en-US format matches the invariant "." written by
				// FillReferenceText.
				NumberFormatInfo ni = new CultureInfo("en-US", false).NumberFormat;
				for (int i = 0; i < 3; i++)
				{
					if (RefPoint[i] != null)
					{
						string[] sTemp = RefPoint[i].Split('=');
						try
						{
							// For " y=0", splitting on "=" gives "0" as the second piece; an
							// unparsable value falls back to 0 for that coordinate alone.
							tempPosOut[i] = Double.Parse(sTemp[1], ni);
						}
						catch (Exception ex)
						{
							ExceptionHelp.TraceUnhandledSystemExceptions(this, "_btRefPoint_Click", ex);
							tempPosOut[i] = 0;
						}
					}
				}

				// Open reference position dialog for expert users
				this.Enabled = false;
				TpsCtrlMechUnitRefPoint dlg = new TpsCtrlMechUnitRefPoint();
				StringBuilder sbTitle = new StringBuilder();
				sbTitle.Append(this.Text);
				sbTitle.Append(" - ");
				sbTitle.Append(this.LabelDescription.Text);
				// The dialog title is this window's text, then " - ", then the method description.
				dlg.Text = sbTitle.ToString();
				dlg.Icon = this.Icon;
				// The result is read in the Closed handler, not here, because ShowMe does not
				// return a result.
				dlg.Closed += new System.EventHandler(this.OnRefPoints_Closed);
				dlg.Init(_mechUnit);
				// The dialog opens with the coordinates parsed from the current text.
				dlg.RefPointX = tempPosOut[0];
				dlg.RefPointY = tempPosOut[1];
				dlg.RefPointZ = tempPosOut[2];
				dlg.ShowMe(this.Parent);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "_btRefPoint_Click", ex);
			}
		}

		/// <summary>
		/// Get result from search reference position dialog
		/// </summary>
		protected void OnRefPoints_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// Get result values
				TpsCtrlMechUnitRefPoint dlg = (TpsCtrlMechUnitRefPoint)sender;
				// Only OK changes the text and the parameters; Cancel or any other result leaves
				// both as they were.
				if (dlg.DialogResult == DialogResult.OK)
				{
					// Update calibration text reference
                    FillReferenceText(dlg.RefPointX, dlg.RefPointY, dlg.RefPointZ);
                    
                    // Update method parameters
					MethodParameter param = _method.Parameters.GetParamItem("TipX");
					if (param != null)
						param.Value = dlg.RefPointX;
					param = _method.Parameters.GetParamItem("TipY");
					if (param != null)
						param.Value = dlg.RefPointY;
					param = _method.Parameters.GetParamItem("TipZ");
					if (param != null)
						param.Value = dlg.RefPointZ;
				}

				// Clean up components and enable calibration form
				dlg.Dispose();
				this.Enabled = true;
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "OnRefPoints_Closed", ex);
			}
		}

        /// <summary>
        /// Handle mechunit changed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="args">Event parameter</param>
        private void _mechUnit_MechUnitDataChanged(MechUnit sender, MechUnitDataEventArgs args)
        {
            try
            {
                // Only PropertyChange reasons update the label; Invoke runs the update on the UI
                // thread and waits for it to finish.
                if (args != null && args.Reason == RCM.MechanicalUnitDataChangeReason.PropertyChange)
                {
                    this.Invoke(
						new EventHandler(UpdateActiveToolName),
						new Object[] { sender, args });
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.HandleException(this, "_mechUnit_MechUnitDataChanged", e);
            }
        }
        /// <summary>
        /// Handle mechunit changed in other task.
        /// </summary>
        private void UpdateActiveToolName(object sender, EventArgs args)
        {
            try
            {
                // When no unit has been set, the label is left unchanged.
                if (_mechUnit != null)
                {
                    _lblActiveToolName.Text = _mechUnit.ActiveToolName;                    
                }
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "UpdateActiveToolName", e);
            }
        }

        #endregion private methods
    }
}
