/*
 * Calibration window in which the points are measured by a separate measurement unit, showing that
 * unit's name and its active tool next to the calibrated unit. MeasurementUnitInfo must be set
 * before IMechCalibUI.Init, because Init builds _refMechUnit from it and then subscribes to its
 * data-change events. Those events are marshalled to the UI thread to refresh the tool label.
 * Dispose removes the subscription and releases the unit. OnModPos_Click stores into the selected
 * parameter a robtarget with two sources: the pose read from the measurement unit, and the
 * external axes from the calibrated unit's task joint target.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Text;
using System.Drawing;
using RCT = DRAVEVIO.Robotics.Controllers.RapidDomain;
using RCM = DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    /// <summary>
    /// Window for generic mechunit calibration method with single RobTarget as input
    /// </summary>
    public class TpsCtrlMechUnitBaseFrameExt : TpsCtrlMechUnitBaseFrame, IMechCalibUI
    {
		#region Private members
		/// <summary>
		/// These four labels are created in InitializeComponent and placed on one row of InfoPanel;
		/// they are protected so subclasses can reach them.
		/// </summary>
		protected Label _lbRefUnit;
		protected TpsLabel _lbRefUnitName;
		protected Label _lblRefMechActiveTool;
		protected TpsLabel _lblRefMechActiveToolName;
        /// <summary>
        /// Created in IMechCalibUI.Init and owned by this window, which unsubscribes from it and
        /// disposes it in Dispose.
        /// </summary>
        protected MechUnit _refMechUnit;

        /// <summary>
        /// Starts as an empty MechUnitInfo from the constructor, so reads before the setter runs do
        /// not return null.
        /// </summary>
        private MechUnitInfo _measurementUnitInfo;
		#endregion Private members

		#region Internal Properties
        /// <summary>
        /// Info object for selected measurement mechanical unit
        /// </summary>
        internal MechUnitInfo MeasurementUnitInfo
        {
            get { return _measurementUnitInfo; }
            set
            {
                _measurementUnitInfo = value;
                // Updates the displayed name at once; a null value throws here because Name is
                // read from it.
                _lbRefUnitName.Text = value.Name;
            }
        }
        #endregion Internal Properties

		#region constructor

		/// <summary> 
		/// Create and initialize a new instance of the <c>TpsCtrlMechUnitBaseFrameExt</c> class.
		/// </summary> 
        public TpsCtrlMechUnitBaseFrameExt()
        {
            try
            {
                // This call is required by the Windows.Forms Designer.
                InitializeComponent();

                // Set after InitializeComponent; the labels it feeds must already exist.
                _measurementUnitInfo = new MechUnitInfo();

                // Language dependent initialization
                InitializeText();

            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitBaseFrameExt", e);
            }
        }

		#endregion

        #region overrides

        /// <summary>
        /// Clean up all used resourses.
        /// </summary>
        /// <param name="disposing">True if resources should be disposed, otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Repeated Dispose calls skip all the work once the control reports itself
                // disposed.
                if (!this.IsDisposed)
                {
                    if (disposing)
                    {
                        if (_refMechUnit != null)
                        {
                            // A new delegate for the same method and target compares equal to the
                            // one added in Init, so this line removes that subscription before the
                            // unit is disposed.
                            _refMechUnit.MechUnitDataChanged -= new MechUnitDataEventHandler(_refMechUnit_MechUnitDataChanged);
                            _refMechUnit.Dispose();
                            _refMechUnit = null;
                        }
                    }

                    // base.Dispose runs for both the disposing and finalizer paths, but only while
                    // not yet disposed.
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

		#region method members

		/// <summary>
        /// Initializing object data members for text to selected language
        /// </summary>
        protected void InitializeText()
        {
            // This hides the base InitializeText rather than overriding it; the base constructor
            // has already run the base version, and this call repeats it after this class's labels
            // exist.
            base.InitializeText();
            // This window leaves the action label empty.
            LabelAction.Text = String.Empty;
            _lbRefUnit.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MEASURE_UNIT:");
            _lblRefMechActiveTool.Text = _calibTpsRM.GetString("VIEWCAL_TXT_ACTTOOL:");
        }

        /// <summary>
        // Get parameter description to display in list view, using point number
        /// </summary>
        /// <param name="param">Parameter object for current calibrarion point</param>
        /// <returns>Formated paranete description string</returns>
        protected override string GetParamDescription(MethodParameter param)
        {
            try
            {
                // Special point texts apply only to OrbitCalibration. Any name starting with "Pos"
                // maps to the X text if it ends in "X" and to the Y text otherwise, so "PosX" gets
                // the X text and "PosY" the Y text; any name starting with "Neg" gets the
                // negative-X text.
                if (_method.Name == "OrbitCalibration")
                {
                    string posPoint = "Pos";
                    if (param.Name.StartsWith(posPoint))
                    {
                        if (param.Name.EndsWith("X"))
                            return _calibTpsRM.GetString("VIEWCAL_TXT_POINT_POS_X");
                        else
                            return _calibTpsRM.GetString("VIEWCAL_TXT_POINT_POS_Y");
                    }

                    string negPoint = "Neg";
                    if (param.Name.StartsWith(negPoint))
                    {
                        return _calibTpsRM.GetString("VIEWCAL_TXT_POINT_NEG_X");
                    }
                }

                // All other methods and names fall back to the base description.
                return base.GetParamDescription(param);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "GetParamDescription", e);
            }

            // This is reached only after an exception was handled above.
            return String.Empty;
        }
        #endregion method members

        #region overrides
        /// <summary>
        // Handle user pressed modify point.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameter</param>
        protected override void OnModPos_Click(object sender, EventArgs e)
        {
            try
            {
                ListViewItem item = _lvItems.SelectedItem;
                // With no point selected, the click does nothing.
                if (item == null)
                {
                    return;
                }

                RCT.CoordinateSystemType csSystem;
                // LinTrackCalibration reads the measurement unit's position in tool coordinates;
                // every other method uses work coordinates.
                if (_method.Name == "LinTrackCalibration")
        			csSystem = RCT.CoordinateSystemType.Tool;
                else
                	csSystem = RCT.CoordinateSystemType.Work;

                // Get Guide position
                RCT.RobTarget robTarget = new RCT.RobTarget();
                // The pose comes from the measurement unit named in _measurementUnitInfo, not from
                // the calibrated unit; when CheckGetPos reports failure, the point is left
                // unchanged.
                if (!CheckGetPos(MechUnit.GetPosition(_measurementUnitInfo.Name,
                    ref robTarget, csSystem)))
                {
					return;
				}

                // Get Calib TCP position
                RCT.JointTarget calibTCPPos = RCT.JointTarget.Undefined;
				
              	// The external axes are taken from the calibrated unit's task when a reference to
              	// it exists.
              	Task task = Rapid.GetTaskReference(_mechUnit.Task);
            	if (task != null)
            		calibTCPPos = task.GetJointTarget();
            	else
            	{
            		// Otherwise a temporary Task is built from the URL "<controller
            		// URL>/RAPID/<unit name>" and disposed in the finally block, even if reading
            		// the joint target fails.
            		string taskUrl = string.Format("{0}/RAPID/{1}", DclBase.ControllerUrl, _mechUnit.MechUnitInfo.Name);
            		Task automaticMech = new Task(TaskInfo.CreateFromUrl(taskUrl));
            		try
            		{
	            		if (automaticMech != null)
	                		calibTCPPos = automaticMech.GetJointTarget();
	                }
	                finally
	                {
	            		if (automaticMech != null)
	                		automaticMech.Dispose();
	            	}
            	}
                
                // Without a defined joint target, CheckGetPos is given false and the method
                // returns before the parameter is changed.
                if (calibTCPPos != RCT.JointTarget.Undefined)
                {
                    // All six external axis values, a to f, are copied onto the measured
                    // robtarget; the measured pose itself is kept.
                    robTarget.Extax.Eax_a = calibTCPPos.ExtAx.Eax_a;
                    robTarget.Extax.Eax_b = calibTCPPos.ExtAx.Eax_b;
                    robTarget.Extax.Eax_c = calibTCPPos.ExtAx.Eax_c;
                    robTarget.Extax.Eax_d = calibTCPPos.ExtAx.Eax_d;
                    robTarget.Extax.Eax_e = calibTCPPos.ExtAx.Eax_e;
                    robTarget.Extax.Eax_f = calibTCPPos.ExtAx.Eax_f;
                }
                else
                {
                    CheckGetPos(false);
                    return;
                }
                
                // Update point in list view
                MethodParameter param = (MethodParameter)item.Tag;
                // The parameter held in the list item's Tag is replaced in place, and the second
                // column is marked as modified.
                param.Value = robTarget;

                item.SubItems[1].Text = _strModified;
                _lvItems.Invalidate();

                // Menus are refreshed after the change so they match the new list state.
                EnableMenus();
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "OnModPos_Click", ex);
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
                if (method.Name == "IRBRobotCalibration")
                {
					// This UI component is not intended for use when running this method.
					StringBuilder sbWarning = new StringBuilder();
					sbWarning.Append("Running the method '");
					sbWarning.Append(method.Name);
					sbWarning.Append("' in the UI 'TpsCtrlMechUnitBaseFrameExt' may obtain undesired results.");
					DclConsole.WriteLine("[TpsCtrlMechUnitBaseFrameExt] Warning: {0}", sbWarning.ToString());
				}
				
                // Initialize Windows controller
                Init(mechUnit, method);

                // Initialize reference mec unit
                _refMechUnit = new MechUnit(_measurementUnitInfo);
                _lblRefMechActiveToolName.Text = _refMechUnit.ActiveToolName;
                // The subscription is removed again in Dispose.
                _refMechUnit.MechUnitDataChanged += new MechUnitDataEventHandler(_refMechUnit_MechUnitDataChanged);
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
		/// Called from the constructor before InitializeText, which writes into these labels; all
		/// four share the row at y=54 inside the inherited InfoPanel.
		/// </summary>
		private void InitializeComponent()
		{
			_lbRefUnit = new Label();
			_lbRefUnitName = new TpsLabel();
			_lblRefMechActiveToolName = new TpsLabel();
			_lblRefMechActiveTool = new Label();
			// _lbRefUnit
			_lbRefUnit.Location = new Point(8,54);
			_lbRefUnit.Size = new Size(180,20);
			_lbRefUnit.Font = TpsFont.Font12b;
			// _lbRefUnitName
			_lbRefUnitName.Location = new Point(200,54);
			_lbRefUnitName.Size = new Size(100,20);
			_lbRefUnitName.Font = TpsFont.Font12b;
			// _lblRefMechActiveTool
			_lblRefMechActiveTool.Location = new Point(320,54);
			_lblRefMechActiveTool.Size = new Size(160,20);
			_lblRefMechActiveTool.Font = TpsFont.Font12b;
			// _lblRefMechActiveToolName
			_lblRefMechActiveToolName.Location = new Point(490,54);
			_lblRefMechActiveToolName.Size = new Size(140,20);
			_lblRefMechActiveToolName.Font = TpsFont.Font12b;
			//
			InfoPanel.Controls.Add(_lbRefUnit);
			InfoPanel.Controls.Add(_lbRefUnitName);
			InfoPanel.Controls.Add(_lblRefMechActiveToolName);
			InfoPanel.Controls.Add(_lblRefMechActiveTool);
		}
		#endregion

        /// <summary>
        /// Handle mechunit changed
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameter</param>
        private void _refMechUnit_MechUnitDataChanged(MechUnit sender, MechUnitDataEventArgs e)
        {
            try
            {
                // Only PropertyChange reasons update the tool name; Invoke runs the update on the
                // control's UI thread and waits for it to finish.
                if (e != null && e.Reason == RCM.MechanicalUnitDataChangeReason.PropertyChange)
                {
                    this.Invoke(
						new EventHandler(UpdateRefMechActiveToolName),
						new Object[] { sender, e });
                }
            }
            catch (Exception ex)
            {
                // Failures while handling the event, including Invoke failures, go to
                // HandleException.
                ExceptionHelp.HandleException(this, "_refMechUnit_MechUnitDataChanged", ex);
            }
        }

        /// <summary>
        /// Handle mechunit changed in other task.
        /// </summary>
        private void UpdateRefMechActiveToolName(object sender, EventArgs e)
        {
            try
            {
                // After Dispose has set _refMechUnit to null, a late update does nothing.
                if (_refMechUnit != null)
                {
                    _lblRefMechActiveToolName.Text = _refMechUnit.ActiveToolName;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "UpdateRefMechActiveToolName", ex);
            }
        }

        #endregion private methods
    }
}
