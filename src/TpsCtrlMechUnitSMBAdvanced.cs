/*
 * Shows a dialog with two image buttons, each beside a two-line label, that open separate dialogs
 * for clearing SMB data on the cabinet side or the manipulator side of the MechUnit passed to the
 * constructor. The constructor stores the unit, creates the resource manager, builds the labels,
 * then the buttons, then names the buttons; each step reads state set by the step before it. Each
 * click handler builds its child dialog with the same MechUnit and shows it with this dialog as
 * owner. If that fails, the handler closes any child it already created and reports the exception.
 */
using System;
using System.Text;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Cfg;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    internal class TpsCtrlMechUnitSMBAdvanced : GTPUMasterDialog
    {
        #region Data Member Declarations

        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _picButtonClearCabinet;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.Button _picButtonClearSMB;
        private TpsResourceManager _tpsRM;
        
        private Label _clearCabLabel;
        private Label _clearSMBLabel;

        /// <summary>
        /// The unit handed unchanged to whichever clear dialog a button opens.
        /// </summary>
        private MechUnit _mechUnit;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TpsCtrlMechUnitSMBAdvanced(MechUnit mechUnit)
        {
            try
            {
                _mechUnit = mechUnit;
                // The resource manager must exist before InitializeComponent and _CreateButtons,
                // since both read their strings and images from it.
                _tpsRM = new TpsResourceManager();
                InitializeComponent();
                _CreateButtons();
                // The naming step dereferences both button fields, so it has to run after
                // _CreateButtons has assigned them.
                ABBinit();
                this.Name = "CalRobSmbAdv";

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
                // This guard means a repeated Dispose call neither disposes the child controls
                // twice nor reaches the base class again.
                if (!this.IsDisposed)
                {
                    // The buttons and labels are disposed only on the explicit path (disposing is
                    // true); on the finalizer path they are left alone.
                    if (disposing)
                    {
                        this._picButtonClearCabinet.Dispose();
                        this._picButtonClearSMB.Dispose();
                        this._clearCabLabel.Dispose();
                        this._clearSMBLabel.Dispose();

                    }
                    // The base class is disposed on both paths, and only after the child controls.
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
                this.Text                   = _tpsRM.GetString("VIEWCAL_TXT_SMBADV_TITLE");
                this.Menu                   = new DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu();
                this.CancelItemEnabled      = true;
                this.CancelItem.Enabled     = true;   
                this.CancelItem.Text        = _tpsRM.GetString("COMMON_TXT_CLOSE");
               
                _clearCabLabel              = new Label();
                _clearCabLabel.Font         = TpsFont.Font12b;
                _clearCabLabel.Text         = string.Format("{0}\n{1}", 
                            _tpsRM.GetString("VIEWCAL_TXT_SMBCLEAR_CABLBL_HEAD"),
                            _tpsRM.GetString("VIEWCAL_TXT_SMBCLEAR_CABLBL"));
                _clearCabLabel.Size         = new System.Drawing.Size(500, 70);
                _clearCabLabel.Location     = new System.Drawing.Point(120, 20);
                
                this.MainPanel.Controls.Add(_clearCabLabel);
                
                _clearSMBLabel              = new Label();
                _clearSMBLabel.Font         = TpsFont.Font12b;
                _clearSMBLabel.Text         = string.Format("{0}\n{1}", 
                            _tpsRM.GetString("VIEWCAL_TXT_SMBCLEAR_MAN"),
                            _tpsRM.GetString("VIEWCAL_TXT_SMBCLEAR_MANLBL"));
                _clearSMBLabel.Size         = new System.Drawing.Size(500, 70);
                _clearSMBLabel.Location     = new System.Drawing.Point(120, 100);
                
                this.MainPanel.Controls.Add(_clearSMBLabel);

            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "InitializeComponent", ex);
            }

        }
        
        /// <summary>
        /// Create and place buttons on the dialog.
        /// </summary>
        private void _CreateButtons()
        {
            try
            {

                // Layout: each button is 62 wide starting at x=50, so it ends at x=112, and its
                // label starts at x=120. The rows sit at y=20 and y=100, and each 70-high label
                // ends at y=90 or y=170.
                _picButtonClearCabinet                  = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
                // With empty text, only the background image shows on the button.
                _picButtonClearCabinet.Text             = string.Empty;
                _picButtonClearCabinet.BackgroundImage  = _tpsRM.GetImage("tpu-ClearSMBDataCab.png");
                _picButtonClearCabinet.Location         = new System.Drawing.Point(50, 20);
                _picButtonClearCabinet.Size             = new System.Drawing.Size(62, 55);
                // Clicking this button opens the clear-cabinet dialog.
                _picButtonClearCabinet.Click            += new EventHandler(this._OnButtonClearCabClick);
                this.MainPanel.Controls.Add(_picButtonClearCabinet);
                
                _picButtonClearSMB = new DRAVEVIO.Robotics.Tps.Windows.Forms.Button();
                _picButtonClearSMB.Text                 = string.Empty;
                _picButtonClearSMB.BackgroundImage      = _tpsRM.GetImage("tpu-SMBClearManip.png");
                _picButtonClearSMB.Location             = new System.Drawing.Point(50, 100);
                _picButtonClearSMB.Size                 = new System.Drawing.Size(62, 55);
                // Clicking this button opens the clear-manipulator dialog.
                _picButtonClearSMB.Click                += new EventHandler(this._OnButtonClearManClick);
                this.MainPanel.Controls.Add(_picButtonClearSMB);
                                                
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "_CreateButtons", ex);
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
            // These Name values identify the buttons and are separate from the text they display,
            // which stays empty.
            _picButtonClearCabinet.Name = "CalRobSmbAdvClrCabBtn";
            _picButtonClearSMB.Name     = "CalRobSmbAdvClrSmbBtn";

        }

        //Button clicked routines
        private void _OnButtonStatusClick(Object sender, EventArgs e)
        {
            // The variable is declared outside the try so the catch block can tell whether the
            // child dialog was created.
            TpsCtrlMechUnitSMBStatus dialog = null;
            try
            {
                
                // Create the status dialog
                dialog = new TpsCtrlMechUnitSMBStatus(this._mechUnit) ;
                    
                // Opens the dialog
                dialog.ShowMe(this);
            }
            catch(Exception ex)
            {
                // The variable is null when the child's constructor threw. It is non-null when
                // ShowMe threw, and then the half-opened dialog is closed before the error is
                // reported.
                if (dialog != null)
                {
                    dialog.CloseMe();
                }
                ExceptionHelp.HandleException(this, "_OnButtonStatusClick", ex);
            }
        }

        /// <summary>
        /// Follows the same create, show and close-on-failure pattern as the other handlers,
        /// opening the clear-cabinet dialog for the stored unit.
        /// </summary>
        private void _OnButtonClearCabClick(Object sender, EventArgs e)
        {
            TpsCtrlMechUnitSMBClearCabinet dialog = null;
            try
            {
                
                // Create the clear cabinet dialog
                dialog = new TpsCtrlMechUnitSMBClearCabinet(this._mechUnit) ;
                    
                // Opens the dialog
                dialog.ShowMe(this);
            }
            catch(Exception ex)
            {
                if (dialog != null)
                {
                    dialog.CloseMe();
                }
                ExceptionHelp.HandleException(this, "_OnButtonClearCabClick", ex);
            }
        }
        
        
        /// <summary>
        /// Follows the same pattern, opening the clear-manipulator dialog for the stored unit.
        /// </summary>
        private void _OnButtonClearManClick(Object sender, EventArgs e)
        {
            TpsCtrlMechUnitSMBClearSMB dialog = null;
            try
            {
                
                // Create the clear manipulator dialog
                dialog = new TpsCtrlMechUnitSMBClearSMB(this._mechUnit) ;
                    
                // Opens the dialog
                dialog.ShowMe(this);
            }
            catch(Exception ex)
            {
                if (dialog != null)
                {
                    dialog.CloseMe();
                }
                ExceptionHelp.HandleException(this, "_OnButtonClearManClick", ex);
            }
        }
        
        
        #endregion
    }
}
