/*
 * Shows a teach-pendant dialog with the robot calibration state of one mechanical unit: status
 * labels coloured by that state, a robot image painted in the info panel, and a list of joints
 * with their factory and latest calibration methods. After construction, Init must run: it stores
 * the unit, the TAF site and the parent, finds the RAPID task that owns the unit, and fills the
 * labels and the list. The action item creates a default program if the task has none and the user
 * agrees. It then makes sure a program pointer exists and finds the service routine named after
 * the calibration method used. It moves the pointer there under edit mastership and launches
 * TpsViewRapid. The menu item opens a manual calibration view, and when that view closes this
 * dialog refreshes and shows itself again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;
using DRAVEVIO.Robotics.Tps.Calibration;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Task = DRAVEVIO.Robotics.Dcl.Rapid.Task;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using ColumnHeader = DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader;
using MainMenu = DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu;
using MenuItem = DRAVEVIO.Robotics.Tps.Windows.Forms.MenuItem;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
	/// <summary>
	/// Description of TpsCtrlMechUnitRobCal.	
	/// </summary>
	public class TpsCtrlMechUnitRobCal : GTPUMasterDialog_Input1
	{
		#region Member variables
		/// <summary>
		/// Error code that ShowProgramEditorView turns into a warning dialog instead of an error
		/// report when resetting the program pointer fails.
		/// </summary>
		private const int RtkPendingRequest = -1073442809;
		private MechUnit _mechUnit;
		private ListView _list;
		private CalibTpsResourceManager _calibTpsRM;
		private TpsCtrlMechUnitCalib _calibUI;
		/// <summary>
		/// Drawn by InfoPanel_Paint; InitializeComponent loads a generic robot image, which Init
		/// replaces with the image keyed by the unit's type.
		/// </summary>
		private Image _robotImage;
		private Controller _dclController;
		/// <summary>
		/// Control on which the manual calibration view is shown, and on which this dialog is shown
		/// again after that view closes.
		/// </summary>
		private Control _parent;
		private Dcl.Motion.Motion _motion;
	    private Dcl.Rapid.Rapid _rapid;
	    /// <summary>
	    /// Set by GetTaskInfo during Init; the action item, the service routine lookup and the
	    /// program pointer calls all read it, so they need Init to have found a task.
	    /// </summary>
	    private Task _task;
	    /// <summary>
	    /// Service routine found by CheckIfServiceRoutineExists; SetPPServiceRoutine moves the
	    /// program pointer to it.
	    /// </summary>
	    private Routine _routine;
        private ITafSite _itafSite;
        /// <summary>
        /// Lock taken from the list's own item collection in the constructor, so _list must already
        /// exist when it is read.
        /// </summary>
        readonly object _lvItemsSyncRoot;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor, init process can throw Exceptions
		/// </summary>
		/// <exception cref="DRAVEVIO.Robotics.GeneralException">If cannot init;</exception>
		public TpsCtrlMechUnitRobCal()
		{
		    try 
		    {
		        // The finally block restores the default cursor even if building the dialog fails.
		        Cursor.Current = Cursors.WaitCursor;
    
		        _calibTpsRM	    = new CalibTpsResourceManager();
		        _dclController = new Controller();
		        _rapid         = new Dcl.Rapid.Rapid();

		        // Creates _list, so it must run before ABBinit names the list and before its
		        // SyncRoot is read.
		        InitializeComponent();
                ABBinit();

                this.Name       = "RobCal";
                _lvItemsSyncRoot = _list.Items.SyncRoot;
            }
			catch	(GeneralException ge)	
			{		ExceptionHelp.ReThrowException(this,"TpsCtrlMechUnitSMBStatus",ge);	}
		    catch	(Exception ex)			
			{		ExceptionHelp.GenerateException(this,"TpsCtrlMechUnitSMBStatus",ex); }
		    finally
		    {
		        Cursor.Current = Cursors.Default;
		    }

		}
		#endregion

		#region Destructor and dispose
		/// <summary>
		/// Important that dispose described first in designer generated code.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Makes a second Dispose call a no-op for both this class and the base dialog.
				if ( !IsDisposed )
				{
					if ( disposing )
					{
						if ( _list != null )
						{
							_list.Dispose();
							_list = null;
						}
						if ( _mechUnit != null )
						{
							_mechUnit.Dispose();
							_mechUnit = null;
						}
						if ( _list != null )
						{
							_list.Dispose();
							_list = null;
						}
						if ( _calibTpsRM != null )
							_calibTpsRM = null;
						
						if ( _calibUI != null )
						{
							// CloseMe runs before Dispose so that the manual calibration view
							// shuts down while it is still a live control. Its Closed handler is
							// detached first: it would dispose the view and show this one again.
							_calibUI.Closed -= new EventHandler(MechUnitCtrl_Closed);
							_calibUI.CloseMe();
							_calibUI.Dispose();
							_calibUI = null;
						}
						if ( _dclController != null )
						{
							_dclController.Dispose();
							_dclController = null;
						}
						if ( _motion != null )
						{
							_motion.Dispose();
							_motion = null;
						}
                        if (_rapid != null)
                        {
                            _rapid.Dispose();
                            _rapid = null;
                        }
                        if (_task != null)
                        {
                            _task.Dispose();
                            _task = null;
                        }
                        if (_routine != null)
                        {
                            _routine = null;
                        }
						if ( _itafSite != null )
							_itafSite = null;
                    }

					// Runs for disposing true and false alike, but only once because of the
					// IsDisposed guard.
					base.Dispose(disposing);
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this,"Dispose",ex);
			}
		}
	    #endregion

	    /// <summary>
	    /// Request master
	    /// Release master
	    /// </summary>
	    private void SetPPServiceRoutine()
	    {
	        // Records whether edit mastership was granted, so the finally block releases only
	        // mastership that was actually obtained; if RequestMaster throws, nothing is released.
	        bool gotMaster = false;

	        try 
	        {
	            _dclController.RequestMaster(MastershipResource.Edit);

	            gotMaster      = true;
	            // Needs _routine to be set. ShowProgramEditorView ensures this by reaching here
	            // only after CheckIfServiceRoutineExists has returned true.
	            _task.SetToRoutineAtUserLevel(_routine.RoutineInfo);
	        }
	        catch (GeneralException ex)
	        {
	            ExceptionHelp.ReThrowException("TpsCtrlMechUnitRobCal", "SetPPServiceRoutine", ex);
	        }
	        catch (Exception ex)
	        {
	            ExceptionHelp.GenerateException("TpsCtrlMechUnitRobCal", "SetPPServiceRoutine", ex);
	        }
	        finally
	        {
	            if (gotMaster)
	                _dclController.ReleaseMaster(MastershipResource.Edit);
	        }
	    }

	    /// <summary>
	    /// Looks up the service routine of the calibration method used.
	    /// </summary>
	    /// <returns>True if the service routine was found</returns>
	    private bool CheckIfServiceRoutineExists()
	    {
	        try
	        {
	            // The first entry that is a service routine and whose name equals the calibration
	            // method used wins. That comparison is exact and case-sensitive, unlike the
	            // case-insensitive one in ShowProgramEditorView.
	            ServiceRoutineInfo[] srs = _task.GetServiceRoutines(true);

	            for (int i = 0; i < srs.Length; i++)
	            {
	                if (srs[i].IsServiceRoutine && srs[i].Name == _mechUnit.RobCalibrationInfo.RobCalibrationData.CalibrationMethodUsed)
	                {
	                    // The routine is built from the entry's URL together with its module; if
	                    // nothing matches, false is returned and _routine keeps its previous
	                    // value.
	                    RoutineInfo rInfo = RoutineInfo.CreateFromUrl(srs[i].Url);
	                    _routine = new Routine(rInfo,new Module(rInfo.ModuleInfo));
	                    return true;
	                }
	            }

	        }
	        catch (GeneralException ex)
	        {
                ExceptionHelp.ReThrowException("CheckIfServiceRoutineExists", "ResetPCP", ex);
	        }
	        catch (Exception ex)
	        {
                ExceptionHelp.GenerateException("CheckIfServiceRoutineExists", "ResetPCP", ex);
	        }
	        
	        return false;
	    }

        /// <summary>
        /// Initialize this object and all connections
        /// </summary>
        /// <exception cref="DRAVEVIO.Robotics.GeneralException">If initialize fails</exception>
        private void InitializeComponent()
        {
            try 
            {
                _robotImage = _calibTpsRM.GetImage("TpsQuickSetMechUnitRobot.png");

                this.Menu = new MainMenu();

                this.ActionItemEnabled				= true;
                this.ActionItem.Enabled				= true;
                this.ActionItem.Text				=_calibTpsRM.GetString("COMMON_TXT_ROBCALRUNCALMETHOD");

                this.CancelItemEnabled				= true;
                this.CancelItem.Enabled				= true;
                this.CancelItem.Text				=_calibTpsRM.GetString("COMMON_TXT_CLOSE");

                Menu.MenuItems.Add(new MenuItem(_calibTpsRM.GetString("COMMON_TXT_ROBCALMANUALMETHOD")));
			
                Menu.MenuItems[0].Click += new EventHandler(ActionManualMethod_Click);

                _list						    = new ListView();
                _list.Size					    = new Size(640,225);
                _list.View					    = System.Windows.Forms.View.Details;
                _list.Enabled				    = true;
                _list.ShowSelection			    = false;
                _list.Scrollable                = true;
                _list.ShowNumberOfItems		    = true;

                ColumnHeader c1                 = new ColumnHeader();
                c1.Text							= _calibTpsRM.GetString("VIEWCAL_TXT_JOINTIDS");
                c1.Width						= 160;
                _list.Columns.Add(c1);

                ColumnHeader c2                 = new ColumnHeader();
                c2.Text							= _calibTpsRM.GetString("VIEWCAL_TXT_FACTORYMETHODUSED");
                c2.Width						= 240;
                _list.Columns.Add(c2);

                ColumnHeader c3                 = new ColumnHeader();
                c3.Text							= _calibTpsRM.GetString("VIEWCAL_TXT_LATESTMETHODUSED");
                c3.Width						= 240;
                _list.Columns.Add(c3);

                MainPanel.Controls.Add(_list);
            }
            catch	(GeneralException ge)	
            {	
                ExceptionHelp.ReThrowException(this,"InitializeComponent",ge);	
            }
            catch	(Exception ex)			
            {	
                ExceptionHelp.GenerateException(this,"InitializeComponent",ex); 
            }
        }

		/// <summary>
		/// Gets the task that the mechanical unit belongs to.
		/// </summary>
		private void GetTaskInfo()
		{
			try
			{
				string url;
				
				// Asks the motion command server for the unit's "Task", addressed by the unit's
				// URL; the answer comes back as a URL in the out parameter.
				Dcl.Motion.Motion.CallCmdServer(_mechUnit.MechUnitInfo.Url, "Task",string.Empty, out url);

				// A null or empty answer leaves _task unchanged, which means null on the first
				// Init.
				if (!string.IsNullOrEmpty(url))
				{
				    _task = new Task(new TaskInfo(url));
				}
			}
			catch (GeneralException ge)		
			{
				ExceptionHelp.ReThrowException(this,"GetTaskInfo",ge);	
			}
			catch (Exception ex)			
			{
				ExceptionHelp.GenerateException(this,"GetTaskInfo",ex);	
			}
		}

		/// <summary>
		/// Sets the names of the controls.
		/// </summary>
		/// <exception cref="DRAVEVIO.Robotics.GeneralException">If cannot init</exception>
		private void ABBinit()
		{
			try				
			{
			
				// Fixed control name for the list; the dialog itself is named RobCal in the
				// constructor.
				_list.Name							= "CalRobCalOverview"; 
			}
			catch	(GeneralException ge)	
			{		
				ExceptionHelp.ReThrowException(this, "ABBinit", ge);
			}
			catch	(Exception ex)			
			{		
				ExceptionHelp.GenerateException(this, "ABBinit", ex);
			}
		}

	    /// <summary>
	    /// Path taken by the action item when the task has a program. It makes sure a program
	    /// pointer exists and looks up the matching service routine. Then it either moves the
	    /// pointer and opens the editor at once, or, for a RUNTIME pointer in another routine, asks
	    /// the user first. If no matching service routine is found, nothing further happens.
	    /// </summary>
	    private void ShowProgramEditorView()
	    {
	        try
	        {
                try
                {
	                // A missing pointer is reset first so that ProgramPointer.Type can be read
	                // below; ResetPCP takes and releases edit mastership on its own.
	                if (_task.ProgramPointer == null)
	                {
	                    ResetPCP();
	                }
	            }
	            catch (GeneralException ge)
	            {
	                // Only the pending-request error code is turned into a warning dialog. Any
	                // other GeneralException from the reset is reported. The method returns in
	                // both cases, as the program pointer is still missing.
	                if (ge.HResult == RtkPendingRequest)
	                {
	                    // The warning offers a single OK button and no callback.
	                    string resString = _calibTpsRM.GetString("COMMON_TXT_OK");
	                    string[] strings = new string[1];
	                    strings[0] = resString;

	                    GTPUMessageBox.Show(Parent, null, _calibTpsRM.GetString("VIEWCAL_TXT_OPERATIONILLEGAL"),
                            _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"),MessageBoxIcon.Asterisk, strings);
	                    return;
	                }
	                ExceptionHelp.HandleException(this, "ShowProgramEditorView", ge);
	                return;
	            }

	            // A false result ends the method without any dialog or editor.
	            if(CheckIfServiceRoutineExists())
                {
                    // Any pointer type other than RUNTIME moves the pointer without asking.
                    if (_task.ProgramPointer.Type != RobExecutionType.RUNTIME)
                    {
                        SetPPServiceRoutine();
                        OpenProgramEditorView();
                    }
                    else if(_task.ProgramPointer.Type == RobExecutionType.RUNTIME)
                    {
                        // Compared case-insensitively. A pointer already in a routine whose name
                        // differs from the calibration method only in letter case opens the editor
                        // directly. Any other routine triggers the Yes/No question.
                        if(!((SymbolInfo)_task.ProgramPointer.Routine).Name.Equals(_mechUnit.RobCalibrationInfo.RobCalibrationData.CalibrationMethodUsed, StringComparison.OrdinalIgnoreCase))
                        {
                            string resYes   = _calibTpsRM.GetString("COMMON_TXT_YES");
                            string resNo    = _calibTpsRM.GetString("COMMON_TXT_NO");
                            string[] strings = new string[2];
                            strings[0] = resYes;
                            strings[1] = resNo;

                            // The answer goes to PPToRoutineExists, which matches the pressed
                            // button against the same two resource strings built here.
                            GTPUMessageBox.Show(Parent, PPToRoutineExists , _calibTpsRM.GetString("VIEWCAL_TXT_ACTIVESERVICEROUTINE"),
                                _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"),
                                MessageBoxIcon.Question, strings);
                        }
                        else
                        {
                            OpenProgramEditorView();
                        }
                    }
                }
	        }
	        catch (GeneralException ge)
	        {
                ExceptionHelp.ReThrowException(this, "Init", ge);
	        }
	        catch (Exception ex)
	        {
                ExceptionHelp.GenerateException(this, "Init", ex);
	        }

            
	    }

        /// <summary>
        /// Handles the answer to the active-routine question. Buttons are matched by their
        /// displayed text, so the resource keys must stay the same as in the dialog. Yes sends a
        /// cancel reflection message with the task name, then moves the pointer and opens the
        /// editor. No does nothing.
        /// </summary>
        private void PPToRoutineExists(object sender, MessageBoxEventArgs e)
        {
            try
            {
                string resYes = _calibTpsRM.GetString("COMMON_TXT_YES");
                string resNo  = _calibTpsRM.GetString("COMMON_TXT_NO");
                
                if (e.ButtonText == resYes)
                {
					TafReflectionMessage m = new TafReflectionMessage("ROBCALPROGRAMEDITOR", "NEWROBCALSERVICEROUTINECANCEL", _task.Name);
					TafReflector.SendTafReflectorMessage(m);
					
					SetPPServiceRoutine();
                    OpenProgramEditorView();
                }
                else if(e.ButtonText == resNo)
                {
                    // do nothing
                    return;
                }
            }
            catch (Exception ex)
            {

                ExceptionHelp.HandleException(this, "NoProgramMessageBoxEventHandler", ex);
            }
	    }
        /// <summary>
        /// Open View Rapid
        /// </summary>
        private void OpenProgramEditorView()
        {
	        // Launches a new TpsViewRapid instance through the TAF site with no init data. A
	        // launch failure is logged to FPLog and traced instead of being rethrown.
	        try 
            {
				Cursor.Current = Cursors.WaitCursor;
            
				string assemblyName  = "TpsViewRapid.dll";
				string className     = "DRAVEVIO.Robotics.Tps.Controls.TpsViewRapid";

				TacLaunchInfo tacLaunchInfo;	
				tacLaunchInfo					= _itafSite.GetTacLaunchInfo(assemblyName, className);
				tacLaunchInfo.InitParam			= null;
				// Requests a fresh view instance on every launch rather than reusing an open one.
				tacLaunchInfo.CreateNewInstance = true;
				tacLaunchInfo.InitData			= null;

				TacContainerContext tacContainerContext;
				try 
				{
					_itafSite.LaunchTPAppControl(ref tacLaunchInfo, out tacContainerContext);
				}
				catch ( Exception ex )	
				{						
					FPLogMsg msg = new FPLogMsg();
					msg.TitleResource		    = "STBEVT_TXT_STARTVIEWPRBLM";
					msg.Title				    = null;
					msg.DescriptionInfoResource = "STBEVT_TXT_ERRORCREATEOBJECT";
					msg.DescriptionInfo 	    = String.Format("{0} ({1})", className, assemblyName);
					msg.ExtendedInfoResource	= "STBEVT_TXT_ADDTNFO";
					msg.ExtendedInfo			= ex.ToString();

					FPLog.Add(msg);
										
					// The format arguments are swapped relative to their order, so the text reads
					// "Failed to launch <className> in dll <assemblyName>".
					ExceptionHelp.TraceHandledSystemExceptions(this, "ShowProgramEditorView", ex, String.Format("Failed to launch {1} in dll {0}", assemblyName, className));
                }
                finally
                {
					// Being in finally, this message with the task name is sent whether or not the
					// launch succeeded.
					TafReflectionMessage rM = new TafReflectionMessage("ROBCALPROGRAMEDITOR","NEWROBCALSERVICEROUTINE",_task.Name);
					TafReflector.SendTafReflectorMessage(rM);

					Cursor.Current = Cursors.Default;
                }
            }
			catch	(GeneralException ge)	
			{		
				ExceptionHelp.ReThrowException(this, "OpenProgramEditorView", ge);
			}
			catch	(Exception ex)			
			{		
				ExceptionHelp.GenerateException(this, "OpenProgramEditorView", ex);
			}
        }

	    /// <summary>
	    /// Resets the task's program pointer, using the same request-and-release mastership pattern
	    /// as SetPPServiceRoutine.
	    /// </summary>
	    private void ResetPCP()
	    {
	        // Lets the finally block release mastership only if RequestMaster succeeded.
	        bool gotMaster = false;
	        try 
	        {
	            _dclController.RequestMaster(MastershipResource.Edit);

	            gotMaster      = true;
	            _task.ResetPCP();
	        }
	        catch (GeneralException ex)
	        {
	            ExceptionHelp.ReThrowException("TpsCtrlMechUnitRobCal", "ResetPCP", ex);
	        }
	        catch (Exception ex)
	        {
	            ExceptionHelp.GenerateException("TpsCtrlMechUnitRobCal", "ResetPCP", ex);
	        }
	        finally
	        {
	            if (gotMaster)
	                _dclController.ReleaseMaster(MastershipResource.Edit);
	        }
	    }


	    /// <summary>
		/// 
		/// </summary>
		/// <param name="mechUnit">Mechunit to control</param>
		/// <param name="tafSite">Taf</param>
		/// <param name="parent">Application parent</param>
		/// <param name="calib"></param>
		/// <exception cref="DRAVEVIO.Robotics.GeneralException">faliled to init</exception>
		public void Init(MechUnit mechUnit, ITafSite tafSite, Control parent, RobCalibrationInfo calib)
		{
			// Checked outside the try block, so the ArgumentNullException reaches the caller
			// directly instead of passing through ExceptionHelp.
			if ( mechUnit == null )
				throw new ArgumentNullException("mechUnit","TpsCtrlMechUnitCalib.Init");

			try
			{
				_parent		= parent;
				_mechUnit	= mechUnit;
                _itafSite   = tafSite;
				
				// InfoPanel_Paint reads _mechUnit, so the handler is attached only after the unit
				// is stored.
				InfoPanel.Paint += new PaintEventHandler(InfoPanel_Paint);
				// Replaces the generic image loaded in InitializeComponent with one keyed by the
				// unit type.
				_robotImage = _calibTpsRM.GetImage(_mechUnit.MechUnitInfo.Type);

				// The action item and its dialogs read _task, so they rely on this lookup having
				// found a task.
				GetTaskInfo();

				UpdateMechUnitCalibStatus();
				// Uses the calibration data passed by the caller; after the manual view closes,
				// MechUnitCtrl_Closed refreshes from _mechUnit.RobCalibrationInfo instead.
				UpdateRobCalJointsStatus(calib);
			}
			catch ( GeneralException ge )	
			{	
				ExceptionHelp.ReThrowException(this, "Init", ge);
			}
			catch ( Exception ex )			
			{	
				ExceptionHelp.GenerateException(this, "Init", ex);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		private string GetString(string txt)
		{
			// Upper-cases before matching, so "manual" and "Manual" both map to
			// VIEWROBCAL_MANUAL_TEXT. Any other method name is shown unchanged, and a null value
			// throws at ToUpper.
			switch (txt.ToUpper())
			{
				case "NOT DEFINED":
					return _calibTpsRM.GetString("VIEWROBCAL_NOTDEFINED_TEXT");
				case "MANUAL":
					return _calibTpsRM.GetString("VIEWROBCAL_MANUAL_TEXT");
				default:
					return txt;
			}
		}


        /// <summary>
        /// 
        /// </summary>
		public void UpdateMechUnitCalibStatus()
		{
			// Chooses one of two layouts. When the unit is calibrated and updated, the action
			// label is emptied and shrunk to zero. Otherwise the action label shows the
			// calibration warning above the description.
			string sTypeStatus = _calibTpsRM.GetStatusMechUnit(_mechUnit.MechUnitInfo);
			
			// init variables
			LabelItem.Bounds = new Rectangle(0,0,0,0);
			// In this layout the type label is shifted to x 60 so it does not overlap the robot
			// image drawn at the left.
			if (_mechUnit.Status == MechUnitStatus.ROB_CALIBRATED_AND_UPDATED)
			{
				LabelItemType.Bounds = new Rectangle(60, 26, 430, 24);
				LabelItem.Bounds = new Rectangle(0,0,0,0);
				LabelDescription.Bounds = new Rectangle(8, 74, 624, 22);
				LabelDescription.Font  = TpsFont.Font10b;
				
				LabelAction.Text = string.Empty;
				LabelAction.Bounds = new Rectangle(0,0,0,0);
			}
			else
			{
				LabelItemType.Bounds = new Rectangle(36, 7, 624, 24);
				LabelAction.Bounds = new Rectangle(5, 36, 624, 40);
				LabelDescription.Bounds = new Rectangle(4, 76, 624, 22);

				LabelAction.Font  = TpsFont.Font10b;
				LabelDescription.Font  = TpsFont.Font10b;
				LabelAction.Text = _calibTpsRM.GetString("VIEWCAL_TXT_ROBCALIBWARNING");
			}
			// Unit name, a colon, two spaces, then the status text from the resource manager;
			// green when calibrated and updated, red in every other state.
			LabelItemType.Text				= string.Format("{0}:  {1}", _mechUnit.MechUnitInfo.Name, sTypeStatus);
			LabelItemType.ForeColor			= (_mechUnit.Status == MechUnitStatus.ROB_CALIBRATED_AND_UPDATED) ? Color.Green : Color.Red;	

            

			LabelDescription.Text			= _calibTpsRM.GetString("VIEWCAL_TXT_CALIBMETHODOVERVIEW");
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="calib"></param>
		public void UpdateRobCalJointsStatus( RobCalibrationInfo calib )
		{
			// Clearing and each add take the lock separately, so it guards each single change, not
			// the rebuild as a whole.
			lock( _lvItemsSyncRoot )
			{
				_list.Items.Clear();
			}
			// Joints whose ShowAxis is false are skipped; for example six joints with one hidden
			// give five rows.
			for ( int i = 0 ; i < calib.RobCalibJointItems.Length ; ++i )
			{
				if ( calib.RobCalibJointItems[i].ShowAxis )
				{
					// Columns are the joint name, then the factory and current methods passed
					// through GetString.
					ListViewItem lvItem = new ListViewItem(calib.RobCalibJointItems[i].JointName);
					lvItem.SubItems.Add(GetString(calib.RobCalibJointItems[i].FactoryCalibrationMethod));
					lvItem.SubItems.Add(GetString(calib.RobCalibJointItems[i].CurrentCalibrationMethod));
		            
					lock( _lvItemsSyncRoot )
					{
						_list.Items.Add(lvItem);
					}
				}
			}
		}

	    /// <summary>
	    /// Run the calibration method, or offer to create a program if the task has none.
	    /// </summary>
	    /// <exception cref="DRAVEVIO.Robotics.GeneralException">If components fails.</exception>
	    protected override void ActionItem_Click(object sender, EventArgs e)
	    {
	        try
	        {
                // Without a program, the user is offered to create one; the answer is handled by
                // NoProgramMessageBoxEventHandler.
                if (_task.ProgramExist)
	            {
	                ShowProgramEditorView();
	            }
				else
				{
					string resYes   = _calibTpsRM.GetString("VIEWRCO_TXT_NOPROGRAM_CREATEBTN");
					string resNo    = _calibTpsRM.GetString("COMMON_TXT_CANCEL");
					string[] strings = new string[2];
					strings[0] = resYes;
					strings[1] = resNo;

					GTPUMessageBox.Show(Parent, NoProgramMessageBoxEventHandler , _calibTpsRM.GetString("VIEWCAL_TXT_NOPROGRAM_CREATEOROPEN"),
						_calibTpsRM.GetString("VIEWRCO_TXT_NOPROGRAM_CAPTION"),
						MessageBoxIcon.Question, strings);
					
					System.Threading.Thread.Sleep(10);
				}
			}
	        catch (GeneralException ge)
	        {
                ExceptionHelp.ReThrowException(this, "ActionItem_Click", ge);
	        }
	        catch (Exception ex)
	        {
	            ExceptionHelp.GenerateException(this, "ActionItem_Click", ex);
	        }
	    }
		
		private void NoProgramMessageBoxEventHandler(object sender, MessageBoxEventArgs e)
		{
			try
			{
				string resYes = _calibTpsRM.GetString("VIEWRCO_TXT_NOPROGRAM_CREATEBTN");
				string resNo  = _calibTpsRM.GetString("COMMON_TXT_CANCEL");
			
				if ( e.ButtonText == resYes )
				{
					// Creates a default program with module MainModule in file MainModule.mod,
					// then continues on the same path as when a program already exists.
					_task.NewDefaultProgram("MainModule", "MainModule.mod");
					ShowProgramEditorView();
				}
				else if ( e.ButtonText == resNo )
				{
					return;
				}
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "NoProgramMessageBoxEventHandler", ex);
			}
		}

		#region Private Event Handlers

		/// <summary>
		/// Abort button pressed so close down
		/// </summary>
		protected override void CancelItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Raise closed event
				CloseMe();
			}
			catch
				(Exception ex)			
			{		ExceptionHelp.HandleException(this,"CancelItem_Click",ex);
				return;
			}
		}

		/// <summary>
		/// Event handler for action item manual method
		/// </summary>
		private void ActionManualMethod_Click(object sender, EventArgs e)
		{
			try
			{
				_calibUI = new TpsCtrlMechUnitCalib();
				_calibUI.Text = this.Text + " - " + _mechUnit.MechUnitInfo.Name;
				// Any icon already on the new view is disposed before it is replaced with the
				// calibration image.
				if (_calibUI.Icon != null)
				{
					_calibUI.Icon.Dispose();
				}
				_calibUI.Icon = null;
				_calibUI.Icon = _calibTpsRM.GetImage("calibration32x32.png");

				// The handler disposes the view and shows this dialog again. Dispose detaches it
				// before closing the view itself.
				_calibUI.Closed += new EventHandler(MechUnitCtrl_Closed);
				_calibUI.Init(_mechUnit);
				// Shown on the parent stored by Init.
				_calibUI.ShowMe(_parent);
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException(this, "ActionManualMethod_Click", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "ActionManualMethod_Click", ex);
			}
		}

		/// <summary>
		/// The overload used takes a destination rectangle followed by the source area, so the
		/// rectangle named source is where the image lands, and the whole image is the source.
		/// </summary>
		private void InfoPanel_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				if (_robotImage != null)
				{
					ImageAttributes imageAttributes = new ImageAttributes();
					if (_mechUnit.Status == MechUnitStatus.ROB_CALIBRATED_AND_UPDATED)
					{
						// Calibrated: the image is drawn at full size with its corner at (1,8).
						Rectangle source = new Rectangle(1,8, _robotImage.Width, _robotImage.Height);
						e.Graphics.DrawImage(_robotImage, source, 0,0, _robotImage.Width, _robotImage.Height, GraphicsUnit.Pixel, imageAttributes);
					}
					else
					{
						// Not calibrated: the image is drawn half size plus 5 at (2,0); for
						// example a 200x160 image fills a 105x85 area.
						Rectangle source = new Rectangle(2,0, _robotImage.Width / 2 + 5, _robotImage.Height / 2 + 5);
						e.Graphics.DrawImage(_robotImage, source, 0,0, _robotImage.Width, _robotImage.Height, GraphicsUnit.Pixel, imageAttributes);
					}
					imageAttributes.Dispose();
				}
			}
			catch (GeneralException ge)
			{
				ExceptionHelp.ReThrowException(this, "InfoPanel_Paint", ge);
			}
			catch (Exception ex)
			{
				ExceptionHelp.GenerateException(this, "InfoPanel_Paint", ex);
			}
		}

		private void MechUnitCtrl_Closed(object sender, EventArgs e)
		{
			try
			{
				// The closed view is disposed and forgotten, so this dialog's Dispose will not try
				// to close it again.
				_calibUI.Dispose();
				_calibUI = null;

				// Labels and list are reread from the unit before this dialog is shown again on
				// the stored parent.
				UpdateMechUnitCalibStatus();
				
				UpdateRobCalJointsStatus(_mechUnit.RobCalibrationInfo);

				ShowMe(_parent);
			}
			catch (Exception ex)
			{
				ExceptionHelp.HandleException(this, "MechUnitCtrl_Closed", ex);
			}
		}
		#endregion

    }
}
