/*
 * Provides three teach-pendant dialogs for the SMB data of mechanical units, each built on a GTPU
 * master dialog. The first shows where one unit's SMB data sits and, after a Yes/No confirmation,
 * clears it with the MechanicalUnit selector. The second lists every mechanical unit and, after
 * confirmation, clears the Cabinet-side data of each. The third is a read-only table that puts
 * cabinet and SMB values side by side. Each constructor creates the resource manager before
 * building any control, because every caption is read from it, and calls ABBinit only after the
 * list control it names exists.
 */
namespace
DRAVEVIO.Robotics.Tps.Calibration
{
    /// <summary>
    /// Dialog for a single mechanical unit: a disabled one-row table shows the unit's drive module,
    /// measurement link and board, and the action item leads to a confirmation before the unit's
    /// SMB data is cleared.
    /// </summary>
    internal class
        TpsCtrlMechUnitSMBClearSMB
        : DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMasterDialog
    {
        private System.Windows.Forms.Panel
            _pnlClear
            ;
        private System.Windows.Forms.Label
            _lbClearSMB
            ;
        /// <summary>
        /// Display-only table; it is disabled, so it shows data but takes no input.
        /// </summary>
        private DRAVEVIO.Robotics.Tps.Windows.Forms.ListView
            _listv
            ;

        /// <summary>
        /// Snapshot read once in the constructor; the table shows the values as they were when the
        /// dialog opened and is never refreshed.
        /// </summary>
        private
        DRAVEVIO.Robotics.Dcl.Motion.RobSMBControllerDataFP
        _smbInfo
            ;
        /// <summary>
        /// Supplied by the caller and used both to read and to clear the data; Dispose here does
        /// not dispose it.
        /// </summary>
        private DRAVEVIO.Robotics.Dcl.Motion.MechUnit
            _mechUnit
            ;

        /// <summary>
        /// Source of every caption, title and icon; it must exist before InitializeComponent and
        /// _createControls run.
        /// </summary>
        private
        DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager
        _tpsRM
            ;

        /// <summary>
        /// Builds the dialog in a fixed order: store the unit, create the resource manager, read
        /// SMB data, set up the menu and captions, build the table, then name the list.
        /// </summary>
        public
            TpsCtrlMechUnitSMBClearSMB(DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit
            )
        {
            try
            {
                // The SMB read below can take noticeable time, so the wait cursor is shown until
                // the finally block resets it.
                System.Windows.Forms.Cursor
                    .Current = System.Windows.Forms.Cursors.WaitCursor
                    ;
                _mechUnit = mechUnit
                    ;

                _tpsRM = new DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager(
                        )
                    ;
                // Must come before _createControls, which reads DriveModule, MeasurementLink and
                // MeasurementBoard from this object.
                _smbInfo = _mechUnit.GetSMBData( )
                    ;

                InitializeComponent( )
                    ;
                _createControls( )
                    ;
                // Runs after _createControls because it sets a property on _listv, which is still
                // null before that.
                ABBinit( )
                    ;
                Name = "CalRobSmbAdvClrSmb"
                    ;
            }
            catch (DRAVEVIO.Robotics.GeneralException gex
            )
            {
                // GeneralException gets its own branch so it reaches ReThrowException; any other
                // exception goes to GenerateException below.
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException(
                    this
                    , "TpsCtrlMechUnitSMBClearSMB"
                    , gex
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this
                    , "TpsCtrlMechUnitSMBClearSMB"
                    , ex
                )
                    ;
            }
            finally
            {
                // Resets the cursor on both the success path and the failure path.
                System.Windows.Forms.Cursor.Current
                    = System.Windows.Forms.Cursors.Default
                    ;
            }
        }

        /// <summary>
        /// Disposes the three created controls only when called with disposing true, and only once,
        /// because of the IsDisposed check.
        /// </summary>
        protected override void Dispose(bool disposing
        )
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        // The list is also a child of this panel, so disposing the panel affects
                        // it as well; the order here is panel, label, list.
                        _pnlClear.Dispose( )
                            ;
                        _lbClearSMB.Dispose( )
                            ;

                        _listv.Dispose( )
                            ;
                    }
                    // Runs for both values of disposing so the base dialog releases its own
                    // resources.
                    base.Dispose(disposing
                    )
                        ;
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "Dispose",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Sets up the menu, window title, icon, a Cancel item and an action item captioned with
        /// the clear text; clicking that action item runs ActionItem_Click.
        /// </summary>
        private void InitializeComponent(
        )
        {
            try
            {
                Menu
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu(
                    )
                    ;

                Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SMBCLEAR_MAN"
                    )
                    ;
                Icon
                    = _tpsRM.GetImage(
                        "calibration16x16.png"
                    )
                    ;

                CancelItemEnabled = true;
                CancelItem.Enabled = true;
                CancelItem.Text
                    = _tpsRM.GetString(
                        "COMMON_TXT_CANCEL"
                    )
                    ;

                ActionItemEnabled = true;
                ActionItem.Enabled = true;
                ActionItem.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR"
                    )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "InitializeComponent",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Places a caption label and, just below it, a panel that holds a disabled four-column
        /// table with one row for this unit.
        /// </summary>
        private void _createControls(
        )
        {
            try
            {
                _lbClearSMB
                    = new System.Windows.Forms.Label(
                    )
                    ;

                _lbClearSMB.Font
                    = DRAVEVIO.Robotics.Tps.Windows.Forms.TpsFont.Font10b;
                _lbClearSMB.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEARSMBDATA_LBL"
                    )
                    ;
                // The label spans y 50 to 74, so the panel at y 80 starts 6 pixels below it, and
                // both share x 30 and width 580.
                _lbClearSMB.Location
                    = new System.Drawing.Point(30, 50
                    )
                    ;
                _lbClearSMB.Size
                    = new System.Drawing.Size(580, 24
                    )
                    ;

                MainPanel.Controls.Add(
                    _lbClearSMB
                )
                    ;

                _pnlClear
                    = new System.Windows.Forms.Panel(
                    )
                    ;
                _pnlClear.BackColor = MainPanel.BackColor;
                _pnlClear.Location
                    = new System.Drawing.Point(30, 80
                    )
                    ;
                _pnlClear.Size
                    = new System.Drawing.Size(580, 220
                    )
                    ;

                _listv
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListView(
                    )
                    ;
                // The list fills the panel exactly (580 by 220), so its Width is 580 when the
                // column widths are worked out below.
                _listv.Size
                    = _pnlClear.Size
                    ;
                _listv.View
                    = System.Windows.Forms.View.Details
                    ;
                _listv.Enabled = false;

                // Integer division splits the width into four equal columns: 580 / 4 = 145 pixels
                // each.
                int width
                    = _listv.Width
                    / 4
                    ;

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch0
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch0.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SMB_DATA"
                    )
                    ;
                ch0.Width
                    = width
                    ;
                _listv.Columns.Add(ch0
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch1
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch1.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_DRIVE_MOD"
                    )
                    ;
                ch1.Width
                    = width
                    ;
                _listv.Columns.Add(ch1
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch2
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch2.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_MEASURE_LINK"
                    )
                    ;
                ch2.Width
                    = width
                    ;
                _listv.Columns.Add(ch2
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch3
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch3.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_BOARD"
                    )
                    ;
                ch3.Width
                    = width
                    ;
                _listv.Columns.Add(ch3
                );

                // The single row puts the unit name in the first column and the three SMB location
                // values in the next three, in the same order as the headers.
                DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _mechUnit.MechUnitInfo.Name
                    )
                    ;
                lvi.SubItems.Add(
                    _smbInfo.DriveModule.
                    ToString(
                    )
                );
                lvi.SubItems.Add(
                    _smbInfo.MeasurementLink.
                    ToString(
                    )
                );
                lvi.SubItems.Add(
                    _smbInfo.MeasurementBoard.
                    ToString(
                    )
                );
                _listv.Items.Add(lvi
                );

                // The list goes into the panel and the panel into MainPanel, so the table shows
                // inside the dialog's main area below the label.
                _pnlClear.Controls.Add(
                    _listv
                )
                    ;
                MainPanel.Controls.Add(
                    _pnlClear
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "_createControls",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Gives the list a fixed control name; it needs _listv to have been created already.
        /// </summary>
        private void ABBinit(
        )
        {
            _listv.Name = "CalRobSmbAdvClrSmbLV";
        }


        /// <summary>
        /// Does not clear anything itself; it only opens a Yes/No box, and the clearing happens in
        /// ClearSMBMessage_Close once the box is answered.
        /// </summary>
        protected override void ActionItem_Click(object sender,
            System.EventArgs e
        )
        {
            try
            {
                // The handler passed here is called when the box closes, with the chosen
                // DialogResult in its event arguments.
                DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox.Show(
                    this
                    ,
                    new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.MessageBoxEventHandler(
                        ClearSMBMessage_Close
                    )
                    ,
                    _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR_MSG"
                    )
                    ,
                    _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR_MSGTITLE"
                    )
                    ,
                    System.Windows.Forms.MessageBoxIcon.
                    Exclamation
                    ,
                    System.Windows.Forms.MessageBoxButtons.
                    YesNo
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                // Click errors go to HandleException rather than GenerateException, the helper the
                // constructor and setup methods use.
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(
                    this,
                    "ActionItem_Click"
                    ,
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Callback for the confirmation box: only a Yes answer clears the data, and every answer
        /// closes the dialog.
        /// </summary>
        private void ClearSMBMessage_Close(
            object sender,
            DRAVEVIO.Robotics.Tps.Windows.Forms.MessageBoxEventArgs e
        )
        {
            try
            {
                // No, and any other result, skips the clear and goes straight to the finally
                // block.
                if (e.DialogResult
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    System.Windows.Forms.Cursor.Current
                        = System.Windows.Forms.Cursors.WaitCursor;
                    // The MechanicalUnit selector limits the clear to the data this dialog showed
                    // for this unit.
                    _mechUnit.ClearSMBData(
                        DRAVEVIO.Robotics.Dcl.Motion.
                        RobSMBControllerSelector.
                        MechanicalUnit
                    )
                        ;
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(
                    this,
                    "ClearMessage_Close"
                    ,
                    ex
                )
                    ;
            }
            finally
            {
                // Runs whether the answer was Yes or No and even if ClearSMBData threw, so the
                // dialog always closes after the box is answered.
                CloseMe(
                );
                System.Windows.Forms.Cursor.Current
                    = System.Windows.Forms.Cursors.Default
                    ;
            }
        }
    }

    /// <summary>
    /// Dialog that lists all mechanical units and, once confirmed, clears the Cabinet-side SMB data
    /// of each of them.
    /// </summary>
    internal class
        TpsCtrlMechUnitSMBClearCabinet
        : DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMasterDialog
    {
        private System.Windows.Forms.Panel
            _pnlClear
            ;
        private System.Windows.Forms.Label
            _lbClearSMBDesc
            ;
        private DRAVEVIO.Robotics.Tps.Windows.Forms.ListView
            _listv
            ;

        private DRAVEVIO.Robotics.Dcl.Motion.MechUnit
            _mechUnit
            ;

        private
        DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager
        _tpsRM
            ;

        /// <summary>
        /// Same build order as the single-unit dialog, minus the SMB read; it has no wait cursor
        /// and a single catch for all exception types.
        /// </summary>
        public
            TpsCtrlMechUnitSMBClearCabinet(DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit
            )
        {
            try
            {
                _mechUnit = mechUnit
                    ;

                _tpsRM = new DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager(
                        )
                    ;
                InitializeComponent( )
                    ;
                _createControls( )
                    ;
                // Must follow _createControls, because it names _listv.
                ABBinit( )
                    ;
                Name = "CalRobSmbAdvClrCab"
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this
                    ,
                    "TpsCtrlMechUnitSMBClearCabinet"
                    ,
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Same pattern as the other dialogs: only when disposing is true, and guarded by
        /// IsDisposed so it runs once.
        /// </summary>
        protected override void Dispose(bool disposing
        )
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        _pnlClear.Dispose( )
                            ;
                        _lbClearSMBDesc.Dispose( )
                            ;

                        _listv.Dispose( )
                            ;
                    }
                    base.Dispose(disposing
                    )
                        ;
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "Dispose",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Same menu and item setup as the single-unit dialog, with a cabinet-specific title.
        /// </summary>
        private void InitializeComponent(
        )
        {
            try
            {
                Menu
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu(
                    )
                    ;

                Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR_CABTITLE"
                    )
                    ;
                Icon
                    = _tpsRM.GetImage(
                        "calibration16x16.png"
                    )
                    ;

                CancelItemEnabled = true;
                CancelItem.Enabled = true;
                CancelItem.Text
                    = _tpsRM.GetString(
                        "COMMON_TXT_CANCEL"
                    )
                    ;

                ActionItemEnabled = true;
                ActionItem.Enabled = true;
                ActionItem.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR"
                    )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "InitializeComponent",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Builds the caption and a panel with a one-column table holding one row per mechanical
        /// unit known to a new Motion instance.
        /// </summary>
        private void _createControls(
        )
        {
            try
            {
                _lbClearSMBDesc
                    = new System.Windows.Forms.Label(
                    )
                    ;

                _lbClearSMBDesc.Font
                    = DRAVEVIO.Robotics.Tps.Windows.Forms.TpsFont.Font10b;
                _lbClearSMBDesc.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEARCABMEM_LBLDESC"
                    )
                    ;
                // Same layout as the single-unit dialog: label at y 50 with height 24, panel 6
                // pixels below it at y 80.
                _lbClearSMBDesc.Location
                    = new System.Drawing.Point(30, 50
                    )
                    ;
                _lbClearSMBDesc.Size
                    = new System.Drawing.Size(580, 24
                    )
                    ;

                MainPanel.Controls.Add(
                    _lbClearSMBDesc
                )
                    ;

                _pnlClear
                    = new System.Windows.Forms.Panel(
                    )
                    ;
                _pnlClear.BackColor = MainPanel.BackColor;
                _pnlClear.Location
                    = new System.Drawing.Point(30, 80
                    )
                    ;
                _pnlClear.Size
                    = new System.Drawing.Size(580, 220
                    )
                    ;

                _listv
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListView(
                    )
                    ;
                _listv.Size
                    = _pnlClear.Size
                    ;
                _listv.View
                    = System.Windows.Forms.View.Details
                    ;
                _listv.Enabled = false;

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch0
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch0.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SMBMECHUNITS"
                    )
                    ;
                // With only one column, it takes the whole list width of 580 pixels.
                ch0.Width
                    = _listv.Width
                    ;
                _listv.Columns.Add(ch0
                );

                // The using block disposes the Motion object as soon as the unit names have been
                // copied into the list.
                using (DRAVEVIO.Robotics.Dcl.Motion.Motion mtn
                           = new DRAVEVIO.Robotics.Dcl.Motion.
                               Motion(
                               )
                      )
                {
                    // Adds one row per unit name; if there are no units, the table stays empty but
                    // the dialog still opens.
                    foreach (DRAVEVIO.Robotics.Dcl.Motion.MechUnitInfo muInfo
                                 in mtn.MechUnits)
                    {
                        DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem
                            lvi
                                = new
                                DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                                    muInfo.Name
                                )
                                ;
                        _listv.Items.Add(lvi
                        );
                    }
                }

                _pnlClear.Controls.Add(
                    _listv
                )
                    ;
                MainPanel.Controls.Add(
                    _pnlClear
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "_createControls",
                    ex
                )
                    ;
            }
        }

        private void ABBinit(
        )
        {
            // Gives the list a fixed control name; it must run after the list is created.
            _listv.Name = "CalRobSmbAdvClrCabLV";
        }


        /// <summary>
        /// Only asks for confirmation; the clearing runs in ClearCabMessage_Close.
        /// </summary>
        protected override void ActionItem_Click(object sender,
            System.EventArgs e
        )
        {
            try
            {
                DRAVEVIO.Robotics.Tps.Windows.Forms.GTPUMessageBox.Show(
                    this
                    ,
                    new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.MessageBoxEventHandler(
                        ClearCabMessage_Close
                    )
                    ,
                    _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEARSMBCAB_ASSURENCE"
                    )
                    ,
                    _tpsRM.GetString(
                        "VIEWCAL_TXT_CLEAR_MSGTITLE"
                    )
                    ,
                    System.Windows.Forms.MessageBoxIcon.
                    Exclamation
                    ,
                    System.Windows.Forms.MessageBoxButtons.
                    YesNo
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(
                    this,
                    "ActionItem_Click"
                    ,
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Callback for the confirmation box: on Yes it clears the Cabinet data of every unit, and
        /// it closes the dialog whatever the answer.
        /// </summary>
        private void ClearCabMessage_Close(
            object sender,
            DRAVEVIO.Robotics.Tps.Windows.Forms.MessageBoxEventArgs e
        )
        {
            try
            {
                if (e.DialogResult
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    System.Windows.Forms.Cursor.Current
                        = System.Windows.Forms.Cursors.WaitCursor;
                    // A fresh Motion instance is enumerated here, so the set of units cleared
                    // comes from the controller at confirmation time, not from the list built
                    // earlier.
                    using (DRAVEVIO.Robotics.Dcl.Motion.Motion mtn
                               = new DRAVEVIO.Robotics.Dcl.Motion.
                                   Motion(
                                   )
                          )
                    {
                        foreach (DRAVEVIO.Robotics.Dcl.Motion.MechUnitInfo muInfo
                                     in mtn.MechUnits)
                        {
                            // Each unit gets its own MechUnit, which is disposed at the end of
                            // each pass through the loop.
                            using (DRAVEVIO.Robotics.Dcl.Motion.MechUnit muInner
                                       = new DRAVEVIO.Robotics.Dcl.Motion.
                                           MechUnit(muInfo
                                       )
                                  )
                            {
                                // If one unit throws here, the loop stops; units after it are not
                                // cleared, and the exception goes to HandleException.
                                muInner.ClearSMBData(
                                    DRAVEVIO.Robotics.Dcl.Motion.
                                    RobSMBControllerSelector.
                                    Cabinet
                                )
                                    ;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.HandleException(
                    this,
                    "ClearMessage_Close"
                    ,
                    ex
                )
                    ;
            }
            finally
            {
                // Closes the dialog after either answer, and also after a failed clear.
                CloseMe(
                );
                System.Windows.Forms.Cursor.Current
                    = System.Windows.Forms.Cursors.Default
                    ;
            }
        }
    }

    /// <summary>
    /// Read-only dialog with one disabled table for one mechanical unit; each row is a kind of SMB
    /// data, with the cabinet value and the SMB value next to each other.
    /// </summary>
    internal class
        TpsCtrlMechUnitSMBStatus
        : DRAVEVIO.Robotics.Tps.Windows.Forms.
        GTPUMasterDialog_Input1
    {
        /// <summary>
        /// Loaded inside InitializeComponent, unlike the clear dialog, which loads it in its
        /// constructor.
        /// </summary>
        private DRAVEVIO.Robotics.Dcl.Motion.RobSMBControllerDataFP
            _smbInfo
            ;
        private DRAVEVIO.Robotics.Dcl.Motion.MechUnit
            _mechUnit
            ;
        /// <summary>
        /// The only control this class creates itself; the header labels come from the base input
        /// dialog.
        /// </summary>
        private DRAVEVIO.Robotics.Tps.Windows.Forms.ListView
            _list
            ;
        private
        DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager
        _tpsRM
            ;

        /// <summary>
        /// Shows the wait cursor while InitializeComponent reads SMB data and builds the table;
        /// there is no separate _createControls step here.
        /// </summary>
        public
            TpsCtrlMechUnitSMBStatus(DRAVEVIO.Robotics.Dcl.Motion.MechUnit mechUnit
            )
        {
            try
            {
                System.Windows.Forms.Cursor
                    .Current = System.Windows.Forms.Cursors.WaitCursor
                    ;
                _mechUnit = mechUnit
                    ;

                _tpsRM = new DRAVEVIO.Robotics.Tps.Resources.TpsResourceManager(
                        )
                    ;

                // Must run before ABBinit, because it creates _list as well as reading the data.
                InitializeComponent( )
                    ;
                ABBinit( )
                    ;
                Name = "CalRobSmbShwSta"
                    ;
            }
            catch (DRAVEVIO.Robotics.GeneralException gex
            )
            {
                // GeneralException, including one raised from InitializeComponent's own
                // GeneralException branch, is routed to ReThrowException.
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException(
                    this
                    ,
                    "TpsCtrlMechUnitSMBStatus"
                    ,
                    gex
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "TpsCtrlMechUnitSMBStatus",
                    ex
                )
                    ;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current
                    = System.Windows.Forms.Cursors.Default
                    ;
            }
        }

        /// <summary>
        /// Disposes only _list, the one control this class creates; the base dialog handles its own
        /// labels.
        /// </summary>
        protected override void Dispose(bool disposing
        )
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        _list.Dispose( )
                            ;
                    }
                    base.Dispose(disposing
                    )
                        ;
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "Dispose",
                    ex
                )
                    ;
            }
        }

        /// <summary>
        /// Reads the unit's SMB data, fills the header labels, offers only a Close item, and builds
        /// a 640 by 390 table with three columns of 640 / 3 = 213 pixels each (639 in total). The
        /// rows are serial number, calibration data, absolute accuracy, SIS data and axis
        /// calibration data, each giving the cabinet value first and the SMB value second. Serial
        /// numbers are shown as stored, and the other rows pass through
        /// _convertRobSMBStatusToString. A GeneralException goes to ReThrowException and anything
        /// else goes to GenerateException.
        /// </summary>
        private void InitializeComponent(
        )
        {
            try
            {
                _smbInfo = _mechUnit.GetSMBData( )
                    ;

                Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SMBMEMSTATUS"
                    )
                    ;
                Icon
                    = _tpsRM.GetImage(
                        "calibration16x16.png"
                    )
                    ;

                LabelAction.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SHOWSTATUS_LBL"
                    )
                    ;
                LabelItem.Text = _mechUnit.MechUnitInfo.Name;
                LabelItemType.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_MECHUNIT"
                    )
                    ;
                LabelDescription.Text = string.Empty;

                Menu
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu(
                    )
                    ;

                CancelItemEnabled = true;
                CancelItem.Enabled = true;
                CancelItem.Text
                    = _tpsRM.GetString(
                        "COMMON_TXT_CLOSE"
                    )
                    ;

                _list
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListView(
                    )
                    ;
                _list.Size
                    = new System.Drawing.Size(640, 390
                    )
                    ;
                _list.View
                    = System.Windows.Forms.View.Details
                    ;
                _list.Enabled = false;

                int width
                    = _list.Width
                    / 3
                    ;
                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch0
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch0.Text = string.Empty;
                ch0.Width
                    = width
                    ;
                _list.Columns.Add(ch0
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch1
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch1.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_CABMEM"
                    )
                    ;
                ch1.Width
                    = width
                    ;
                _list.Columns.Add(ch1
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader ch2
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader(
                    )
                    ;
                ch2.Text
                    = _tpsRM.GetString(
                        "VIEWCAL_TXT_SMBMEM"
                    )
                    ;
                ch2.Width
                    = width
                    ;
                _list.Columns.Add(ch2
                );

                DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _tpsRM.GetString(
                            "VIEWCAL_TXT_SERIALNO"
                        )
                    )
                    ;
                _list.Items.Add(lvi
                );
                lvi.SubItems.Add(
                    _smbInfo.CabinetSerialNumber
                );
                lvi.SubItems.Add(
                    _smbInfo.SensorSerialNumber
                );

                lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _tpsRM.GetString(
                            "VIEWCAL_TXT_CALIBDATA"
                        )
                    )
                    ;
                _list.Items.Add(lvi
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.CabinetCalibStatus
                    )
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.SensorCalibStatus
                    )
                );

                lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _tpsRM.GetString(
                            "VIEWCAL_TXT_ABSACC"
                        )
                    )
                    ;
                _list.Items.Add(lvi
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.CabinetABSACCStatus
                    )
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.SensorABSACCStatus
                    )
                );

                lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _tpsRM.GetString(
                            "VIEWCAL_TXT_SISDATA"
                        )
                    )
                    ;
                _list.Items.Add(lvi
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.CabinetSISStatus
                    )
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.SensorSISStatus
                    )
                );

                lvi
                    = new
                    DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem(
                        _tpsRM.GetString(
                            "VIEWCAL_TXT_AXISCALIBDATA"
                        )
                    )
                    ;
                _list.Items.Add(lvi
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.
                        CabinetAxisCalibStatus
                    )
                );
                lvi.SubItems.Add(
                    _convertRobSMBStatusToString(
                        _smbInfo.SensorAxisCalibStatus
                    )
                );

                MainPanel.Controls.Add(
                    _list
                )
                    ;
            }
            catch (DRAVEVIO.Robotics.GeneralException gex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.ReThrowException(
                    this
                    ,
                    "InitializeComponent"
                    ,
                    gex
                )
                    ;
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "InitializeComponent",
                    ex
                )
                    ;
            }
        }

        private void ABBinit(
        )
        {
            // Needs _list, which InitializeComponent creates.
            _list.Name = "CalRobSmbShwStaLV";
        }

        /// <summary>
        /// Turns a status value into a localized caption for a table cell.
        /// </summary>
        private
            string
            _convertRobSMBStatusToString(DRAVEVIO.Robotics.Dcl.Motion.RobSMBStatus status
            )
        {
            try
            {
                // The four known values each map to their own resource string.
                switch (status)
                {
                    case DRAVEVIO.Robotics.Dcl.Motion.RobSMBStatus.
                        RobSMBVALID:
                        return
                            _tpsRM.GetString(
                                "VIEWCAL_TXT_SMBSTATUS_VALID"
                            )
                            ;
                    case DRAVEVIO.Robotics.Dcl.Motion.RobSMBStatus.
                        RobSMBNOTVALID:
                        return
                            _tpsRM.GetString(
                                "VIEWCAL_TXT_SMBSTATUS_NOTVALID"
                            )
                            ;
                    case DRAVEVIO.Robotics.Dcl.Motion.RobSMBStatus.
                        RobSMBNOTUSED:
                        return
                            _tpsRM.GetString(
                                "VIEWCAL_TXT_SMBSTATUS_NOTUSED"
                            )
                            ;
                    case DRAVEVIO.Robotics.Dcl.Motion.RobSMBStatus.
                        RobSMBVALIDNOTEQUAL:
                        return
                            _tpsRM.GetString(
                                "VIEWCAL_TXT_SMBSTATUS_VALIDNOTEQUAL"
                            )
                            ;
                    // Any other status value gives an empty cell rather than an error.
                    default:
                        return string.Empty;
                }
            }
            catch (System.Exception ex
            )
            {
                DRAVEVIO.Robotics.Dcl.ExceptionHelp.GenerateException(
                    this,
                    "_convertRobSMBStatusToString"
                    ,
                    ex
                )
                    ;
            }
            // Reached only after the catch block; an error while reading the resource string
            // leaves the cell empty.
            return string.Empty;
        }

    }
}
