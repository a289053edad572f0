using System;
using System.Windows.Forms;
using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.Controllers;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	///	TpsCtrlMechUnitBaseFrameIRBRelative class - This is the Control Class for Base Frame IRB robot calibration with relative points.
	/// </summary>
	public class TpsCtrlMechUnitBaseFrameIRBRelative : TpsCtrlMechUnitBaseFrameExt, IMechCalibUI
	{
		private System.Windows.Forms.Label _lblActiveTool;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.TpsLabel _lblActiveToolName;
		private DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox _cbPoints;
		private RobTarget _prevRobTarget;
		private RobTarget _prevRobTargetRelative;

		/// <summary>
		///	Method Parameters for the points of the MRS-calibration method.
		/// </summary>
		private MethodParameterCollection _points;
		/// <summary>
		///	Method parameters for the RelativePoints of the MRS-calibration method.
		/// </summary>
		private MethodParameterCollection _relativePoints;
		/// <summary>
		///	Method parameter for the number of points in the MRS-calibration method.
		/// </summary>
		private MethodParameter _noPointsParam;

		/// <summary>
		/// TpsCtrlMechUnitBaseFrameIRBRelative constructor.	
		/// </summary>
        public TpsCtrlMechUnitBaseFrameIRBRelative()
		{
			try
			{

				//
				// Required for Windows Form Designer support.
				//
				InitializeComponent();

				// The font is set again here after InitializeComponent, which also assigns it.
				LabelAction.Font		= LabelDescription.Font;
				InitializeText();
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitBaseFrameIRBRelative", err);
			}

		}
		/// <summary>
		///	Cleans up any resources being used.
		/// </summary>
		/// <param name="disposing">
		///	Dispose only if disposing is true.
		/// </param>
		protected override void Dispose( bool disposing )
		{
			try
			{
				// The IsDisposed guard prevents a second Dispose call from removing the handlers
				// or disposing the base class again.
				if (!this.IsDisposed)
				{
					if(disposing)
					{
						if (_mechUnit != null)
						{
							_mechUnit.MechUnitDataChanged -= new DRAVEVIO.Robotics.Dcl.Motion.MechUnitDataEventHandler(_mechUnit_MechUnitDataChanged);
						}
						if (_refMechUnit != null)
						{
							_refMechUnit.MechUnitDataChanged -= new DRAVEVIO.Robotics.Dcl.Motion.MechUnitDataEventHandler(_refMechUnit_MechUnitDataChanged);
						}
					}
					base.Dispose( disposing );
				}
			}

			catch(GeneralException gE)
			{
				ExceptionHelp.ReThrowException(this, "Dispose",gE);
			}

			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "Dispose", err);
			}
		}

		/// <summary>
		/// Initializes texts of some of the controls .
		/// </summary>
		protected void InitializeText()
		{
			base.InitializeText();
			LabelAction.Text			= _calibTpsRM.GetString("VIEWMRS_TXT_CALMETHOD_NROFPOINTS");
			_lblActiveTool.Text			= _calibTpsRM.GetString("VIEWCAL_TXT_ACTTOOL:");
		}

		/// <summary>
		///	Generates the data to be saved.
		/// </summary>
		/// <returns>
		///	ArrayList of the generated data.
		/// </returns>
		protected override System.Collections.ArrayList GenerateDataToSave()
		{
			try
			{
				System.Collections.ArrayList dataToSave = new System.Collections.ArrayList();
				int noPoints = _lvItems.Items.Count;
				for (int i=0; i < noPoints; i++)
				{
					//Only save the points, NumPoint and GripperLoad will be taken by program loader
					if (_lvItems.Items[i].Tag is MethodParameter)
					{
						//Valid point
						TpsCtrlMasterMethodPoints.DataEx item = new TpsCtrlMasterMethodPoints.DataEx(_points[i].Name,
							"robtarget", _points[i].Value);
						dataToSave.Add(item);
						// Relative points are saved under their name with an "R" suffix so that
						// they do not clash with the base point of the same name. MatchLoadedValue
						// strips the suffix by the same rule.
						item = new TpsCtrlMasterMethodPoints.DataEx(_relativePoints[i].Name + "R",
							"robtarget", _relativePoints[i].Value);
						dataToSave.Add(item);
					}
				}
				return dataToSave;
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "GenerateDataToSave", err);
				return null;
			}
		}

		/// <summary>
		///	Method used to notify the user control about loaded data. Overrides method in base class.
		/// </summary>
		/// <param name="name">
		///	The name of the data.
		/// </param>
		/// <param name="value">
		///	The value of the data.
		/// </param>
		protected override void MatchLoadedValue(string name, object value)
		{
			try
			{
				// Base points are matched first, so a loaded name without the "R" suffix always
				// goes to the base collection. Names that match neither collection are ignored.
				foreach(MethodParameter mp in _points)
				{
					if (mp.Name == name)
					{
						mp.Value = value;
						return;
					}
				}
				foreach(MethodParameter mp in _relativePoints)
				{
					if (mp.Name + "R" == name)
					{
						mp.Value = value;
						return;
					}
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "MatchLoadedValue", err);
			}

		}

		/// <summary>
		/// Method which initializes calibration window.
		/// </summary>
		/// <param name="mechUnit">
		/// Selected mechanical unit.
		/// </param>
		/// <param name="method">
		///	Reference to the NewCalibration method if available.
		/// </param>
		void IMechCalibUI.Init(MechUnit mechUnit, DRAVEVIO.Robotics.Dcl.Rapid.Method method)
		{
			try
			{
				try
				{
					_points = (MethodParameterCollection)method.Parameters.GetParamItem("Points").Value;
					_relativePoints = (MethodParameterCollection)method.Parameters.GetParamItem("RelativePoints").Value;
					_noPointsParam = method.Parameters.GetParamItem("NumPoints");
				}
				catch(Exception)
				{
					// A missing or wrongly typed parameter is reported as one ArgumentException,
					// whatever the underlying cause was.
					throw new ArgumentException("Method to calibrate an MRS system has not correct parameters");
				}
				//Set the valid points into the combobox
				for (int i=0; i<_cbPoints.Items.Count; i++)
				{
					// If the stored NumPoints is not one of the 3 to 10 entries, no item is
					// selected.
					if(_cbPoints.Items[i].ToString() == _noPointsParam.Value.ToString())
					{
						_cbPoints.SelectedIndex = i;
						break;
					}
				}
				// The collections are reset before the base Init runs. _mechUnit is read only
				// after the base Init, which is where it is presumably assigned.
				ResetRobTargets();
				Init(mechUnit, method);
				_lblActiveToolName.Text = _mechUnit.ActiveToolName;

				// Init Tool information in the Reference Mechanical Unit plane.
				_refMechUnit = new MechUnit(this.MeasurementUnitInfo);
				_lblRefMechActiveToolName.Text = _refMechUnit.ActiveToolName;

				// Register the mechanical unit changed event.
				_mechUnit.MechUnitDataChanged += new DRAVEVIO.Robotics.Dcl.Motion.MechUnitDataEventHandler(_mechUnit_MechUnitDataChanged);
				_refMechUnit.MechUnitDataChanged += new DRAVEVIO.Robotics.Dcl.Motion.MechUnitDataEventHandler(_refMechUnit_MechUnitDataChanged);
			}
			catch(GeneralException gE)
			{
				ExceptionHelp.ReThrowException(this, "Init", gE);
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "Init", err);
			}
		}

		/// <summary>
		/// Initializes the components of the control.
		/// </summary>
		private void InitializeComponent() 
		{
			//
			// Init class specific controls
			//
			_lblActiveTool					= new System.Windows.Forms.Label();
			_lblActiveToolName				= new DRAVEVIO.Robotics.Tps.Windows.Forms.TpsLabel();
			_cbPoints						= new DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox();

			//
			// Set properties for controls
			//
			this.LabelAction.Font			= LabelDescription.Font;
			this.LabelItemType.Font			= TpsFont.Font12b;
			this.LabelItemType.Height		= 20;
			this.LabelItemType.Location 	= new System.Drawing.Point(8, 8);
			this.LabelItem.Font				= TpsFont.Font12b;
			this.LabelItem.Size				= new System.Drawing.Size(100, 20);
			this.LabelItem.Location			= new System.Drawing.Point(200, 8);
			this._lblActiveTool.Location	= new System.Drawing.Point(320, 8);
			this._lblActiveTool.Size		= new System.Drawing.Size(160, 20);
			this._lblActiveTool.Font		= TpsFont.Font12b;
			this._lblActiveToolName.Location= new System.Drawing.Point(480, 8);
			this._lblActiveToolName.Size	= new System.Drawing.Size(140, 20);
			this._lblActiveToolName.Font	= TpsFont.Font12b;
			this._lbRefUnit.Location		= new System.Drawing.Point(8, 32);
			this._lbRefUnit.Font			= TpsFont.Font12b;
			this._lbRefUnitName.Location	= new System.Drawing.Point(200, 32);
			this._lbRefUnitName.Font		= TpsFont.Font12b;
			this._lblRefMechActiveTool.Location		= new System.Drawing.Point(320, 32);
			this._lblRefMechActiveTool.Font			= TpsFont.Font12b;
			this._lblRefMechActiveToolName.Location	= new System.Drawing.Point(480, 32);
			this._lblRefMechActiveToolName.Font		= TpsFont.Font12b;

			//
			// Number of points
			//
			this._cbPoints.Location 		= new System.Drawing.Point(184, 70);
			this._cbPoints.Font				= TpsFont.Font12b;
			this._cbPoints.Size				= new System.Drawing.Size(176, 28);
			this._cbPoints.Items.Add("3");
			this._cbPoints.Items.Add("4");
			this._cbPoints.Items.Add("5");
			this._cbPoints.Items.Add("6");
			this._cbPoints.Items.Add("7");
			this._cbPoints.Items.Add("8");
			this._cbPoints.Items.Add("9");
			this._cbPoints.Items.Add("10");
			this._cbPoints.SelectedIndexChanged	+= new EventHandler(_cbPoints_SelectedIndexChanged);
			// Add all controls
			this.InfoPanel.Controls.Add(_cbPoints);
			_cbPoints.BringToFront();
			this.InfoPanel.Controls.Add(this._lblActiveToolName);
			this.InfoPanel.Controls.Add(this._lblActiveTool);
		}

		/// <summary>
		///	Gets RobTarget data from the current physical position of the robot.
		/// </summary>
		/// <param name="sender">
		///	The sending object.
		/// </param>
		/// <param name="e">
		///	The event arguments.
		/// </param>
		protected override void OnModPos_Click(object sender, System.EventArgs e)
		{
			DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem item;
			RobTarget rt = default(RobTarget), relrt = default(RobTarget);
			try
			{
				item = _lvItems.SelectedItem;
				if (item == null)
				{
					return;
				}
				// The robot is read in Base coordinates but the measuring unit is read in World
				// coordinates. If either read fails, nothing is stored.
				if (!CheckGetPos(MechUnit.GetPosition(_mechUnit.MechUnitInfo.Name, ref rt, CoordinateSystemType.Base)))
				{
					return;
				}
				if (!CheckGetPos(MechUnit.GetPosition(this.MeasurementUnitInfo.Name,
					ref relrt, CoordinateSystemType.World)))
				{
					return;
				}
				if (IsValidCalibPos(rt, relrt))
				{
					// The accepted pair becomes the reference for the next motion check, even when
					// it is stored in a different row.
					_prevRobTarget = rt;
					_prevRobTargetRelative = relrt;
					MethodParameter mp = (MethodParameter)item.Tag;
					mp.Value = rt;
					int index = item.Index;
					// The list row index is used as an index into both collections, so the row
					// order must follow the collection order.
					_points[index].Value = rt;
					_relativePoints[index].Value = relrt;
					item.SubItems[1].Text = _strModified;
					_lvItems.Invalidate();
					EnableMenus();
				}
				else
				{
					GTPUMessageBox.Show(this, null, _calibTpsRM.GetString("VIEWMRS_TXT_CALMETHOD_ROBTARGET_NOK"),
						_calibTpsRM.GetString("VIEWMRS_COMMONTXT_WARNING"),MessageBoxIcon.Exclamation,MessageBoxButtons.OK);
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.HandleException(this, "OnModPos_Click", err);
			}
		}
		//
		// NumPoints combobox changed eventhandler.
		//
		private void _cbPoints_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				int currentPoints = (int)_noPointsParam.Value;
				int nrPoints = Convert.ToInt32(_cbPoints.Items[_cbPoints.SelectedIndex].ToString());
				if(currentPoints == nrPoints)
				{
					//No affect
					return;
				}
				if(nrPoints < currentPoints)
				{
					//Check if the last valid point has values
					bool pointsAreAssigned = false;
					// The loop reads list items nrPoints to currentPoints-1, the rows that are
					// removed. Example: going from 6 to 4 points checks items 4 and 5.
					for (int i = nrPoints; i <= (currentPoints - 1); i++)
					{
						if(((MethodParameter)_lvItems.Items[i].Tag).Value != null)
						{
							pointsAreAssigned = true;
							break;
						}
					}
					if (pointsAreAssigned)
					{
						GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarningMessage_Close), _calibTpsRM.GetString("VIEWMRS_TXT_CALWARNING"),
							_calibTpsRM.GetString("VIEWMRS_COMMONTXT_WARNING"),MessageBoxIcon.Exclamation,MessageBoxButtons.YesNo);
					}
					else
					{
						// With no stored values in that range, the removal runs at once, with no
						// prompt, through the same path as a Yes answer.
						this.WarningMessage_Close(null, new MessageBoxEventArgs(DialogResult.Yes, String.Empty));
					}
				}
				else
				{
					//More points asked, fill with empty MethodParameters
					for(int i = currentPoints + 1; i <= nrPoints; i++)
					{
						MethodParameter mp;
						mp = new MethodParameter(String.Format("Point{0}", i), DRAVEVIO.Robotics.Dcl.Rapid.RapidDataType.RobTarget);
						_relativePoints.Add(mp);
						_points.Add(mp.Clone() as MethodParameter);
					}
					// NumPoints is updated before the list view is rebuilt, because InitListView
					// reads the enlarged collection.
					_noPointsParam.Value = nrPoints;
					InitListView();
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.HandleException(this, "_cbPoints_SelectedIndexChanged", err);
			}
		}

		/// <summary>
		///	Initialize list view with data. Overrides method in base class.
		/// </summary>
		protected override void InitListView()
		{
			try
			{
				_lvItems.Items.Clear();
				AddRobTargetsToListView(_points);
				_lvItems.Invalidate();
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "InitListView", err);
			}
		}

		/// <summary>
		/// Reset all robtargets.
		/// </summary>
		protected override void ResetRobTargets()
		{
			try
			{
				ResetRobTargetsFromCollection(_points);
				ResetRobTargetsFromCollection(_relativePoints);
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "ResetRobTargets", err);
			}
		}
		//
		// Check if the message box is closed with YES
		// If so delete the superfluous calibration points.
		//
		private void WarningMessage_Close(object sender, MessageBoxEventArgs me)
		{
			try
			{
				int currentPoints = (int)_noPointsParam.Value;
				// On No, the combobox is set back to the stored count. This raises
				// SelectedIndexChanged again, which returns early because the counts now match.
				if (me.DialogResult == DialogResult.No)
				{
					//Restore the combobox item
					for (int i=0; i<this._cbPoints.Items.Count; i++)
					{
						if(_cbPoints.Items[i].ToString() == _noPointsParam.Value.ToString())
						{
							_cbPoints.SelectedIndex = i;
							break;
						}
					}
				}
				if(me.DialogResult == DialogResult.Yes)
				{
					//Fewer points asked, delete points that are not needed
					int nrPoints = Convert.ToInt32(this._cbPoints.Items[this._cbPoints.SelectedIndex].ToString());
					// Example: 7 relative points cut down to 4 gives delNr 3, which removes
					// indices 4 to 6 from both collections. Both collections must have the same
					// length for the same range to be valid in each.
					int delNr = _relativePoints.Count - nrPoints;
					_relativePoints.RemoveRange(nrPoints, delNr);
					_points.RemoveRange(nrPoints, delNr);
					// NumPoints changes only after a Yes answer, so a No answer leaves the stored
					// count matching the collections.
					_noPointsParam.Value = nrPoints;
					InitListView();
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.HandleException(this, "WarningMessage_Close", err);
			}
		}
		private bool IsValidCalibPos(RobTarget robTarget, RobTarget robTargetRel)
		{
			try
			{
				// A pair is accepted when both units moved or neither did, with the previous pair
				// as the reference. Only the translation is compared, so a pure reorientation
				// counts as no move on either side.
				bool differentTransBase = TransDiff(robTarget.Trans, _prevRobTarget.Trans);
				bool differentTransRelative = TransDiff(robTargetRel.Trans, _prevRobTargetRelative.Trans);

				// Here the robot base position is unchanged but the measuring unit moved, so the
				// pair cannot belong to one physical motion and is rejected.
				if(!differentTransBase)
				{
					if(differentTransRelative)
					{
						return false;
					}
				}
				// Here the robot moved but the measuring unit reported the same position, which is
				// rejected for the same reason.
				if(differentTransBase)
				{
					if(!differentTransRelative)
					{
						return false;
					}
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "IsValidCalibPos", err);
			}
			// Both the matching outcome and any exception handed to GenerateException end up here
			// returning true.
			return true;
		}
		private bool TransDiff(Pos pos1, Pos pos2)
		{
			// Exact equality on every coordinate, with no tolerance, so any nonzero change on any
			// axis counts as moved.
			if(pos1.X != pos2.X || pos1.Y != pos2.Y || pos1.Z != pos2.Z)
				return true;
			return false;
		}
		private bool RotDiff(Orient ori1, Orient ori2)
		{
			// Returns true only when all four quaternion components differ, so a change in just
			// one component reports no rotation difference.
			if(ori1.Q1 != ori2.Q1 && ori1.Q2 != ori2.Q2
				&& ori1.Q3 != ori2.Q3 && ori1.Q4 != ori2.Q4)
				return true;
			return false;
		}
		/// <summary>
		/// Called when mechanical unit data have changed. Update the active tool information.
		/// </summary>
		/// <param name="sender">MechUnit manipulator.</param>
		/// <param name="args">MechUnit event data.</param>
		private void _mechUnit_MechUnitDataChanged(MechUnit sender, MechUnitDataEventArgs args)
		{
			try
			{
				if (args != null && args.Reason == DRAVEVIO.Robotics.Controllers.MotionDomain.MechanicalUnitDataChangeReason.ActiveToolChanged)
				{
                 // Invoke marshals the label update onto the UI thread, because the event may be
                 // raised on another thread. Only active-tool changes are forwarded.
                 Invoke(new EventHandler(UpdateActiveToolName),
					new object[] {sender, args});
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.HandleException(this, "_mechUnit_MechUnitDataChanged", err);
			}
		}
		private void UpdateActiveToolName(object sender, EventArgs args)
		{
			try
			{
				if (_mechUnit != null)
				{
					_lblActiveToolName.Text = _mechUnit.ActiveToolName;
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "UpdateActiveToolName", err);
			}
		}

		/// <summary>
		/// Called when mechanical unit data have changed. Update the reference mechanic unit active tool information.
		/// </summary>
		/// <param name="sender">MechUnit manipulator.</param>
		/// <param name="e">MechUnit event data.</param>
		private void _refMechUnit_MechUnitDataChanged(MechUnit sender, MechUnitDataEventArgs e)
		{
			try
			{
				if (e != null && e.Reason == DRAVEVIO.Robotics.Controllers.MotionDomain.MechanicalUnitDataChangeReason.ActiveToolChanged)
				{
				Invoke(new EventHandler(UpdateRefMechActiveToolName),
					new object[] {sender, e});
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.HandleException(this, "_refMechUnit_MechUnitDataChanged", err);
			}
		}
		private void UpdateRefMechActiveToolName(object sender, EventArgs args)
		{
			try
			{
				if (_refMechUnit != null)
				{
					_lblRefMechActiveToolName.Text = _refMechUnit.ActiveToolName;
				}
			}
			catch(Exception err)
			{
				ExceptionHelp.GenerateException(this, "UpdateRefMechActiveToolName", err);
			}
		}
	}
}
