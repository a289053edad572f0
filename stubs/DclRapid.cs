// Stand-in for the robot controller: RAPID tasks, routines and calibration methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.Robotics.Controllers.MotionDomain;
using DRAVEVIO.Robotics.Controllers.RapidDomain;

namespace DRAVEVIO.Robotics.Dcl.Rapid
{
    public enum RapidDataType { RobTarget, Num, Collection, Pose }

    public enum RobExecutionType { NORMAL, RUNTIME }

    #region Methods

    /// <summary>A calibration method: name, required right, parameters.</summary>
    public class Method
    {
        public Method(string name, string requiredGrant)
        {
            Name = name;
            RequiredGrant = requiredGrant;
            Parameters = new MethodParameterCollection();
        }
        public string Name { get; private set; }
        public string RequiredGrant { get; private set; }
        public MethodParameterCollection Parameters { get; private set; }
    }

    public class MethodCollection : IEnumerable<Method>
    {
        readonly List<Method> _items = new List<Method>();
        public void Add(Method method) { _items.Add(method); }
        public IEnumerator<Method> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A method parameter; Value holds a RobTarget, Pose, double, int or MethodParameterCollection.</summary>
    public class MethodParameter
    {
        public MethodParameter(string name, RapidDataType type) { Name = name; Type = type; }
        public string Name { get; private set; }
        public RapidDataType Type { get; private set; }
        public object Value { get; set; }
        public object Clone() { return MemberwiseClone(); }
    }

    public class MethodParameterCollection : IEnumerable<MethodParameter>
    {
        readonly List<MethodParameter> _items = new List<MethodParameter>();
        public MethodParameter GetParamItem(string name) { return _items.Find(p => p.Name == name); }
        public MethodParameter this[int index] { get { return _items[index]; } }
        public int Count { get { return _items.Count; } }
        public void Add(MethodParameter p) { _items.Add(p); }
        public void RemoveRange(int index, int count) { _items.RemoveRange(index, count); }
        public IEnumerator<MethodParameter> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    #endregion

    #region Tasks

    public class Rapid : IDisposable
    {
        /// <summary>The task of that name, or null when the name is empty or unknown.</summary>
        public static Task GetTaskReference(string taskName)
        {
            return string.IsNullOrEmpty(taskName) || ControllerData.FindTask(taskName) == null ? null : new Task(new TaskInfo(taskName));
        }
        public void Dispose() { }
    }

    public class TaskInfo
    {
        internal string Name;
        /// <summary>The task name is the last segment of the URL.</summary>
        public TaskInfo(string url) { Name = url.Substring(url.LastIndexOf('/') + 1); }
        public static TaskInfo CreateFromUrl(string url) { return new TaskInfo(url); }
    }

    /// <summary>A RAPID task, working on its TaskData (which may not exist).</summary>
    public class Task : IDisposable
    {
        readonly string _name;
        public Task(TaskInfo info) { _name = info.Name; }
        TaskData Data { get { return ControllerData.FindTask(_name); } }

        public string Name { get { return _name; } }
        public bool ProgramExist { get { return Data != null && Data.ProgramExist; } }

        public ProgramPointer ProgramPointer
        {
            get
            {
                TaskData d = Data;
                if (d == null || d.PointerRoutine == null) return null;
                return new ProgramPointer { Type = d.Execution, Routine = new RoutineInfo(d.PointerRoutine) };
            }
        }

        /// <summary>External axes from the non-TCP units of this task, in order; Undefined for an unknown task.</summary>
        public JointTarget GetJointTarget()
        {
            if (Data == null) return JointTarget.Undefined;
            double[] v = ControllerData.Units.Where(u => u.Task == _name && u.Type != MechanicalUnitType.TCPRobot)
                .SelectMany(u => u.Axes).Select(a => a.Position).Concat(new double[6]).Take(6).ToArray();
            return new JointTarget { ExtAx = new ExtJoint { Eax_a = v[0], Eax_b = v[1], Eax_c = v[2], Eax_d = v[3], Eax_e = v[4], Eax_f = v[5] } };
        }

        public void SetToRoutineAtUserLevel(RoutineInfo r)
        {
            Data.PointerRoutine = r.Name;
            Data.Execution = RobExecutionType.NORMAL;
        }

        public ServiceRoutineInfo[] GetServiceRoutines(bool b)
        {
            return Data.ServiceRoutines.Select(s => new ServiceRoutineInfo { IsServiceRoutine = true, Name = s, Url = "/RAPID/" + _name + "/" + s }).ToArray();
        }

        public void ResetPCP()
        {
            TaskData d = Data;
            if (d == null || !d.ProgramExist) throw new GeneralException("No program in task " + _name);
            d.PointerRoutine = "main";
            d.Execution = RobExecutionType.NORMAL;
        }

        public void NewDefaultProgram(string moduleName, string fileName)
        {
            Data.ProgramExist = true;
            Data.Program = fileName;
            Data.PointerRoutine = null;
        }

        public void Dispose() { }
    }

    public class ProgramPointer
    {
        public RobExecutionType Type { get; internal set; }
        public object Routine { get; internal set; }
    }

    public class ServiceRoutineInfo
    {
        public bool IsServiceRoutine { get; internal set; }
        public string Name { get; internal set; }
        public string Url { get; internal set; }
    }

    #endregion

    #region Routines

    public class SymbolInfo
    {
        internal SymbolInfo(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class RoutineInfo : SymbolInfo
    {
        internal RoutineInfo(string name) : base(name) { ModuleInfo = new ModuleInfo(); }
        /// <summary>The routine name is the last segment of the URL.</summary>
        public static RoutineInfo CreateFromUrl(string url) { return new RoutineInfo(url.Substring(url.LastIndexOf('/') + 1)); }
        public ModuleInfo ModuleInfo { get; private set; }
    }

    public class ModuleInfo { }

    public class Module
    {
        public Module(ModuleInfo info) { }
    }

    public class Routine
    {
        public Routine(RoutineInfo info, Module module) { RoutineInfo = info; }
        public RoutineInfo RoutineInfo { get; private set; }
    }

    #endregion
}
