// Stand-in for the robot controller: exceptions, controller, file system, console and the
// in-memory controller state (ControllerData), loaded from an XML data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;
using DRAVEVIO.Robotics.Dcl.Motion;
using DRAVEVIO.Robotics.Dcl.Rapid;

namespace DRAVEVIO.Robotics
{
    /// <summary>Error reported by the controller.</summary>
    public class GeneralException : Exception
    {
        public GeneralException() { }
        public GeneralException(string message) : base(message) { }
    }
}

namespace DRAVEVIO.Robotics.Dcl
{
    /// <summary>Reports exceptions on standard error; ReThrowException throws on.</summary>
    public static class ExceptionHelp
    {
        static void Report(object sender, string method, Exception e, string msg = null)
        {
            string who = sender as string ?? (sender == null ? "" : sender.GetType().Name);
            Console.Error.WriteLine("{0} {1}: {2}{3}", who, method, e, msg == null ? "" : " " + msg);
        }
        public static void GenerateException(object sender, string method, Exception e) { Report(sender, method, e); }
        public static void HandleException(object sender, string method, Exception e) { Report(sender, method, e); }
        public static void ReThrowException(object sender, string method, GeneralException e) { throw e; }
        public static void TraceUnhandledSystemExceptions(object sender, string method, Exception e) { Report(sender, method, e); }
        public static void TraceHandledSystemExceptions(object sender, string method, Exception e, string msg) { Report(sender, method, e, msg); }
    }

    public enum MastershipResource { Edit }

    /// <summary>The controller: rights, soft safety, restart and mastership.</summary>
    public class Controller : IDisposable
    {
        public class Grant { }
        public enum RestartModeType { MOTION_RESET, Auto, WarmStart }

        public static bool IsSoftSafety { get { return ControllerData.SoftSafety; } }

        public Grant CheckUASRights(string grantName)
        {
            return string.IsNullOrEmpty(grantName) || ControllerData.Rights.Contains(grantName) ? new Grant() : null;
        }
        public void Restart(RestartModeType mode) { ControllerData.Restarts.Add(mode); }
        public void RequestMaster(MastershipResource r) { ControllerData.Mastership.Add("RequestMaster " + r); }
        public void ReleaseMaster(MastershipResource r) { ControllerData.Mastership.Add("ReleaseMaster " + r); }
        public void Dispose() { }
    }

    /// <summary>The controller's file system, a local folder (ControllerData.Folder).</summary>
    public class FileSystem : IDisposable
    {
        public bool DirectoryExists(string path) { return Directory.Exists(ControllerData.LocalPath(path)); }
        public string CurrentDirectory { get { return ControllerData.CurrentDirectory; } }
        public void PutFile(string localFile, string remoteFile) { File.Copy(localFile, ControllerData.LocalPath(remoteFile), true); }
        public void GetFile(string remoteFile, string localFile) { File.Copy(ControllerData.LocalPath(remoteFile), localFile, true); }
        public void Dispose() { }
    }

    public static class DclConsole
    {
        public static void WriteLine(string format, params object[] args) { Console.Out.WriteLine(format, args); }
    }

    public static class DclBase
    {
        public static string ControllerUrl { get { return "ctrl:"; } }
    }

    public static class NetTrace
    {
        public static void Write(string text) { Console.Out.WriteLine(text); }
    }

    #region State

    /// <summary>The whole controller state; tests read and set it directly.</summary>
    public static class ControllerData
    {
        public static bool SoftSafety;
        public static List<string> Rights = new List<string>();
        public static List<UnitData> Units = new List<UnitData>();
        public static List<TaskData> Tasks = new List<TaskData>();
        public static string Folder = "";
        public static string CurrentDirectory = "";
        public static List<Controller.RestartModeType> Restarts = new List<Controller.RestartModeType>();
        public static List<string> Mastership = new List<string>();
        public static List<string> LoadedCfgFiles = new List<string>();

        public static UnitData FindUnit(string name) { return Units.Find(u => u.Name == name); }
        public static TaskData FindTask(string name) { return Tasks.Find(t => t.Name == name); }

        /// <summary>Maps a controller path ("ctrl:/hd0a/calib.cfg") to the local file.</summary>
        public static string LocalPath(string controllerPath)
        {
            string p = controllerPath ?? "";
            if (p.StartsWith("ctrl:")) p = p.Substring(5);
            return Path.Combine(Folder, p.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Replaces all state with the data file's and clears the records.</summary>
        public static void Load(string xmlFile)
        {
            XElement root = XDocument.Load(xmlFile).Root;
            SoftSafety = Bool(root, "softSafety");
            Folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(xmlFile)), Str(root, "files")));
            CurrentDirectory = Str(root, "currentDirectory");
            Rights = root.Elements("right").Select(r => Str(r, "name")).ToList();
            Units = root.Elements("unit").Select(LoadUnit).ToList();
            Tasks = root.Elements("task").Select(t => new TaskData
            {
                Name = Str(t, "name"),
                ProgramExist = Bool(t, "program"),
                PointerRoutine = (string)t.Attribute("pointer"),
                Execution = Enum<RobExecutionType>(t, "execution", RobExecutionType.NORMAL),
                ServiceRoutines = t.Elements("serviceRoutine").Select(s => Str(s, "name")).ToList()
            }).ToList();
            Restarts = new List<Controller.RestartModeType>();
            Mastership = new List<string>();
            LoadedCfgFiles = new List<string>();
        }

        static UnitData LoadUnit(XElement u)
        {
            var d = new UnitData
            {
                Name = Str(u, "name"),
                Type = Enum(u, "type", MechanicalUnitType.TCPRobot),
                Task = Str(u, "task"),
                ActiveTool = Str(u, "tool"),
                Calibrated = Enum(u, "calibrated", MechUnitStatus.CALIBRATED),
                CalibrationMethod = Str(u, "calibrationMethod"),
            };
            double[] p = Numbers(Str(u, "position"));
            d.Position.Trans = new Pos { X = At(p, 0, 0), Y = At(p, 1, 0), Z = At(p, 2, 0) };
            d.Position.Rot = new Orient { Q1 = At(p, 3, 1), Q2 = At(p, 4, 0), Q3 = At(p, 5, 0), Q4 = At(p, 6, 0) };
            double[] b = Numbers(Str(u, "baseFrame"));
            d.BaseFrame.Trans = new Pos { X = At(b, 0, 0), Y = At(b, 1, 0), Z = At(b, 2, 0) };
            d.BaseFrame.Rot = new Orient { Q1 = At(b, 3, 1), Q2 = At(b, 4, 0), Q3 = At(b, 5, 0), Q4 = At(b, 6, 0) };
            foreach (XElement a in u.Elements("axis"))
                d.Axes.Add(new AxisData
                {
                    MotorName = Str(a, "motor"),
                    Status = Enum(a, "status", MechUnitStatus.CALIBRATED),
                    Offset = Num(a, "offset"),
                    OffsetValid = Bool(a, "valid"),
                    Position = Num(a, "position")
                });
            XElement smb = u.Element("smb");
            if (smb != null)
            {
                d.DriveModule = (int)Num(smb, "driveModule");
                d.MeasurementLink = (int)Num(smb, "link");
                d.MeasurementBoard = (int)Num(smb, "board");
                d.Cabinet = LoadSmb(smb.Element("cabinet"));
                d.Sensor = LoadSmb(smb.Element("sensor"));
            }
            foreach (XElement j in u.Elements("joint"))
                d.Joints.Add(new JointData { Name = Str(j, "name"), Show = Bool(j, "show"), Factory = Str(j, "factory"), Current = Str(j, "current") });
            foreach (XElement m in u.Elements("method"))
            {
                var method = new Method(Str(m, "name"), Str(m, "grant"));
                foreach (XElement p2 in m.Elements("param")) method.Parameters.Add(LoadParam(p2));
                switch (Str(m, "category"))
                {
                    case "RevCounters": d.RevCountersMethods.Add(method); break;
                    case "ResolverOffset": d.ResolverOffsetMethods.Add(method); break;
                    case "FrameDefinition": d.FrameDefinitionMethods.Add(method); break;
                    case "SMBMemory": d.SMBMemoryMethods.Add(method); break;
                }
            }
            return d;
        }

        static SmbMemoryData LoadSmb(XElement e)
        {
            var s = new SmbMemoryData();
            if (e == null) return s;
            s.Serial = Str(e, "serial");
            s.Calib = Enum(e, "calib", RobSMBStatus.RobSMBVALID);
            s.AbsAcc = Enum(e, "absacc", RobSMBStatus.RobSMBVALID);
            s.Sis = Enum(e, "sis", RobSMBStatus.RobSMBVALID);
            s.AxisCalib = Enum(e, "axisCalib", RobSMBStatus.RobSMBVALID);
            return s;
        }

        static MethodParameter LoadParam(XElement e)
        {
            string type = Str(e, "type"), value = (string)e.Attribute("value");
            switch (type)
            {
                case "robtarget":
                    return new MethodParameter(Str(e, "name"), RapidDataType.RobTarget) { Value = value == null ? (object)null : RobTarget.Parse(value) };
                case "int":
                    return new MethodParameter(Str(e, "name"), RapidDataType.Num) { Value = (int)Num(e, "value") };
                case "collection":
                    var c = new MethodParameterCollection();
                    foreach (XElement p in e.Elements("param")) c.Add(LoadParam(p));
                    return new MethodParameter(Str(e, "name"), RapidDataType.Collection) { Value = c };
                default:
                    return new MethodParameter(Str(e, "name"), RapidDataType.Num) { Value = Num(e, "value") };
            }
        }

        static string Str(XElement e, string name) { return (string)e.Attribute(name) ?? ""; }
        static bool Bool(XElement e, string name) { string s = Str(e, name); return s != "" && bool.Parse(s); }
        static double Num(XElement e, string name) { string s = Str(e, name); return s == "" ? 0 : double.Parse(s, CultureInfo.InvariantCulture); }
        static T Enum<T>(XElement e, string name, T def) where T : struct
        {
            string s = Str(e, name);
            return s == "" ? def : (T)System.Enum.Parse(typeof(T), s);
        }
        static double[] Numbers(string s)
        {
            return s.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        }
        static double At(double[] a, int i, double def) { return i < a.Length ? a[i] : def; }
    }

    /// <summary>One mechanical unit.</summary>
    public class UnitData
    {
        public string Name = "";
        public MechanicalUnitType Type;
        public string Task = "";
        public string ActiveTool = "";
        public MechUnitStatus Calibrated = MechUnitStatus.CALIBRATED;
        public string CalibrationMethod = "";
        public RobTarget Position;
        public Pose BaseFrame;
        public List<AxisData> Axes = new List<AxisData>();
        public int DriveModule, MeasurementLink, MeasurementBoard;
        public SmbMemoryData Cabinet = new SmbMemoryData(), Sensor = new SmbMemoryData();
        public List<JointData> Joints = new List<JointData>();
        public MethodCollection ResolverOffsetMethods = new MethodCollection(), RevCountersMethods = new MethodCollection(),
            FrameDefinitionMethods = new MethodCollection(), SMBMemoryMethods = new MethodCollection();

        /// <summary>Fault, else NOT_CALIBRATED, else COMMUTATED, else UNSYNCHRONIZED of any axis, else Calibrated.</summary>
        public MechUnitStatus Status
        {
            get
            {
                foreach (MechUnitStatus s in new[] { MechUnitStatus.Fault, MechUnitStatus.NOT_CALIBRATED, MechUnitStatus.COMMUTATED, MechUnitStatus.UNSYNCHRONIZED })
                    if (Axes.Any(a => a.Status == s)) return s;
                return Calibrated;
            }
        }
    }

    /// <summary>One axis of a unit.</summary>
    public class AxisData
    {
        public string MotorName = "";
        public MechUnitStatus Status = MechUnitStatus.CALIBRATED;
        public double Offset;
        public bool OffsetValid;
        public double Position;
        public AxisInfo Info { get; private set; }
        public AxisData() { Info = new AxisInfo(this); }
    }

    /// <summary>One SMB memory (cabinet or sensor board).</summary>
    public class SmbMemoryData
    {
        public string Serial = "";
        public RobSMBStatus Calib, AbsAcc, Sis, AxisCalib;
        internal void CopyFrom(SmbMemoryData o) { Serial = o.Serial; Calib = o.Calib; AbsAcc = o.AbsAcc; Sis = o.Sis; AxisCalib = o.AxisCalib; }
    }

    /// <summary>One joint of the robot-calibration table.</summary>
    public class JointData
    {
        public string Name = "";
        public bool Show;
        public string Factory = "", Current = "";
    }

    /// <summary>One RAPID task.</summary>
    public class TaskData
    {
        public string Name = "";
        public bool ProgramExist;
        public string Program = "";
        public string PointerRoutine;
        public RobExecutionType Execution;
        public List<string> ServiceRoutines = new List<string>();
    }

    #endregion
}
