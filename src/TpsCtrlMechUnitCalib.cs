/*
 * Shows the calibration view for one mechanical unit and starts the calibration dialog the user
 * chooses. Init stores the unit and fills a list from one of four toolbar groups. Each group takes
 * its method collection from the unit and caches it, with icons, in the button's Tag. Choosing an
 * item checks the user's grant, may show a warning, and then opens the matching dialog through
 * WarningMessage_Close. Close handlers refresh the button states from the unit status and dispose
 * the dialogs. A nested selector lets rev-counter updates cover several uncalibrated units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Cfg;
using DRAVEVIO.Robotics.Tps.Controls;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Settings;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl.Rapid;

using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using ColumnHeader = DRAVEVIO.Robotics.Tps.Windows.Forms.ColumnHeader;
using MainMenu = DRAVEVIO.Robotics.Tps.Windows.Forms.MainMenu;
using SortOrder = DRAVEVIO.Robotics.Tps.Windows.Forms.SortOrder;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    public class TpsCtrlMechUnitCalib : GTPUMasterDialog
    {
        #region class
        /// <summary>
        /// Holds one toolbar group's method collection together with an image list built in the
        /// same order, so a method's position in the collection is also its image index.
        /// </summary>
        private class MethodsWrapper
        {
            private ImageList _imageList;
            private MethodCollection _methods;

            public ImageList ImageList
            {
                get { return _imageList; }
                set { _imageList = value; }
            }
            public MethodCollection Methods
            {
                get { return _methods; }
                set { _methods = value; }
            }
        }
        #endregion    
        #region attributes
        /// <summary>
        /// Button whose list is currently shown. UpdateMethods rebuilds the list from it, and
        /// dialog captions append its text.
        /// </summary>
        private TpsCtrlToolBarButton _lastButtonSelected;
        private MechUnit _mechUnit;
        private TpsCtrlToolBar _tbButtons;
        private TpsCtrlToolBarButton _btCalibration;
        private TpsCtrlToolBarButton _btRevCounters;
        private TpsCtrlToolBarButton _btFrameDefinition;
        private TpsCtrlToolBarButton _btSMBMemory;
        private ListView _lvProcesses;
        /// <summary>
        /// Read again from system settings on every list rebuild. It decides whether methods the
        /// user has no grant for are still listed.
        /// </summary>
        private string _uasViewLevel = String.Empty;

        private Panel _pnlOptions;
        private Panel _pnlFill;
        private CalibTpsResourceManager _calibTpsRM;
        /// <summary>
        /// Method picked in the list. The warning, selector and close handlers read it later to
        /// choose which dialog to open and to pass it to that dialog's Init.
        /// </summary>
        private Method _selMethod;
        private FPCalibViewSysSettings _calibSysSettings;
        private TpsFPSystemSettings _tpsFPSystemSettings;
        private Dcl.Controller _dclController;
        private Dcl.Controller.Grant _grantCALIB;
        private Dcl.Controller.Grant _grantRevUpdate;
        private Dcl.Controller.Grant _grantCFG;
        /// <summary>
        /// Rev-counter dialog held while the unit selector is open. It is shown, or disposed on
        /// cancel, in _mUnitSel_Closed.
        /// </summary>
        private GTPUMasterDialog _revCountUI;
        /// <summary>
        /// Selector for the units whose rev counters are updated. It stays alive until the
        /// rev-counter dialog closes, because it owns the MechUnit objects handed to that dialog.
        /// </summary>
        private MechUnitSelector _mUnitSel;
        #endregion

        #region construction destruction
        public TpsCtrlMechUnitCalib()
            : base()
        {
            try
            {
                InitializeComponent();
                ABBinit();
                _mechUnit = null;

                _dclController = new Dcl.Controller();

                // A single 400-pixel column, together with large-icon view, shows each method as a
                // 46x46 icon with its description.
                _lvProcesses.ForeColor = Color.Green;
                ColumnHeader header = new ColumnHeader();
                header.Width = 400;
                _lvProcesses.Columns.Add(header);
                _lvProcesses.View = View.LargeIcon;

                _pnlFill.BringToFront();


                _calibTpsRM = new CalibTpsResourceManager();

                // Buttons are added in this order, so rev counters come first on the toolbar.
                _tbButtons.Buttons.Add(_btRevCounters);
                _tbButtons.Buttons.Add(_btCalibration);
                _tbButtons.Buttons.Add(_btSMBMemory);
                _tbButtons.Buttons.Add(_btFrameDefinition);

                _btCalibration.BackColor = Color.White;
                _btRevCounters.BackColor = Color.White;
                _btSMBMemory.BackColor = Color.White;
                _btFrameDefinition.BackColor = Color.White;
                MainMenu tb = new MainMenu();
                Menu = tb;
                ActionItemEnabled = true;
                // Replaces the resource keys set as placeholder text in InitializeComponent with
                // the localized strings.
                InitializeText();

                _tpsFPSystemSettings = new TpsFPSystemSettings(String.Empty);
                // Each call returns null when the current user lacks that right. The same null
                // test is applied to each method's RequiredGrant when the list is built and when
                // an item is chosen.
                _grantCALIB = _dclController.CheckUASRights("UAS_CALIBRATE");
                _grantRevUpdate = _dclController.CheckUASRights("UAS_REVOLUTION_COUNTER_UPDATE");
                _grantCFG = _dclController.CheckUASRights("UAS_CFG_WRITE");
                // Get view level from UAS
                _uasViewLevel = _tpsFPSystemSettings.GetProperty("UASViewLevel", "level");

                _calibSysSettings = new FPCalibViewSysSettings();

                // When the XML_FILE_CHANGED category is reported, UpdateMethods rebuilds the shown
                // list. Dispose removes this subscription.
                TafReflector.SubscribeCategory(this, new TafReflectorEventHandler(UpdateMethods), "XML_FILE_CHANGED");
                Name = "CalRob";
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitCalib", ex);
            }
        }

        /// <summary>
        /// Re-runs the toolbar handler for the last selected button. Because the method collection
        /// is cached in the button's Tag, only the grant and view-level filtering is applied again.
        /// </summary>
        private void UpdateMethods(object sender, TafReflectionMessage msg)
        {
            try
            {
                if (_btRevCounters != null)
                {
                    On_tbButtons_Selected(_lastButtonSelected, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitCalib", ex);
            }
        }


        /// <summary>
        /// Builds one image per method in collection order. A method without an image gets a 1x1
        /// bitmap, so the image for the third method stays at index 2 even if the first method has
        /// no image.
        /// </summary>
        private void InitImageList(out ImageList images, MethodCollection collection)
        {
            images = null;
            try
            {
                images = new ImageList();
                images.ImageSize = new Size(46, 46);
                Image img;
                foreach (Method method in collection)
                {
                    img = _calibTpsRM.GetImage(method);
                    if (img == null)
                    {
                        img = new Bitmap(1, 1);
                    }
                    images.Images.Add(img);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "InitImageList", ex);
            }
        }

        protected void InitializeText()
        {
            _btCalibration.Text = _calibTpsRM.GetString("VIEWCAL_TXT_PARAM_SHORT");
            _btRevCounters.Text = _calibTpsRM.GetString("VIEWCAL_TXT_REVCOUNT_SHORT");
            _btSMBMemory.Text = _calibTpsRM.GetString("VIEWCAL_TXT_SMBMEM");
            _btFrameDefinition.Text = _calibTpsRM.GetString("VIEWCAL_TXT_CELLFRAME_SHORT");
            ActionItem.Text = _calibTpsRM.GetString("COMMON_TXT_CLOSE");
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The IsDisposed guard makes a second Dispose call do nothing. The finally makes
                // sure the base dialog is released even if freeing a member throws.
                if (!IsDisposed)
                {
                    try
                    {
                        if (disposing)
                        {
                            // Unsubscribes first, so a file-change event cannot reach
                            // UpdateMethods while the list view and buttons below are being
                            // disposed.
                            TafReflector.UnsubscribeCategory(this, new TafReflectorEventHandler(UpdateMethods), "XML_FILE_CHANGED");
                            if (_calibSysSettings != null)
                            {
                                _calibSysSettings.Dispose();
                            }
                            _calibSysSettings = null;
                            if (_lvProcesses != null)
                            {
                                _lvProcesses.Dispose();
                            }
                            _lvProcesses = null;
                            if (_btCalibration != null)
                            {
                                _btCalibration.Dispose();
                            }
                            _btCalibration = null;
                            if (_btRevCounters != null)
                            {
                                _btRevCounters.Dispose();
                            }
                            _btRevCounters = null;
                            if (_btSMBMemory != null)
                            {
                                _btSMBMemory.Dispose();
                            }
                            _btSMBMemory = null;
                            if (_btFrameDefinition != null)
                            {
                                _btFrameDefinition.Dispose();
                            }
                            _btFrameDefinition = null;
                            if (_dclController != null)
                            {
                                _dclController.Dispose();
                            }
                            _dclController = null;
                            if (_mUnitSel != null)
                            {
                                _mUnitSel.Dispose();
                            }
                            _mUnitSel = null;
                            if (_revCountUI != null)
                            {
                                _revCountUI.Dispose();
                            }
                            _revCountUI = null;
                        }
                    }
                    finally
                    {
                        base.Dispose(disposing);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "Dispose", ex);
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Must be called before the view is used. Every list and state update reads the unit
        /// stored here, and a null unit throws ArgumentNullException before anything changes.
        /// </summary>
        public void Init(MechUnit mechUnit)
        {
            if (mechUnit == null)
            {
                throw new ArgumentNullException("mechUnit", "TpsCtrlMechUnitCalib.Init");
            }

            try
            {
                _mechUnit = mechUnit;

                _btCalibration.BackgroundImage = _calibTpsRM.GetImage("CalibOffsetValues.png");
                _btRevCounters.BackgroundImage = _calibTpsRM.GetImage("RevCountersOffsets.png");
                _btSMBMemory.BackgroundImage = _calibTpsRM.GetImage("tpu-SMBData.png");
                _btFrameDefinition.BackgroundImage = _calibTpsRM.GetImage("FrameDefinition.png");
                // Sets each button's Valid flag from the unit status before the first list is
                // built. The rev-counter branch of On_ProcessSelected reads the calibration
                // button's flag.
                UpdateStates();
                _tbButtons.SelectedItem = _btRevCounters;
                // Fills the list for the rev-counter group directly. The ItemSelected handler is
                // attached only afterwards, so after this point only later selections go through
                // the event.
                On_tbButtons_Selected(_btRevCounters, EventArgs.Empty);
                _tbButtons.ItemSelected += new EventHandler(On_tbButtons_Selected);                
            }
            catch (GeneralException ex)
            {
                // GeneralException is passed on to the caller. Any other exception is reported
                // through ExceptionHelp.GenerateException.
                ExceptionHelp.ReThrowException(this, "Init", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "Init", ex);
            }
        }
        #endregion

        #region component Declarations
        /// <summary>
        /// Lays out the toolbar (x 0–165), a 40-pixel filler panel (x 166) and the options panel
        /// holding the method list (x 206). Activating an item in the list calls
        /// On_ProcessSelected.
        /// </summary>
        private void InitializeComponent()
        {
            _tbButtons = new TpsCtrlToolBar();
            _btCalibration = new TpsCtrlToolBarButton();
            _btRevCounters = new TpsCtrlToolBarButton();
            _btSMBMemory = new TpsCtrlToolBarButton();
            _btFrameDefinition = new TpsCtrlToolBarButton();
            _lvProcesses = new ListView();
            _pnlOptions = new System.Windows.Forms.Panel();
            _pnlFill = new System.Windows.Forms.Panel();
            _tbButtons.IntegralHeight = true;
            _tbButtons.ItemHeight = 0;
            _tbButtons.Location = new System.Drawing.Point(0, 0);
            _tbButtons.Size = new System.Drawing.Size(165, 323);
            _btCalibration.Size = new System.Drawing.Size(81, 112);
            _btCalibration.Text = "VIEWCAL_TXT_PARAM_SHORT";
            _btRevCounters.Size = new System.Drawing.Size(81, 112);
            _btRevCounters.Text = "VIEWCAL_TXT_REVCOUNT_SHORT";
            _btSMBMemory.Size = new System.Drawing.Size(81, 112);
            _btSMBMemory.Text = "VIEWCAL_TXT_PARAM_SHORT";
            _btFrameDefinition.Size = new System.Drawing.Size(81, 112);
            _btFrameDefinition.Text = "VIEWCAL_TXT_CELLFRAME_SHORT";
            _lvProcesses.Location = new System.Drawing.Point(-1, 0);
            _lvProcesses.Size = new System.Drawing.Size(476, 324);
            _lvProcesses.View = View.List;
            _lvProcesses.ItemActivate += new EventHandler(On_ProcessSelected);
            _pnlOptions.BackColor = System.Drawing.Color.White;
            _pnlOptions.Controls.Add(_lvProcesses);
            _pnlOptions.Location = new System.Drawing.Point(206, -1);
            _pnlOptions.Size = new System.Drawing.Size(480, 325);
            _pnlFill.BackColor = System.Drawing.Color.White;
            _pnlFill.Location = new System.Drawing.Point(166, 0);
            _pnlFill.Size = new System.Drawing.Size(40, 322);
            MainPanel.Controls.Add(_tbButtons);
            MainPanel.Controls.Add(_pnlOptions);
            MainPanel.Controls.Add(_pnlFill);
        }

        /// <summary>
        /// Gives the buttons and the list fixed control names, independent of their localized
        /// texts.
        /// </summary>
        private void ABBinit()
        {
            _btCalibration.Name = "CalRobCalibParBtn";
            _btFrameDefinition.Name = "CalRobFrameBtn";
            _btRevCounters.Name = "CalRobRevConBtn";
            _btSMBMemory.Name = "CalRobSmbMemBtn";
            _lvProcesses.Name = "CalRobLV";
        }

        /// <summary>
        /// The sender must be one of the four toolbar buttons. The cast fails on a null sender, and
        /// that exception is caught below.
        /// </summary>
        private void On_tbButtons_Selected(Object sender, EventArgs e)
        {
            try
            {
                TpsCtrlToolBarButton button = (TpsCtrlToolBarButton)sender;
                _lvProcesses.Items.Clear();
                MethodsWrapper wrapper;
                ImageList imageList;
                // On the first selection of a button, its group's collection and image list are
                // built once and stored in its Tag. Later selections reuse the Tag and skip
                // InitImageList.
                if (button.Tag == null)
                {
                    wrapper = new MethodsWrapper();
                    imageList = null;
                    if (sender.Equals(_btCalibration))
                    {
                        InitImageList(out imageList, _mechUnit.ResolverOffsetCalibMethods);
                        wrapper.Methods = _mechUnit.ResolverOffsetCalibMethods;
                    }
                    else if (sender.Equals(_btRevCounters))
                    {
                        InitImageList(out imageList, _mechUnit.RevCountersCalibMethods);
                        wrapper.Methods = _mechUnit.RevCountersCalibMethods;
                    }
                    else if (sender.Equals(_btFrameDefinition))
                    {
                        InitImageList(out imageList, _mechUnit.FrameDefinitionMethods);
                        wrapper.Methods = _mechUnit.FrameDefinitionMethods;
                    }
                    else if (sender.Equals(_btSMBMemory))
                    {
                        InitImageList(out imageList, _mechUnit.SMBMemoryMethods);
                        wrapper.Methods = _mechUnit.SMBMemoryMethods;
                    }

                    wrapper.ImageList = imageList;
                    button.Tag = wrapper;
                }

                wrapper = (MethodsWrapper)button.Tag;
                _lvProcesses.LargeImageList = wrapper.ImageList;

                _uasViewLevel = _tpsFPSystemSettings.GetProperty("UASViewLevel", "level");

                // The counter advances for every method, listed or not, so an item's ImageIndex
                // always matches its position in the full collection and its image list.
                int i = 0;
                foreach (Method method in wrapper.Methods)
                {
                    // A method the user has no grant for is listed only when the view level is
                    // BASIC. Choosing it there shows an access-denied box. At other view levels it
                    // is hidden.
                    if (_dclController.CheckUASRights(method.RequiredGrant) == null)
                    {
                        if (_uasViewLevel.Equals(UASViewLevelTypes.BASIC.ToString()))
                        {
                            addItemToList(method, i);
                        }
                    }
                    else
                    {
                        addItemToList(method, i);
                    }
                    i++;
                }
                _lastButtonSelected = button;
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "On_tbButtons_Selected", ex);
            }
        }


        /// <summary>
        /// The item's Tag keeps the Method, so On_ProcessSelected can take it back from the
        /// selected item. An exception is handled here, and the item is then left out.
        /// </summary>
        private void addItemToList(Method method, int imageIndex)
        {
            try
            {
                string description = _calibTpsRM.GetDesc(method);
                ListViewItem item = new ListViewItem(description + "...");
                item.ImageIndex = imageIndex;
                item.Tag = method;
                _lvProcesses.Items.Add(item);
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "addItemToList", ex);
            }
        }

        /// <summary>
        /// Closes the box shown for fine calibration or rev-counter update when
        /// Controller.IsSoftSafety is set. The code goes on only on No, from the Yes/No
        /// fine-calibration box, or on OK, from the OK/Cancel rev-counter box.
        /// </summary>
        private void YuMiCalibration_Closed(object sender, MessageBoxEventArgs e)
        {
            try
            {
                if (e.DialogResult == DialogResult.No || e.DialogResult == DialogResult.OK)
                {
                    string sMsg = "";
                    Control ctrl = null;

                    switch (_selMethod.Name)
                    {
                        case "FineCalibration":
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_BEFORE");
                            ctrl = new TpsCtrlMechUnitFineCalibration();
                            break;
                        case "RevCountersCalibration":
                            // A rev-counter update goes on only while the calibration button is
                            // Valid. Otherwise the fine-calibration-needed message is shown and
                            // nothing opens.
                            if (_btCalibration.Valid)
                            {
                                sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT_BEFORE");
                                ctrl = new TpsCtrlMechUnitRevCounters();
                            }
                            else
                            {
                                sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_FINE_CAL_NEEDED");
                                GTPUMessageBox.Show(this, null, sMsg, _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK, new Object[0]);
                                return;
                            }
                            break;
                    }
                    // With no warning text, the dialog is opened directly by calling
                    // WarningMessage_Close with a synthetic Yes.
                    if (ctrl != null)
                    {
                        if (sMsg.Length != 0)
                        {
                            string sCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
                            GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarningMessage_Close), sMsg, sCaption, MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo, ctrl);
                        }
                        else
                        {
                            WarningMessage_Close(null, new MessageBoxEventArgs(DialogResult.Yes, string.Empty, ctrl));
                        }
                    }
                }
            }
            catch (GeneralException ex)
            {
                ExceptionHelp.GenerateException(this, "FineCalibration_Closed", ex);
            }
            catch (Exception ex)
            {
                ExceptionHelp.GenerateException(this, "FineCalibration_Closed", ex);
            }
        }

        /// <summary>
        /// Starts the chosen method. It checks the grant, picks a dialog by method name and
        /// optional warning text, and hands both to WarningMessage_Close, either through a Yes/No
        /// box or directly. Soft-safety, multi-unit and file-load cases take their own routes.
        /// </summary>
        public void On_ProcessSelected(Object sender, EventArgs e)
        {
            try
            {
                // A null sender returns at once. A sender with no selected item throws on
                // SelectedItem, and that exception is handled below.
                if (sender == null)
                {
                    return;
                }

                _selMethod = (Method)((ListView)sender).SelectedItem.Tag;
                // Also blocks methods that are listed only because the view level is BASIC.
                if (_dclController.CheckUASRights(_selMethod.RequiredGrant) == null)
                {
                    GTPUMessageBox.Show(this, null, _calibTpsRM.GetString("VIEWUAS_TXT_ACCDENIEDMSG"), _calibTpsRM.GetString("VIEWUAS_TXT_ACCDENIED"), System.Windows.Forms.MessageBoxIcon.Information, MessageBoxButtons.OK);
                    return;
                }

                string sMsg = "";
                StringBuilder sb;
                Control ctrl = null;

                switch (_selMethod.Name)
                {
                    case "LoadParameters":
                        sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_LOADPARAMS_BEFORE");
                        ctrl = new GTPUOpenFileDialog();
                        break;
                    case "FineCalibration":
                        // With soft safety, a question box is shown. Its handler chooses the
                        // dialog later, so this call returns with nothing opened.
                        if (Controller.IsSoftSafety)
                        {
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_CALLHALL_FNCA");
                            GTPUMessageBox.Show(this, new MessageBoxEventHandler(YuMiCalibration_Closed), sMsg, _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"), MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                            return;
                        }
                        sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_FINE_BEFORE");
                        ctrl = new TpsCtrlMechUnitFineCalibration();
                        break;
                    case "Commutation":
                        sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_COMMUTATE_BEFORE");
                        ctrl = new TpsCtrlMechUnitCommutation();
                        break;
                    case "TypeResolverOffsetValues":
                        sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_RESOFFSET_BEFORE");
                        ctrl = new TpsCtrlMechUnitResolverOffsets();
                        break;
                    case "RevCountersCalibration":
                        // Three outcomes. Soft safety defers to the box handler. A Valid
                        // calibration button opens the rev-counter dialog after a warning.
                        // Otherwise only the fine-calibration-needed message is shown.
                        if (Controller.IsSoftSafety)
                        {
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_CALLHALL_REVCNTUP");
                            GTPUMessageBox.Show(this, new MessageBoxEventHandler(YuMiCalibration_Closed), sMsg, _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"), MessageBoxIcon.Warning, MessageBoxButtons.OKCancel);
                            return;
                        }
                        else if (_btCalibration.Valid)
                        {
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT_BEFORE");
                            ctrl = new TpsCtrlMechUnitRevCounters();
                        }
                        else
                        {
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_FINE_CAL_NEEDED");
                            GTPUMessageBox.Show(this, null, sMsg, _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING"), MessageBoxIcon.Exclamation, MessageBoxButtons.OK, new Object[0]);
                            return;
                        }
                        
                        break;
                    // No warning text is set, so this dialog opens at once.
                    case "IRBRobotCalibration":
                        ctrl = new TpsCtrlMechUnitBaseFrameIRB();
                        break;
                    case "OrbitCalibration":
                    case "LinConveyorCalibration":
                    case "LinTrackCalibration":
                    case "RotConveyorCalibration":
                    case "RotAxisCalibration":
                    case "FreeRotAxisCalibration":
                    case "IRBRobotCalibrationRelative":
                        // Gathers every Measurement-type unit except this one. None shows a
                        // message and opens nothing. Two or more open a selection form, which
                        // continues in Select_Closed. Exactly one is used directly.
                        MechUnitInfoCollection mechList = new MechUnitInfoCollection();
                        using (Motion motion = new Motion())
                        {
                            foreach (MechUnitInfo mInfo in motion.MechUnits)
                            {
                                if (mInfo.Name != _mechUnit.MechUnitInfo.Name && mInfo.Type == MechanicalUnitType.Measurement)
                                {
                                    mechList.Add(mInfo);
                                }
                            }
                        }
                        if (mechList.Count == 0)
                        {
                            // no measurement unit for motor calib
                            GTPUMessageBox.Show(this, null, String.Format(_calibTpsRM.GetString("VIEWCAL_TXT_NOMEASUNIT"), _mechUnit.MechUnitInfo.Name));
                            break;
                        }

                        if (mechList.Count > 1)
                        {
                            sb = new StringBuilder();

                            sb.Append(Text);
                            sb.Append(" - ");
                            // The constructor flag is true only for the relative robot method. The
                            // form's caption is prefixed with this view's caption.
                            TpsCtrlMechUnitSelect formSelect = new TpsCtrlMechUnitSelect(_selMethod.Name == "IRBRobotCalibrationRelative");
                            sb.Append(formSelect.Text);
                            formSelect.Text = sb.ToString();
                            formSelect.Init(_mechUnit, mechList);
                            formSelect.Closed += new EventHandler(Select_Closed);
                            formSelect.ShowMe(this);
                        }
                        else
                        {
                            TpsCtrlMechUnitBaseFrameExt form;
                            if (_selMethod.Name == "IRBRobotCalibrationRelative")
                            {
                                form = new TpsCtrlMechUnitBaseFrameIRBRelative();
                            }
                            else
                            {
                                form = new TpsCtrlMechUnitBaseFrameExt();
                            }
                            form.MeasurementUnitInfo = mechList[0];
                            ctrl = form;
                        }
                        break;
                        
                    case "Show Status":
                        ctrl = new TpsCtrlMechUnitSMBStatus(_mechUnit);
                        break;

                    case "Update":
                        ctrl = new TpsCtrlMechUnitSMBUpdate(_mechUnit);
                        break;

                    case "Advanced":
                        ctrl = new TpsCtrlMechUnitSMBAdvanced(_mechUnit);
                        break;

                    // Unknown method names clear the selection and open nothing.
                    default:
                        //  should not be supported
                        _selMethod = null;
                        ctrl = null;
                        break;
                }
                if (ctrl != null)
                {
                    if (sMsg.Length != 0)
                    {
                        string sCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
                        GTPUMessageBox.Show(this, new MessageBoxEventHandler(WarningMessage_Close), sMsg, sCaption, MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo, ctrl);
                    }
                    else
                    {
                        WarningMessage_Close(null, new MessageBoxEventArgs(DialogResult.Yes, string.Empty, ctrl));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "On_ProcessSelected", ex);
            }
        }

        /// <summary>
        /// Runs after the warning box closes, or directly with a synthetic Yes. e.State carries the
        /// dialog created in On_ProcessSelected, Select_Closed or the soft-safety handler, and
        /// _selMethod decides how it is set up and shown.
        /// </summary>
        private void WarningMessage_Close(object sender, MessageBoxEventArgs e)
        {
            try
            {
                // Processes pending window messages before any further dialog is opened.
                Application.DoEvents();
                if (e.DialogResult == DialogResult.No)
                {
                    // The dialog created for the refused method is not shown, so it is freed here.
                    ((Control)e.State).Dispose();
                    return;
                }
                
                switch (_selMethod.Name)
                {
                    case "LoadParameters":
                        GTPUOpenFileDialog dlg = (GTPUOpenFileDialog)e.State;
                        StringBuilder sb = new StringBuilder();
                        sb.Append(_calibTpsRM.GetString("VIEWCAL_TXT_CALIBFILE"));
                        // Filter entries come in label/pattern pairs separated by '|'. This offers
                        // calib.cfg and absacc.cfg as the two file choices.
                        sb.Append("(calib.cfg)| calib.cfg |");
                        sb.Append(_calibTpsRM.GetString("VIEWCAL_TXT_ABSACCFILE"));
                        sb.Append("(absacc.cfg)| absacc.cfg");
                        dlg.Filter = sb.ToString();
                        try
                        {
                            string path;
                            // The configured default path is preferred, and an empty or null value
                            // falls back to the last path loaded. Either one is used only if the
                            // directory exists, and a trailing '/' is added, so "ctrl:/hd0a/x"
                            // becomes "ctrl:/hd0a/x/".
                            path = _calibSysSettings.DefaultPath;
                            if (path == null || path == String.Empty)
                            {
                                path = _calibSysSettings.LoadMotorCalibLastPath;
                            }

                            using (Dcl.FileSystem fsys = new Dcl.FileSystem())
                            {
                                if (path != null && path.Length > 0 && fsys.DirectoryExists(path))
                                {
                                    if (!path.EndsWith("/"))
                                    {
                                        path += "/";
                                    }
                                    dlg.InitialDirectory = path;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelp.HandleException(this, "WarningMessage_Close", ex);
                        }

                        // Closing validates and loads the chosen file and can cancel to keep the
                        // dialog open. Closed refreshes the states and disposes the dialog.
                        dlg.Closing += new System.ComponentModel.CancelEventHandler(LoadCalibFile_Closing);
                        dlg.Closed += new EventHandler(ProcessCtrl_Closed);
                        dlg.AddExtension = true;
                        dlg.ShowMe(this);
                        break;
                    // The rev-counter dialog is not shown yet. It is held in _revCountUI until the
                    // user has picked the units in the selector, and _mUnitSel_Closed then shows
                    // it.
                    case "RevCountersCalibration":
                        _mUnitSel = new MechUnitSelector();
                        _mUnitSel.Icon = Icon;
                        sb = new StringBuilder();
                        sb.Append(Text);
                        sb.Append(" - ");
                        sb.Append(_lastButtonSelected.Text);
                        _mUnitSel.Text = sb.ToString();
                        _revCountUI = e.State as GTPUMasterDialog;
                        _mUnitSel.Closed += new EventHandler(_mUnitSel_Closed);
                        _mUnitSel.ShowMe(this);
                        break;
                    default:
                        // Any other dialog gets this view's icon and a caption of the form "view
                        // caption - button text". If it implements IMechCalibUI, it is initialized
                        // with the unit and the method before it is shown.
                        GTPUMasterDialog form = e.State as GTPUMasterDialog;
                        if (form != null)
                        {
                            form.Icon = Icon;
                            sb = new StringBuilder();
                            sb.Append(Text);
                            sb.Append(" - ");
                            sb.Append(_lastButtonSelected.Text);
                            form.Text = sb.ToString();
                            IMechCalibUI calibUiForm = form as IMechCalibUI;
                            if (calibUiForm != null)
                            {
                                calibUiForm.Init(_mechUnit, _selMethod);
                            }
                            form.Closed += new EventHandler(ProcessCtrl_Closed);
                            form.ShowMe(this);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "WarningMessage_Close", ex);
            }
        }

        /// <summary>
        /// On a non-cancel close with at least one checked unit, the held rev-counter dialog is
        /// initialized once per checked unit and then shown. If no unit is checked, nothing is
        /// shown and both objects stay held.
        /// </summary>
        private void _mUnitSel_Closed(object sender, EventArgs e)
        {
            try
            {
                // On Cancel nothing is shown. The held rev-counter form and the selector, with
                // the units it listed, are disposed here.
                if (_mUnitSel.DialogResult == DialogResult.Cancel)
                {
                    _revCountUI.Dispose();
                    _mUnitSel.Dispose();
                    _mUnitSel = null;
                    return;
                }
                if (_revCountUI != null && _mUnitSel != null && _mUnitSel.GetSelectedMechUnits().Count > 0)
                {
                    _revCountUI.Icon = Icon;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(Text);
                    sb.Append(" - ");
                    sb.Append(_lastButtonSelected.Text);
                    _revCountUI.Text = sb.ToString();
                    IMechCalibUI calibUiForm = _revCountUI as IMechCalibUI;
                    if (calibUiForm != null)
                    {
                        foreach (MechUnit mUnit in _mUnitSel.GetSelectedMechUnits())
                        {
                            calibUiForm.Init(mUnit, _selMethod);
                        }
                    }
                    _revCountUI.Closed += new EventHandler(ProcessCtrl_Closed);
                    _revCountUI.ShowMe(this);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "_mUnitSel_Closed", ex);
            }
        }
        /// <summary>
        /// Runs when any opened calibration dialog closes. The rev-counter dialog refreshes through
        /// the selector and then frees it, along with the unit objects it owns. Other dialogs
        /// refresh the button states from this view's unit. The closed dialog itself is disposed
        /// last.
        /// </summary>
        private void ProcessCtrl_Closed(object sender, EventArgs e)
        {
            try
            {
                if (sender is TpsCtrlMechUnitRevCounters)
                {
                    UpdateSelectedStates();
                    if (_mUnitSel != null)
                    {
                        _mUnitSel.Dispose();
                        _mUnitSel = null;
                    }
                }
                else
                {
                    UpdateStates();
                }
                ((Control)sender).Dispose();
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "ProcessCtrl_Closed", ex);
            }
        }

        /// <summary>
        /// Example: status UNSYNCHRONIZED makes both buttons Valid. CALIBRATED makes both invalid.
        /// Any other status outside the three excluded ones makes only the calibration button
        /// Valid.
        /// </summary>
        private void UpdateStates()
        {
            MechUnitStatus status = _mechUnit.Status;
            _btCalibration.Valid = (status != MechUnitStatus.CALIBRATED
                                    && status != MechUnitStatus.NON_MOVING
                                    && status != MechUnitStatus.UNCAL_PERM);
            _btRevCounters.Valid = status == MechUnitStatus.UNSYNCHRONIZED;

        }

        /// <summary>
        /// Calls UpdateStates once if at least one unit is checked in the selector. UpdateStates
        /// reads this view's own unit, not the checked ones. It must run before the selector is
        /// disposed.
        /// </summary>
        private void UpdateSelectedStates()
        {
            if (_mUnitSel.GetSelectedMechUnits() != null)
            {
                foreach (MechUnit mUnit in _mUnitSel.GetSelectedMechUnits())
                {
                    UpdateStates();
                    break;
                }
            }
        }

        /// <summary>
        /// Runs while the file dialog is closing with OK. It records the folder, validates the
        /// file, loads it and then asks for a restart. Setting e.Cancel keeps the dialog open after
        /// an invalid or failed load.
        /// </summary>
        private void LoadCalibFile_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GTPUOpenFileDialog dlg;
            string sCaption;
            string sMsg;
            try
            {
                dlg = (GTPUOpenFileDialog)sender;
                if (dlg.DialogResult == DialogResult.OK)
                {
                    CfgDomainType domType;
                    try
                    {
                        // The last path is recorded only when the default path is an empty string,
                        // not null.
                        if (_calibSysSettings.DefaultPath != null
                            && _calibSysSettings.DefaultPath == String.Empty)
                        {
                            // TrimEnd removes trailing characters found in the given set, so
                            // "/hd0a/calib.cfg" becomes "/hd0a/", where '/' stops the trim.
                            string path = dlg.FileName.TrimEnd("abscli.fg".ToCharArray());
                            _calibSysSettings.LoadMotorCalibLastPath = path;
                        }
                    }
                    catch (Exception exc)
                    {
                        ExceptionHelp.HandleException(this, "LoadCalibFile_Closing", exc);
                        using (Dcl.FileSystem fsys = new Dcl.FileSystem())
                        {
                            // If the path cannot be recorded, the current directory is stored
                            // instead. It gets the "ctrl:" prefix unless it starts with "/USB".
                            string path = "ctrl:" + fsys.CurrentDirectory + "/";
                            if (fsys.CurrentDirectory.StartsWith("/USB"))
                            {
                                path = fsys.CurrentDirectory + "/";
                            }
                            _calibSysSettings.LoadMotorCalibLastPath = path;
                        }
                    }
                    bool isValid = false;
                    using (Cfg cfgMem = new Cfg())
                    {
                        try
                        {
                            cfgMem.ValidateFile(dlg.FileName, CfgLoadMode.ReplacePossible, out domType);
                            // Only a file whose validated domain is Transfer counts as valid. A
                            // GeneralException from validation is also treated as invalid.
                            isValid = domType == CfgDomainType.Transfer;
                        }
                        catch (GeneralException)
                        {
                            isValid = false;
                        }

                        
                        if (!isValid)
                        {
                            sCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUERROR");
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_CALIBFILE_INVALID");
                            GTPUMessageBox.Show(dlg, null, sMsg, sCaption, MessageBoxIcon.Stop, MessageBoxButtons.OK);
                            e.Cancel = true;
                            return;
                        }

                        try
                        {
                            cfgMem.LoadFile(dlg.FileName, CfgLoadMode.ReplacePossible);
                        }
                        catch (GeneralException)
                        {
                            sCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUERROR");
                            sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_CALIBFILE_NOTLOADED");
                            GTPUMessageBox.Show(dlg, null, sMsg, sCaption, MessageBoxIcon.Stop, MessageBoxButtons.OK);
                            e.Cancel = true;
                            return;
                        }

                        sCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUWARNING");
                        sMsg = _calibTpsRM.GetString("VIEWCAL_TXT_CALIBFILE_RESTART");
                        // After a successful load, the user is asked whether to restart.
                        // Restart_Closed acts only on Yes.
                        GTPUMessageBox.Show(this, new MessageBoxEventHandler(Restart_Closed), sMsg, sCaption, MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "LoadCalibFile_Closing", ex);
            }
        }

        private void Restart_Closed(object sender, MessageBoxEventArgs me)
        {
            try
            {
                if (me.DialogResult == DialogResult.Yes)
                {
                    using (Dcl.Controller controller = new Dcl.Controller())
                    {
                        // A separate short-lived controller object performs the MOTION_RESET
                        // restart and is disposed right after.
                        controller.Restart(Controller.RestartModeType.MOTION_RESET);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "Restart_Closed", ex);
            }
        }

        /// <summary>
        /// On OK, builds the base-frame form for the chosen measurement unit and opens it through
        /// WarningMessage_Close with a synthetic Yes. The selection form is disposed in every case.
        /// </summary>
        private void Select_Closed(object sender, EventArgs e)
        {
            TpsCtrlMechUnitSelect frm = null;
            try
            {
                frm = (TpsCtrlMechUnitSelect)sender;
                if (frm.DialogResult == DialogResult.OK)
                {
                    TpsCtrlMechUnitBaseFrameExt form;
                    if (_selMethod.Name == "IRBRobotCalibrationRelative")
                    {
                        form = new TpsCtrlMechUnitBaseFrameIRBRelative();
                    }
                    else
                    {
                        form = new TpsCtrlMechUnitBaseFrameExt();
                    }
                    form.MeasurementUnitInfo = frm.SelectedMechUnit;
                    WarningMessage_Close(null, new MessageBoxEventArgs(DialogResult.Yes, string.Empty, form));
                }
            }
            catch (Exception ex)
            {
                ExceptionHelp.HandleException(this, "Select_Closed", ex);
            }
            finally
            {
                if (frm != null)
                {
                    frm.Dispose();
                    frm = null;
                }
            }
        }

        #region class
        /// <summary>
        /// Check-box list of every unit whose status is not CALIBRATED, NON_MOVING or UNCAL_PERM.
        /// The action item is enabled only while at least one unit is checked.
        /// </summary>
        private class MechUnitSelector : GTPUMasterDialog_Input1
        {
            private ListView _listView;
            private ColumnHeader _columnHeader1;
            private ColumnHeader _columnHeader2;
            private MechUnitInfoCollection _mechUnits;
            private CalibTpsResourceManager _calibRM;
            private TpsResourceManager _tpsRM;
            /// <summary>
            /// The same list instance is returned by each GetSelectedMechUnits call, refilled each
            /// time.
            /// </summary>
            private List<MechUnit> _selectedMechUnit;

            public MechUnitSelector()
            {
                try
                {
                    _calibRM = new CalibTpsResourceManager();
                    _tpsRM = new TpsResourceManager();
                    Name = "MechUnitSelector";
                    InitializeComponent();
                    _selectedMechUnit = new List<MechUnit>();
                    FillList();
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "MechUnitSelector", ex);
                }
            }

            /// <summary>
            /// Clears the selection so that the cancelled result carries no units.
            /// </summary>
            protected override void CancelItem_Click(object sender, EventArgs e)
            {
                try
                {
                    _selectedMechUnit.Clear();
                    base.CancelItem_Click(sender, e);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "CancelItem_Click", ex);
                }
            }

            /// <summary>
            /// Checks the parent view's own unit if it is listed. The action item is enabled only
            /// when that unit was found, or later when another unit is checked.
            /// </summary>
            public void ShowMe(Control newParent)
            {
                try
                {
                    ActionItem.Enabled = false;
                    // The parent must be a TpsCtrlMechUnitCalib. Any other control fails the cast,
                    // and that exception is reported below.
                    TpsCtrlMechUnitCalib parent = (TpsCtrlMechUnitCalib)newParent;
                    foreach (ListViewItem item in _listView.Items)
                    {
                        if (parent._mechUnit != null)
                        {
                            if (parent._mechUnit.MechUnitInfo.Name.Equals(item.Text))
                            {
                                item.Checked = true;
                                ActionItem.Enabled = true;
                            }
                        }
                    }
                    base.ShowMe(newParent);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "ShowMe", ex);
                }
            }

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (!IsDisposed)
                    {
                        if (disposing)
                        {
                            if (_listView != null)
                            {
                                // The MechUnit objects of all listed units are disposed, checked
                                // or not.
                                foreach (ListViewItem item in _listView.Items)
                                {
                                    ((MechUnit)item.Tag).Dispose();
                                }
                                _listView.Dispose();
                            }
                            // The list is dropped after its units are disposed, so earlier results
                            // must not be used past this point.
                            _selectedMechUnit = null;

                        }
                        base.Dispose(disposing);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "Dispose", ex);
                }
            }

            #region attribute
            /// <summary>
            /// Rebuilds the result from the current check marks on every call, in list order. A
            /// caller that keeps the returned list sees it change on the next call.
            /// </summary>
            internal List<MechUnit> GetSelectedMechUnits()
            {
                try
                {
                    _selectedMechUnit.Clear();
                    foreach (ListViewItem item in _listView.Items)
                    {
                        if (item.Checked)
                        {
                            _selectedMechUnit.Add((MechUnit)item.Tag);
                        }
                    }
                    return _selectedMechUnit;
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "GetSelectedMechUnits", ex);
                    return _selectedMechUnit;
                }
            }
            #endregion
            #region component Declaration

            private void InitializeComponent()
            {
                try
                {
                    _listView = new ListView();
                    _columnHeader1 = new ColumnHeader();
                    _columnHeader1.Width = 320;
                    _columnHeader1.Text = _tpsRM.GetString("VIEWCAL_TXT_MECHUNIT");
                    _columnHeader2 = new ColumnHeader();
                    _columnHeader2.Width = 320;
                    _columnHeader2.Text = _tpsRM.GetString("VIEWCAL_TXT_STATUS");
                    _listView.ShowSelection = false;
                    _listView.Location = new System.Drawing.Point(-1, -1);
                    _listView.Size = new System.Drawing.Size(640, 224);
                    _listView.View = View.Details;
                    _listView.Sorting = SortOrder.None;
                    _listView.CheckBoxes = true;
                    _listView.MultiSelect = true;
                    _listView.Columns.Add(_columnHeader1);
                    _listView.Columns.Add(_columnHeader2);
                    ActionItemEnabled = true;
                    CancelItemEnabled = true;
                    Menu = new MainMenu();
                    this._listView.ItemActivate += new EventHandler(_listView_ItemActivate);
                    LabelDescription.Text = _tpsRM.GetString("VIEWCAL_TXT_METHOD_REVCOUNT");
                    LabelItemType.Text = "";
                    LabelItem.Text = "";
                    LabelAction.Text = _tpsRM.GetString("VIEWCAL_TXT_REVCOUNT_ALLMECHUNIT_ACTION");
                    MainPanel.Controls.Add(_listView);
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "InitializeComponent", ex);
                }
            }

            /// <summary>
            /// Recomputes the action item's enabled state from all check marks, so unchecking the
            /// last unit disables it again.
            /// </summary>
            private void _listView_ItemActivate(object sender, EventArgs e)
            {
                try
                {
                    bool selected = false;
                    foreach (ListViewItem item in _listView.Items)
                    {
                        if (item.Checked)
                        {
                            selected = true;
                        }
                    }
                    ActionItem.Enabled = selected;
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "_listView_ItemActivate", ex);
                }
            }

            /// <summary>
            /// Creates one MechUnit for each configured unit. Listed units keep theirs in the
            /// item's Tag, to be disposed with the selector. Units left out are disposed at once.
            /// </summary>
            private void FillList()
            {
                try
                {
                    using (Motion motion = new Motion())
                    {
                        _mechUnits = motion.MechUnits;
                        foreach (MechUnitInfo mInfo in _mechUnits)
                        {
                            MechUnit mUnit = new MechUnit(mInfo);
                            if (mUnit.Status != MechUnitStatus.CALIBRATED
                                && mUnit.Status != MechUnitStatus.NON_MOVING
                                && mUnit.Status != MechUnitStatus.UNCAL_PERM)
                            {
                                ListViewItem item = new ListViewItem(mInfo.Name);
                                item.SubItems.Add(_calibRM.GetStatusMechUnit(mInfo));
                                item.Tag = mUnit;
                                _listView.Items.Add(item);
                            }
                            else
                            {
                                mUnit.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "FillList", ex);
                }
            }

            #endregion
        }

        #endregion

        #endregion

    }
}
