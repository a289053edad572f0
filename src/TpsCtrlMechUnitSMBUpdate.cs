/*
 * Shows a dialog with two image buttons for updating SMB data, either in the cabinet or in the
 * manipulator, of the given MechUnit. Neither button acts directly. Each one opens a Yes/No
 * message box and passes a close callback, and that callback calls SetSMBData with the matching
 * RobSMBControllerSelector. After a successful cabinet update, a second Yes/No box offers a
 * warm-start restart of the controller, which Restart_Closed carries out. A wait cursor is shown
 * during each write and is restored in a finally block.
 */
using System;
using System.Text;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;
using DRAVEVIO.Robotics.Dcl;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    internal class TpsCtrlMechUnitSMBUpdate : GTPUMasterDialog
    {
        #region Data Member Declarations

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _picButtonUpdateCabinet;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _picButtonUpdateSMB;
        private TpsResourceManager _tpsRM;
        
        private Label _updateCabLabel;
        private Label _updateSMBLabel;

        /// <summary>
        /// The unit whose SMB data both confirmation callbacks write.
        /// </summary>
        private MechUnit _mechUnit;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TpsCtrlMechUnitSMBUpdate(MechUnit mechUnit)
        {
            try
            {
                _mechUnit = mechUnit;
                // InitializeComponent and _CreateButtons both read from the resource manager, so
                // it must be created first.
                _tpsRM = new TpsResourceManager();
                InitializeComponent();
                _CreateButtons();
                // Naming dereferences both button fields, so it must follow _CreateButtons.
                ABBinit();
                this.Name = "CalRobSmbUpd";
                
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitSMB", ex);
            }
        }

        /// <summary>
        /// Frees resources allocated by this dialog
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // This guard means a repeated Dispose call does not dispose the buttons, labels or
                // base class a second time.
                if (!this.IsDisposed)
                {
                    if (disposing)
                    {
                        // Child controls are disposed only when disposing is true; the finalizer
                        // path skips them.
                        this._picButtonUpdateCabinet.Dispose();
                        this._picButtonUpdateSMB.Dispose();
                        this._updateCabLabel.Dispose();
                        this._updateSMBLabel.Dispose();

                    }
                    base.Dispose(disposing);
                }
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "Dispose", ex);
            }
        }

        #region Private Methods

        /// <summary>
        /// Initialize COmponents.
        /// </summary>
        private void InitializeComponent()
        {
            try
            {
                // Set presentation layer
                this.Icon                   = _tpsRM.GetImage("calibration16x16.png");
                this.Menu                   = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
                this.CancelItemEnabled      = true;
                this.CancelItem.Enabled     = true;   
                this.CancelItem.Text        = _tpsRM.GetString("COMMON_TXT_CLOSE");
               
                _updateCabLabel             = new Label();
                _updateCabLabel.Font        = TpsFont.Font12b;
                _updateCabLabel.Text        = string.Format("{0}\n{1}", 
                            _tpsRM.GetString("VIEWCAL_TXT_SMBUPDATE_CABLBL_HEAD"),
                            _tpsRM.GetString("VIEWCAL_TXT_SMBUPDATE_CABLBL"));
                _updateCabLabel.Size        = new System.Drawing.Size(500, 80);
                _updateCabLabel.Location    = new System.Drawing.Point(120, 20);
                
                this.MainPanel.Controls.Add(_updateCabLabel);
                
                _updateSMBLabel             = new Label();
                _updateSMBLabel.Font        = TpsFont.Font12b;
                _updateSMBLabel.Text        = string.Format("{0}\n{1}", 
                            _tpsRM.GetString("VIEWCAL_TXT_SMBUPDATE_MAN"),
                            _tpsRM.GetString("VIEWCAL_TXT_SMBUPDATE_MANLBL"));
                _updateSMBLabel.Size        = new System.Drawing.Size(500, 120);
                _updateSMBLabel.Location    = new System.Drawing.Point(120, 100);
                
                this.MainPanel.Controls.Add(_updateSMBLabel);

            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "InitializeComponent", ex);
            }

        }
        /// <summary>
        /// DRAVEVIO init.
        /// 
        /// This just sets the names of the buttons in the dialog;
        /// it does not place any controls in the window. 
        /// </summary>
        private void ABBinit()
        {
            // The Name values identify the buttons and do not change what they display.
            _picButtonUpdateCabinet.Name = "CalRobSmbUpdUpdCabBtn";
            _picButtonUpdateSMB.Name     = "CalRobSmbUpdUpdSmbBtn";

        }

        /// <summary>
        /// Create and place buttons on the dialog.
        /// </summary>
        private void _CreateButtons()
        {
            try
            {

                _picButtonUpdateCabinet                     = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
                _picButtonUpdateCabinet.Text                = string.Empty;
                _picButtonUpdateCabinet.BackgroundImage     = _tpsRM.GetImage("tpu-UpdateSMBDataCabinet.png");
                // Buttons span x=50 to 112 and their labels start at x=120. The cabinet label runs
                // from y=20 to 100 (height 80), so it ends exactly where the manipulator row
                // begins at y=100.
                _picButtonUpdateCabinet.Location            = new System.Drawing.Point(50, 20);
                _picButtonUpdateCabinet.Size                = new System.Drawing.Size(62, 55);
                _picButtonUpdateCabinet.Click               += new EventHandler(this._OnButtonUpdateCabClick);
                this.MainPanel.Controls.Add(_picButtonUpdateCabinet);
                
                _picButtonUpdateSMB = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
                _picButtonUpdateSMB.Text                    = string.Empty;
                _picButtonUpdateSMB.BackgroundImage         = _tpsRM.GetImage("tpu-UpdateSMBDataManipulator.png");
                // The manipulator label is 120 high, so that row covers y=100 to 220, taller than
                // the 55-high button beside it.
                _picButtonUpdateSMB.Location                = new System.Drawing.Point(50, 100);
                _picButtonUpdateSMB.Size                    = new System.Drawing.Size(62, 55);
                _picButtonUpdateSMB.Click                   += new EventHandler(this._OnButtonUpdateSMBClick);
                this.MainPanel.Controls.Add(_picButtonUpdateSMB);
                                                
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "_CreateButtons", ex);
            }

        }


        // Button clicked routines

        private void _OnButtonUpdateCabClick(Object sender, EventArgs e)
        {
            // The box is given UpdateCabMsg_Close as its close handler, so the user's answer is
            // acted on there, not in this method.
            GTPUMessageBox.Show(this,
                new MessageBoxEventHandler(UpdateCabMsg_Close),
                _tpsRM.GetString("VIEWCAL_TXT_LOAD_SMB_FROM_MAN"),
                _tpsRM.GetString("VIEWCAL_TXT_LOAD_WARNMSG"),
                MessageBoxIcon.Exclamation,
                MessageBoxButtons.YesNo);
        }
        
                
        private void _OnButtonUpdateSMBClick(Object sender, EventArgs e)
        {
            // The answer to this box is handled in UpdateSMBMsg_Close.
            GTPUMessageBox.Show(this,
                new MessageBoxEventHandler(UpdateSMBMsg_Close),
                _tpsRM.GetString("VIEWCAL_TXT_UPDAT_SMB_MAN"),
                _tpsRM.GetString("VIEWCAL_TXT_LOAD_WARNMSG"),
                MessageBoxIcon.Exclamation,
                MessageBoxButtons.YesNo);
        }
        
        private void UpdateSMBMsg_Close(Object sender, MessageBoxEventArgs e)
        {
            try
            {
                // Only No returns early, so any other result goes on to the write. The finally
                // block still runs on this early return and sets the default cursor.
                if (e.DialogResult == DialogResult.No)
                {
                    return;
                }
                
 
                // The wait cursor covers the SetSMBData call and is reset in the finally block,
                // whether the call succeeds or throws.
                Cursor.Current = Cursors.WaitCursor;

                // 
                // Update the SMB data in manipulator.
                // 
                
                _mechUnit.SetSMBData(RobSMBControllerSelector.Manipulator);

                   
            }
            catch (DRAVEVIO.Robotics.GeneralException ge)
            {
                // Both catches handle the exception the same way. The GeneralException clause must
                // come before the general Exception clause, because C# rejects a specific catch
                // placed after one that already catches its base type.
                ExceptionHelp.HandleException(this, "UpdateSMBMsg_Close", ge);
            }
            catch(Exception ex)
            {
                ExceptionHelp.HandleException(this, "UpdateSMBMsg_Close", ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        
        private void UpdateCabMsg_Close(Object sender, MessageBoxEventArgs e)
        {
            try
            {
                // As in the manipulator path, any answer other than No leads to the write.
                if (e.DialogResult == DialogResult.No)
                {
                    return;
                }
                
 
                Cursor.Current = Cursors.WaitCursor;

                // 
                // Update the SMB data in cabinet.
                // 
                _mechUnit.SetSMBData(RobSMBControllerSelector.Cabinet);
                   
                // The restart prompt is reached only if SetSMBData returned without throwing. Its
                // text joins three resource strings with a newline and then a blank line.
                GTPUMessageBox.Show(this,
                    new MessageBoxEventHandler(Restart_Closed),
                    _tpsRM.GetString("VIEWCAL_TXT_SMBDATA_MOVED_HEAD") + "\n" +
                    _tpsRM.GetString("VIEWCAL_TXT_SMBDATA_MOVED_MSG") + "\n\n" +
                    _tpsRM.GetString("VIEWCAL_TXT_SMBDATA_MOVED_RESTART"),
                    _tpsRM.GetString("VIEWCAL_TXT_LOAD_WARNMSG"),
                    MessageBoxIcon.Exclamation,
                    MessageBoxButtons.YesNo);
                   
            }
            catch (DRAVEVIO.Robotics.GeneralException ge)
            {
                ExceptionHelp.HandleException(this, "UpdateCabMsg_Close", ge);
            }
            catch(Exception ex)
            {
                ExceptionHelp.HandleException(this, "UpdateCabMsg_Close", ex);
            }
            finally
            {
                // The cursor is reset after the restart box has been shown, and also when the
                // write or the box throws.
                Cursor.Current = Cursors.Default;
            }
        }


        /// <summary>
        /// React on answer in restart box.
        /// </summary>
        /// <param name="sender">Calling object.</param>
        /// <param name="me">MessageBox event arguments</param>
        private void Restart_Closed(Object sender, MessageBoxEventArgs me)
        {
            try
            {
                // If yes pressed, restart the system. 
                if (me.DialogResult == DialogResult.Yes)
                {
                    // The using block disposes the Controller object once Restart returns or
                    // throws.
                    using (Controller controller = new Controller())
                    {
                        controller.Restart(Controller.RestartModeType.WarmStart);
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHelp.HandleException(this, "Restart_Closed", ex);
            }
        }
        #endregion
    }
}
