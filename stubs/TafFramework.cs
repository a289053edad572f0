// Stand-in for the pendant's host framework (application framework: reflection messages, event
// log, launching other pendant applications). Written from the calibration application's call
// sites only; it is not the pendant's own code.
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.WinCore.TPAppFwkRuntime
{
    public delegate void TafReflectorEventHandler(object sender, TafReflectionMessage msg);

    /// <summary>A message sent to every subscriber of its category.</summary>
    public class TafReflectionMessage
    {
        private readonly string _category;
        private readonly string _message;
        private readonly string _data;

        public TafReflectionMessage(string category, string message, string data)
        {
            _category = category;
            _message = message;
            _data = data;
        }

        public string Category
        {
            get { return _category; }
        }

        public string Message
        {
            get { return _message; }
        }

        public string Data
        {
            get { return _data; }
        }
    }

    /// <summary>Delivers reflection messages at once to the handlers subscribed to their category.</summary>
    public static class TafReflector
    {
        private static readonly Dictionary<string, List<TafReflectorEventHandler>> _subscribers =
            new Dictionary<string, List<TafReflectorEventHandler>>();

        public static void SubscribeCategory(object subscriber, TafReflectorEventHandler h, string category)
        {
            List<TafReflectorEventHandler> list;
            if (!_subscribers.TryGetValue(category, out list))
            {
                list = new List<TafReflectorEventHandler>();
                _subscribers[category] = list;
            }
            list.Add(h);
        }

        public static void UnsubscribeCategory(object subscriber, TafReflectorEventHandler h, string category)
        {
            List<TafReflectorEventHandler> list;
            if (_subscribers.TryGetValue(category, out list))
            {
                list.Remove(h);
            }
        }

        public static void SendTafReflectorMessage(TafReflectionMessage m)
        {
            List<TafReflectorEventHandler> list;
            if (!_subscribers.TryGetValue(m.Category, out list))
            {
                return;
            }
            foreach (TafReflectorEventHandler h in list.ToArray())
            {
                h(null, m);
            }
        }
    }

    /// <summary>An entry for the pendant's event log.</summary>
    public class FPLogMsg
    {
        public string TitleResource { get; set; }
        public string Title { get; set; }
        public string DescriptionInfoResource { get; set; }
        public string DescriptionInfo { get; set; }
        public string ExtendedInfoResource { get; set; }
        public string ExtendedInfo { get; set; }
    }

    /// <summary>The pendant's event log: here, standard error.</summary>
    public static class FPLog
    {
        public static void Add(FPLogMsg m)
        {
            Console.Error.WriteLine("FPLog: {0} [{1}] {2} [{3}] {4} [{5}]",
                m.Title, m.TitleResource, m.DescriptionInfo, m.DescriptionInfoResource,
                m.ExtendedInfo, m.ExtendedInfoResource);
        }
    }
}

namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Base
{
    /// <summary>The host as seen by a pendant application: it launches other applications.</summary>
    public interface ITafSite
    {
        TacLaunchInfo GetTacLaunchInfo(string assemblyName, string className);

        void LaunchTPAppControl(ref TacLaunchInfo info, out TacContainerContext ctx);
    }

    /// <summary>What to launch: an application's class in an assembly, with its parameters.</summary>
    public class TacLaunchInfo
    {
        private readonly string _assemblyName;
        private readonly string _className;

        internal TacLaunchInfo(string assemblyName, string className)
        {
            _assemblyName = assemblyName;
            _className = className;
        }

        public string AssemblyName
        {
            get { return _assemblyName; }
        }

        public string ClassName
        {
            get { return _className; }
        }

        public object InitParam { get; set; }

        public bool CreateNewInstance { get; set; }

        public object InitData { get; set; }
    }

    /// <summary>The container a launched application runs in.</summary>
    public class TacContainerContext
    {
    }

    /// <summary>
    /// Stand-in for the host: records each launch (the launched applications are other host
    /// applications and are not here).
    /// </summary>
    public class TafSite : ITafSite
    {
        private readonly List<TacLaunchInfo> _launches = new List<TacLaunchInfo>();

        /// <summary>Every launch asked for, in order.</summary>
        public List<TacLaunchInfo> Launches
        {
            get { return _launches; }
        }

        public TacLaunchInfo GetTacLaunchInfo(string assemblyName, string className)
        {
            return new TacLaunchInfo(assemblyName, className);
        }

        public void LaunchTPAppControl(ref TacLaunchInfo info, out TacContainerContext ctx)
        {
            _launches.Add(info);
            Console.WriteLine("Launch {0} from {1}", info.ClassName, info.AssemblyName);
            ctx = new TacContainerContext();
        }
    }
}
