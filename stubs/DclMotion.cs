// Stand-in for the robot controller: mechanical units, axes, SMB memory and calibration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Dcl.Rapid;

namespace DRAVEVIO.Robotics.Dcl.Motion
{
    public enum MechUnitStatus { CALIBRATED, COMMUTATED, NOT_CALIBRATED, Fault, Locked, NON_MOVING, UNCAL_PERM, UNSYNCHRONIZED, ROB_CALIBRATED_AND_UPDATED }

    public enum RobSMBStatus { RobSMBVALID, RobSMBNOTVALID, RobSMBNOTUSED, RobSMBVALIDNOTEQUAL }

    public enum RobSMBControllerSelector { MechanicalUnit, Cabinet, Manipulator }

    public delegate void MechUnitDataEventHandler(MechUnit sender, MechUnitDataEventArgs e);

    public class MechUnitDataEventArgs : EventArgs
    {
        public MechanicalUnitDataChangeReason Reason { get; private set; }
    }

    #region Motion

    public class Motion : IDisposable
    {
        /// <summary>All units.</summary>
        public MechUnitInfoCollection MechUnits
        {
            get
            {
                var c = new MechUnitInfoCollection();
                foreach (UnitData u in ControllerData.Units) c.Add(new MechUnitInfo(u));
                return c;
            }
        }

        /// <summary>"Task" on "/MOC/MechUnit/&lt;name&gt;": "/RAPID/&lt;task&gt;" of that unit, or "".</summary>
        public static void CallCmdServer(string url, string command, string arg, out string result)
        {
            UnitData u = ControllerData.FindUnit(url.Substring(url.LastIndexOf('/') + 1));
            result = command == "Task" && u != null && !string.IsNullOrEmpty(u.Task) ? "/RAPID/" + u.Task : "";
        }

        public void Dispose() { }
    }

    public class MechUnitInfo
    {
        public MechUnitInfo() { }
        internal MechUnitInfo(UnitData u) { Name = u.Name; Url = "/MOC/MechUnit/" + u.Name; Type = u.Type; }
        public string Name { get; private set; }
        public string Url { get; private set; }
        public MechanicalUnitType Type { get; private set; }
    }

    public class MechUnitInfoCollection : IEnumerable<MechUnitInfo>
    {
        readonly List<MechUnitInfo> _items = new List<MechUnitInfo>();
        public void Add(MechUnitInfo info) { _items.Add(info); }
        public int Count { get { return _items.Count; } }
        public MechUnitInfo this[int index] { get { return _items[index]; } }
        public IEnumerator<MechUnitInfo> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    #endregion

    #region MechUnit

    /// <summary>A mechanical unit, working on its UnitData (looked up by name).</summary>
    public class MechUnit : IDisposable
    {
        readonly MechUnitInfo _info;
        readonly UnitData _data;

        public MechUnit(MechUnitInfo info)
        {
            _info = info;
            _data = ControllerData.FindUnit(info.Name);
        }

        public MechUnitInfo MechUnitInfo { get { return _info; } }
        public string ActiveToolName { get { return _data == null ? "" : _data.ActiveTool; } }
        public MechUnitStatus Status { get { return _data.Status; } }
        public string Task { get { return _data.Task; } }
        public AxisInfoCollection Axes { get { return new AxisInfoCollection(_data.Axes.Select(a => a.Info).ToList()); } }
        public MethodCollection ResolverOffsetCalibMethods { get { return _data.ResolverOffsetMethods; } }
        public MethodCollection RevCountersCalibMethods { get { return _data.RevCountersMethods; } }
        public MethodCollection FrameDefinitionMethods { get { return _data.FrameDefinitionMethods; } }
        public MethodCollection SMBMemoryMethods { get { return _data.SMBMemoryMethods; } }

#pragma warning disable 67
        /// <summary>
        /// This stub never raises this event, so subscribers get no notice when a unit's data
        /// changes; on a live controller it is raised when unit data changes, and a handler reads
        /// the cause from Reason.
        /// </summary>
        public event MechUnitDataEventHandler MechUnitDataChanged;
#pragma warning restore 67

        public RobCalibrationInfo RobCalibrationInfo
        {
            get
            {
                return new RobCalibrationInfo
                {
                    RobCalibrationData = new RobCalibrationData { CalibrationMethodUsed = _data.CalibrationMethod },
                    RobCalibJointItems = _data.Joints.Select(j => new RobCalibJointItem
                    {
                        ShowAxis = j.Show, JointName = j.Name, FactoryCalibrationMethod = j.Factory, CurrentCalibrationMethod = j.Current
                    }).ToArray()
                };
            }
        }

        #region SMB

        public RobSMBControllerDataFP GetSMBData()
        {
            SmbMemoryData c = _data.Cabinet, s = _data.Sensor;
            return new RobSMBControllerDataFP
            {
                DriveModule = _data.DriveModule, MeasurementLink = _data.MeasurementLink, MeasurementBoard = _data.MeasurementBoard,
                CabinetSerialNumber = c.Serial, SensorSerialNumber = s.Serial,
                CabinetCalibStatus = c.Calib, SensorCalibStatus = s.Calib,
                CabinetABSACCStatus = c.AbsAcc, SensorABSACCStatus = s.AbsAcc,
                CabinetSISStatus = c.Sis, SensorSISStatus = s.Sis,
                CabinetAxisCalibStatus = c.AxisCalib, SensorAxisCalibStatus = s.AxisCalib
            };
        }

        /// <summary>Cabinet clears the cabinet memory; MechanicalUnit or Manipulator the sensor (board) memory.</summary>
        public void ClearSMBData(RobSMBControllerSelector s)
        {
            SmbMemoryData m = s == RobSMBControllerSelector.Cabinet ? _data.Cabinet : _data.Sensor;
            m.Serial = "";
            m.Calib = m.AbsAcc = m.Sis = m.AxisCalib = RobSMBStatus.RobSMBNOTVALID;
        }

        /// <summary>Cabinet: sensor memory into cabinet; otherwise cabinet into sensor. A cleared memory (no serial number) is not copied.</summary>
        public void SetSMBData(RobSMBControllerSelector s)
        {
            SmbMemoryData from = s == RobSMBControllerSelector.Cabinet ? _data.Sensor : _data.Cabinet;
            if (from.Serial == "") throw new GeneralException("The memory to copy from holds no data.");
            (s == RobSMBControllerSelector.Cabinet ? _data.Cabinet : _data.Sensor).CopyFrom(from);
        }

        #endregion

        /// <summary>Base and Tool: Position; World and Work: Position moved by the base frame.</summary>
        public static bool GetPosition(string mechUnitName, ref RobTarget target, CoordinateSystemType cs)
        {
            UnitData u = ControllerData.FindUnit(mechUnitName);
            if (u == null) return false;
            target = u.Position;
            if (cs == CoordinateSystemType.World || cs == CoordinateSystemType.Work)
            {
                // Only the base frame's translation is added here; its rotation is ignored, and
                // Work uses no work object, so World and Work give the same result. A real frame
                // change also applies the frame's rotation.
                target.Trans.X += u.BaseFrame.Trans.X;
                target.Trans.Y += u.BaseFrame.Trans.Y;
                target.Trans.Z += u.BaseFrame.Trans.Z;
            }
            return true;
        }

        #region Calibrate

        /// <summary>
        /// Runs a calibration method: FineCalibration, Commutation and RevCountersCalibration change
        /// the given axes' status and return null; any other method computes a base frame from its
        /// points and returns maxError, minError, meanError and pose.
        /// </summary>
        public object Calibrate(Method method, AxisInfo[] axes)
        {
            switch (method.Name)
            {
                case "FineCalibration": SetAxes(axes, s => MechUnitStatus.CALIBRATED); return null;
                case "Commutation": SetAxes(axes, s => MechUnitStatus.COMMUTATED); return null;
                case "RevCountersCalibration":
                    SetAxes(axes, s => s == MechUnitStatus.UNSYNCHRONIZED ? MechUnitStatus.CALIBRATED : s); return null;
            }
            return CalibrateBaseFrame(method.Parameters);
        }

        static void SetAxes(AxisInfo[] axes, Func<MechUnitStatus, MechUnitStatus> change)
        {
            foreach (AxisInfo a in axes)
                if (a.Data.Status != MechUnitStatus.Fault && a.Data.Status != MechUnitStatus.Locked)
                    a.Data.Status = change(a.Data.Status);
        }

        object CalibrateBaseFrame(MethodParameterCollection p)
        {
            var v = new List<double[]>();
            MethodParameter points = p.GetParamItem("Points"), relative = p.GetParamItem("RelativePoints");
            if (points != null && relative != null)
            {
                var pc = (MethodParameterCollection)points.Value;
                var rc = (MethodParameterCollection)relative.Value;
                for (int i = 0; i < pc.Count; i++)
                {
                    Pos a = Point(pc[i]), b = Point(i < rc.Count ? rc[i] : null);
                    v.Add(new[] { b.X - a.X, b.Y - a.Y, b.Z - a.Z });
                }
            }
            else
            {
                double tx = Num(p, "TipX"), ty = Num(p, "TipY"), tz = Num(p, "TipZ");
                foreach (MethodParameter mp in p)
                    if (mp.Type == RapidDataType.RobTarget)
                    {
                        Pos a = Point(mp);
                        v.Add(new[] { a.X - tx, a.Y - ty, a.Z - tz });
                    }
            }
            if (v.Count == 0) throw new GeneralException("The method has no points.");

            double[] t = new double[3];
            for (int k = 0; k < 3; k++) t[k] = v.Average(x => x[k]);
            double[] e = v.Select(x => Math.Sqrt((x[0] - t[0]) * (x[0] - t[0]) + (x[1] - t[1]) * (x[1] - t[1]) + (x[2] - t[2]) * (x[2] - t[2]))).ToArray();

            // The rotation is fixed at the identity quaternion (1, 0, 0, 0), so the computed base
            // frame is a pure translation; a base frame measured on a real unit generally has a
            // rotation as well.
            var pose = new Pose
            {
                Trans = new Pos { X = Math.Round(t[0], 3), Y = Math.Round(t[1], 3), Z = Math.Round(t[2], 3) },
                Rot = new Orient { Q1 = 1, Q2 = 0, Q3 = 0, Q4 = 0 }
            };
            _data.BaseFrame = pose;
            var result = new MethodParameterCollection();
            result.Add(new MethodParameter("maxError", RapidDataType.Num) { Value = Math.Round(e.Max(), 3) });
            result.Add(new MethodParameter("minError", RapidDataType.Num) { Value = Math.Round(e.Min(), 3) });
            result.Add(new MethodParameter("meanError", RapidDataType.Num) { Value = Math.Round(e.Average(), 3) });
            result.Add(new MethodParameter("pose", RapidDataType.Pose) { Value = pose });
            return result;
        }

        static Pos Point(MethodParameter mp)
        {
            if (mp == null || mp.Value == null) throw new GeneralException("Point " + (mp == null ? "" : mp.Name) + " is not set.");
            return ((RobTarget)mp.Value).Trans;
        }

        static double Num(MethodParameterCollection p, string name)
        {
            MethodParameter mp = p.GetParamItem(name);
            return mp == null || mp.Value == null ? 0 : Convert.ToDouble(mp.Value, CultureInfo.InvariantCulture);
        }

        #endregion

        public void Dispose() { }
    }

    #endregion

    #region Axes

    public class AxisInfo
    {
        internal readonly AxisData Data;
        internal AxisInfo(AxisData data) { Data = data; }
        public string MotorName { get { return Data.MotorName; } }
    }

    public class AxisInfoCollection : IEnumerable<AxisInfo>
    {
        readonly List<AxisInfo> _items;
        internal AxisInfoCollection(List<AxisInfo> items) { _items = items; }
        public int Count { get { return _items.Count; } }
        public IEnumerator<AxisInfo> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>One axis, working on its AxisData.</summary>
    public class Axis : IDisposable
    {
        readonly AxisData _data;
        public Axis(AxisInfo info) { _data = info.Data; }
        public static MechUnitStatus GetAxisStatus(AxisInfo info) { return info.Data.Status; }
        public double ResolverOffsetValue { get { return _data.Offset; } set { _data.Offset = value; } }
        public bool ResolverOffsetValid { get { return _data.OffsetValid; } set { _data.OffsetValid = value; } }
        public MechUnitStatus Status { get { return _data.Status; } }
        public void Dispose() { }
    }

    #endregion

    #region Data

    public class RobSMBControllerDataFP
    {
        public int DriveModule { get; internal set; }
        public int MeasurementLink { get; internal set; }
        public int MeasurementBoard { get; internal set; }
        public string CabinetSerialNumber { get; internal set; }
        public string SensorSerialNumber { get; internal set; }
        public RobSMBStatus CabinetCalibStatus { get; internal set; }
        public RobSMBStatus SensorCalibStatus { get; internal set; }
        public RobSMBStatus CabinetABSACCStatus { get; internal set; }
        public RobSMBStatus SensorABSACCStatus { get; internal set; }
        public RobSMBStatus CabinetSISStatus { get; internal set; }
        public RobSMBStatus SensorSISStatus { get; internal set; }
        public RobSMBStatus CabinetAxisCalibStatus { get; internal set; }
        public RobSMBStatus SensorAxisCalibStatus { get; internal set; }
    }

    public class RobCalibrationInfo
    {
        public RobCalibrationData RobCalibrationData { get; internal set; }
        public RobCalibJointItem[] RobCalibJointItems { get; internal set; }
    }

    public class RobCalibrationData
    {
        public string CalibrationMethodUsed { get; internal set; }
    }

    public class RobCalibJointItem
    {
        public bool ShowAxis { get; internal set; }
        public string JointName { get; internal set; }
        public string FactoryCalibrationMethod { get; internal set; }
        public string CurrentCalibrationMethod { get; internal set; }
    }

    #endregion
}
