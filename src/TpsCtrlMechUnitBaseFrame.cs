/*
 * Abstract calibration window that adds a mechanical-unit label, a restart question and result
 * formatting to the point-based master method window. Subclasses call Init to load the method's
 * description and robtargets into the inherited list before the base Init runs. When a calibration
 * result arrives, FormatResultString turns its MethodParameterCollection into label/value rows:
 * the method name, three error figures in mm, then a pose as X/Y/Z in mm and four quaternion
 * terms. Every method sends failures to ExceptionHelp under its own name, so one bad step does not
 * escape as a raw exception.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.Text;
using DRAVEVIO.Robotics.Dcl;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using DRAVEVIO.Robotics.Dcl.Rapid;
using DRAVEVIO.Robotics.Dcl.Motion;
using ListView = DRAVEVIO.Robotics.Tps.Windows.Forms.ListView;
using ListViewItem = DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewItem;
using RCT = DRAVEVIO.Robotics.Controllers.RapidDomain;
using RCM = DRAVEVIO.Robotics.Controllers.MotionDomain;

namespace DRAVEVIO.Robotics.Tps.Calibration
{
    /// <summary>
    /// Window for generic mechunit calibration method with single RobTarget as input
    /// </summary>
    public abstract class TpsCtrlMechUnitBaseFrame : TpsCtrlMasterMethodPoints
	{
		#region constructor

		/// <summary> 
		/// Create and initialize a new instance of the <c>TpsCtrlMechUnitBaseFrame</c> class.
		/// </summary> 
        public TpsCtrlMechUnitBaseFrame()
        {
            try
            {
                // This call is required by the Windows.Forms Designer.
                InitializeComponent();

                // Sets the inherited _coordinateSystem to the work system once per instance, after
                // the designer has built the controls.
                _coordinateSystem = RCT.CoordinateSystemType.Work;

                // Language dependent initialization
                InitializeText();

            }
            catch (Exception e)
            {
                // Any failure while building the window goes to ExceptionHelp tagged with the
                // class name instead of leaving the constructor.
                ExceptionHelp.GenerateException(this, "TpsCtrlMechUnitBaseFrame", e);
            }
        }

		#endregion

		#region method members

		/// <summary>
        /// Initializing object data members for text to selected language
        /// </summary>
        protected void InitializeText()
        {
            // LabelItemType is an inherited control; subclasses call this again from their own
            // InitializeText so the text is set after their controls exist.
            LabelItemType.Text = _calibTpsRM.GetString("VIEWCAL_TXT_MECHUNIT:");
        }

        /// <summary>
        // Show re-start machine question with current values.
        /// </summary>
        protected override void ReStartDialog()
        {
            try
            {
                // Both texts come from the calibration resource manager, so the question follows
                // the selected language.
                string strQuestion = _calibTpsRM.GetString("VIEWCAL_TXT_BASEFRAME_RESTART");
                string strCaption = _calibTpsRM.GetString("VIEWCAL_TXT_GTPUSYSTEM");
                // The box does not block here: the Yes/No answer is handled later by the inherited
                // Restart_Closed callback.
                GTPUMessageBox.Show(this, new MessageBoxEventHandler(Restart_Closed),
                        strQuestion, strCaption, MessageBoxIcon.Question, MessageBoxButtons.YesNo);
            }
            catch (Exception e)
            {
                // Failures while building or showing the question are reported under the
                // ReStartDialog name.
                ExceptionHelp.GenerateException(this, "ReStartDialog", e);
            }
        }

		/// <summary>
        // Format string to show resolt parameters as in GTPU.
        /// </summary>
		/// <param name="result">Value to be formatted.</param>
		/// <param name="resultItems">Item array to add row items.</param>
        protected override void FormatResultString(object result, ListView.ListViewItemCollection resultItems)
        {
            try
            {
                // Any result that is not a MethodParameterCollection throws here and lands in the
                // catch below, so no rows at all are added.
                MethodParameterCollection methParams = (MethodParameterCollection)result;
                MethodParameter param;
                ListViewItem item;
                string strResult;
                string strUnit = _calibTpsRM.GetString("COMMON_TXT_MM");

                item = new ListViewItem(_calibTpsRM.GetString("VIEWCAL_TXT_METHOD"));
                // The first row always names the method that was run, taken from the inherited
                // _method.
                item.SubItems.Add(_method.Name);
                resultItems.Add(item);

                // MaxError
                item = new ListViewItem(_calibTpsRM.GetString("VIEWCAL_TXT_RESULT_MAXERROR"));
                // When a parameter is missing, its row is still added but has only the label and
                // no value column.
                param = methParams.GetParamItem("maxError");
                if (param != null)
                {
                    // The value is printed with its own ToString plus the mm unit text; for
                    // example, a value of 0.42 gives "0.42 mm".
                    strResult = String.Format("{0} {1}", param.Value.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                }

                // The row is added whether or not a value was found, so the three error rows
                // always appear in the order max, min, mean.
                resultItems.Add(item);

                // MinError
                item = new ListViewItem(_calibTpsRM.GetString("VIEWCAL_TXT_RESULT_MINERROR"));
                param = methParams.GetParamItem("minError");
                if (param != null)
                {
                    strResult = String.Format("{0} {1}", param.Value.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                }

                resultItems.Add(item);

                // MeanError
                item = new ListViewItem(_calibTpsRM.GetString("VIEWCAL_TXT_RESULT_MEANERROR"));
                param = methParams.GetParamItem("meanError");
                if (param != null)
                {
                    strResult = String.Format("{0} {1}", param.Value.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                }

                resultItems.Add(item);

                // Pose
                param = methParams.GetParamItem("pose");
                // Without a "pose" parameter, no position or rotation rows are shown at all.
                if (param != null)
                {
                    // Show only Trans
                    RCT.Pose pose = (RCT.Pose)param.Value;

                    // Position (Trans)
                    item = new ListViewItem("X:");
                    // Each axis of the translation gets its own row labelled "X:", "Y:" or "Z:",
                    // printed in mm like the errors.
                    strResult = String.Format("{0} {1}", pose.Trans.X.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                    resultItems.Add(item);

                    item = new ListViewItem("Y:");
                    strResult = String.Format("{0} {1}", pose.Trans.Y.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                    resultItems.Add(item);

                    item = new ListViewItem("Z:");
                    strResult = String.Format("{0} {1}", pose.Trans.Z.ToString(), strUnit);
                    item.SubItems.Add(strResult);
                    resultItems.Add(item);

                    // Rotation (Rot)
                    string strQuaternion = _calibTpsRM.GetString("VIEWCAL_TXT_RESULT_QUATERNION");

                    // Quaternion rows are labelled with the resource text plus the index 1 to 4
                    // and have no unit.
                    item = new ListViewItem(String.Format("{0} 1", strQuaternion));
                    item.SubItems.Add(pose.Rot.Q1.ToString());
                    resultItems.Add(item);

                    item = new ListViewItem(String.Format("{0} 2", strQuaternion));
                    item.SubItems.Add(pose.Rot.Q2.ToString());
                    resultItems.Add(item);

                    item = new ListViewItem(String.Format("{0} 3", strQuaternion));
                    item.SubItems.Add(pose.Rot.Q3.ToString());
                    resultItems.Add(item);

                    item = new ListViewItem(String.Format("{0} 4", strQuaternion));
                    item.SubItems.Add(pose.Rot.Q4.ToString());
                    resultItems.Add(item);
                }
            }
            catch (Exception e)
            {
                // Errors part-way through leave the rows already added in resultItems.
                ExceptionHelp.GenerateException(this, "FormatResultString", e);
            }
        }

        /// <summary>
        /// Initialize calibration UI object before calibration.
        /// </summary>
        /// <param name="mechUnit">Calibration mechunit object</param>
        /// <param name="method">Calibration method object</param>
        protected void Init(MechUnit mechUnit, Method method)
        {
            try
            {
                // The description text is looked up for the method object itself, not for a fixed
                // key.
                LabelDescription.Text = _calibTpsRM.GetDesc(method);
                // The robtarget list is reloaded from the method's parameters before base.Init
                // runs, so the base window starts from this method's points.
                base.ResetRobTargetsFromCollection(method.Parameters);

                // Calls the base class's Init, not this one, so there is no recursion.
                base.Init(mechUnit, method);
            }
            catch (GeneralException ge)
            {
                // GeneralException is passed on through ReThrowException, while any other
                // exception is wrapped by GenerateException, so callers can tell the two apart.
                ExceptionHelp.ReThrowException(this, "Init", ge);
            }
            catch (Exception e)
            {
                ExceptionHelp.GenerateException(this, "Init", e);
            }
        }

        #endregion

        #region overrides

        #endregion

        #region message handler

        #endregion

        #region private methods
		#region Initialize Component
		/// <summary>
		/// This level adds no controls; the constructor still calls it before InitializeText.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
        #endregion
    }
}
