/*
 * Shows a list dialog for picking a mechanical unit. The constructor adapts the inherited list
 * view to a single-column large-icon list and sets the texts. Init then adds one item per
 * MechUnitInfo, each with its own image and with the info stored in the item's Tag.
 * SelectedMechUnit reads that Tag back, and the action button passes on to the base class only
 * while an item is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl.Cfg;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    /// <summary>
    /// Summary description for TpsCtrlMechUnitSelect.
    /// </summary>
    internal class TpsCtrlMechUnitSelect : TpsCtrlMasterListViewCalib
    {
        #region Data Member Declarations

        /// <summary>
        /// Images are added in the same order as the list items, so each item's ImageIndex points
        /// at its own image.
        /// </summary>
        private ImageList       _ilImages;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the Tag of the selected item, or default(MechUnitInfo) when nothing is selected
        /// or the lookup throws.
        /// </summary>
        public MechUnitInfo SelectedMechUnit
        {
            get
            {
                try
                {
                    Windows.Forms.ListViewItem  lvItem = _lvItems.SelectedItem; 
                    if (null == lvItem) return default(MechUnitInfo);

                    return (MechUnitInfo)_lvItems.SelectedItem.Tag;
                }
                catch(Exception ex)
                {
                    ExceptionHelp.GenerateException(this, "get_SelectedMechUnit", ex);
                }
                return default(MechUnitInfo);
            }
        }
        #endregion

        /// <summary>
        /// mrsText chooses which of the two description strings the dialog shows.
        /// </summary>
        public TpsCtrlMechUnitSelect(bool mrsText)
        {
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                
                Windows.Forms.MainMenu menu = new Windows.Forms.MainMenu();
                this.Menu = menu;

                ActionItemEnabled = true;
                CancelItemEnabled = true;

                InitializeText(mrsText);

            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this,"TpsCtrlMechUnitSelect", ex);
            }
        }

        #region Public Methods

        protected void InitializeText(bool mrsText)
        {
            _chHeader1.Text                 = _calibTpsRM.GetString("VIEWCAL_TXT_MECHUNIT");
            this.LabelAction.Text           = _calibTpsRM.GetString("VIEWCAL_TXT_SELUNIT_ACTION");
            // When true, the description uses the VIEWMRS key; otherwise it uses the VIEWCAL key.
            if (mrsText)
            {
                this.LabelDescription.Text      = _calibTpsRM.GetString("VIEWMRS_TXT_CALMETHOD_SELUNIT");
            } 
            else 
            { 
                this.LabelDescription.Text      = _calibTpsRM.GetString("VIEWCAL_TXT_SELUNIT_DESC");
            }

            // Form caption
            this.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MEASURE_UNIT");
        }
        
        /// <summary>
        /// Initial the SelecUnit_View
        /// </summary>

        public void Init(MechUnit mechUnit, MechUnitInfoCollection items)
        {
            try
            {
                // The current description text serves as the format string, so any {0} in it
                // becomes the unit's name. Because the result overwrites the text, the placeholder
                // is gone after the first call.
                this.LabelDescription.Text = string.Format(this.LabelDescription.Text, mechUnit.MechUnitInfo.Name);

                this.Icon = _calibTpsRM.GetImage(MechanicalUnitType.RAPID);

                foreach (MechUnitInfo info in items)
                {
                    Image img = _calibTpsRM.GetImage(info.Type);
                    // A missing image is replaced by a 1x1 bitmap so that every item still adds
                    // exactly one image and the index arithmetic stays in step.
                    if(null == img)
                        img = new Bitmap(1, 1); // Use empty image
                   
                    _ilImages.Images.Add(img);
                    
                    Windows.Forms.ListViewItem  lvItem = new Windows.Forms.ListViewItem(info.Name) ;
                    // The new image is always last in the list. For example, for the third item
                    // Count is 3, so ImageIndex is 2.
                    lvItem.ImageIndex = _ilImages.Images.Count - 1;
                    lvItem.Tag = info;
                    _lvItems.Items.Add(lvItem);
                }
            } 
            catch (DRAVEVIO.Robotics.GeneralException ex){
                // GeneralException goes to ReThrowException, while every other exception goes to
                // GenerateException.
                ExceptionHelp.ReThrowException(this, "Init", ex);
            }
            catch(Exception ex)
            {
                ExceptionHelp.GenerateException(this, "Init", ex); 
            }
        }
        protected override void ActionItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                //Check whether there is any item selected
                if (this._lvItems.SelectedIndex == -1)
                    return;

                base.ActionItem_Click(sender, e);
            }
            catch(Exception ex)
            {
                ExceptionHelp.HandleException(this, "ActionItem_Click", ex);
            }

        }
        #endregion
        #region InitializeComponent()

        /// <summary>
        /// Adapts the inherited list view to a one-column large-icon list. It removes the second
        /// column, hides the item labels and doubles the description height, so a 40-high label
        /// becomes 80. Icons are shown at 46x46.
        /// </summary>
        private void InitializeComponent()
        {

            this._ilImages                  = new System.Windows.Forms.ImageList();

            _chHeader1.Width                = _lvItems.Width;

            // Image list attachment
            this._lvItems.LargeImageList    = this._ilImages;
            this._lvItems.View              = System.Windows.Forms.View.LargeIcon;
            this._lvItems.Columns.Remove(_chHeader2);
            this._lvItems.ShowSelection     = true;
            this.LabelItem.Visible          = false;
            this.LabelItemType.Visible      = false;
            this.LabelDescription.Height    = (this.LabelDescription.Height*2);
            
            _ilImages.ImageSize             = new System.Drawing.Size(46, 46);
        }


        #endregion

    }
}
