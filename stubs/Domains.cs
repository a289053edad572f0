// Stand-in for the robot controller: RAPID and motion data types (robtarget, jointtarget, pose).
using System;
using System.Globalization;
using System.Linq;

namespace DRAVEVIO.Robotics.Controllers.RapidDomain
{
    public enum CoordinateSystemType { Work, Tool, Base, World }

    public struct Pos { public double X, Y, Z; }

    public struct Orient { public double Q1, Q2, Q3, Q4; }

    public struct ExtJoint { public double Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f; }

    public struct Pose { public Pos Trans; public Orient Rot; }

    /// <summary>A position: translation, orientation and external axes.</summary>
    public struct RobTarget
    {
        /// <summary>
        /// Unlike a RAPID robtarget, which has trans, rot, robconf and extax, this struct holds no
        /// robconf. ToString therefore writes three bracketed groups instead of four, and Parse
        /// reads only those three.
        /// </summary>
        public Pos Trans;
        public Orient Rot;
        public ExtJoint Extax;

        /// <summary>"[[x,y,z],[q1,q2,q3,q4],[a,b,c,d,e,f]]".</summary>
        public override string ToString()
        {
            Func<double, string> f = d => d.ToString("R", CultureInfo.InvariantCulture);
            return string.Format("[[{0},{1},{2}],[{3},{4},{5},{6}],[{7},{8},{9},{10},{11},{12}]]",
                f(Trans.X), f(Trans.Y), f(Trans.Z), f(Rot.Q1), f(Rot.Q2), f(Rot.Q3), f(Rot.Q4),
                f(Extax.Eax_a), f(Extax.Eax_b), f(Extax.Eax_c), f(Extax.Eax_d), f(Extax.Eax_e), f(Extax.Eax_f));
        }

        /// <summary>Reads the form that ToString writes.</summary>
        public static RobTarget Parse(string s)
        {
            double[] v = s.Replace("[", "").Replace("]", "").Split(',')
                .Select(x => double.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            var r = new RobTarget();
            r.Trans = new Pos { X = v[0], Y = v[1], Z = v[2] };
            r.Rot = new Orient { Q1 = v[3], Q2 = v[4], Q3 = v[5], Q4 = v[6] };
            r.Extax = new ExtJoint { Eax_a = v[7], Eax_b = v[8], Eax_c = v[9], Eax_d = v[10], Eax_e = v[11], Eax_f = v[12] };
            return r;
        }
    }

    /// <summary>Joint values; only the external axes are held.</summary>
    public struct JointTarget
    {
        public ExtJoint ExtAx;

        public static JointTarget Undefined
        {
            get { return new JointTarget { ExtAx = new ExtJoint { Eax_a = 9E9, Eax_b = 9E9, Eax_c = 9E9, Eax_d = 9E9, Eax_e = 9E9, Eax_f = 9E9 } }; }
        }

        public static bool operator ==(JointTarget a, JointTarget b) { return a.ExtAx.Equals(b.ExtAx); }
        public static bool operator !=(JointTarget a, JointTarget b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is JointTarget && this == (JointTarget)obj; }
        public override int GetHashCode() { return ExtAx.GetHashCode(); }
    }
}

namespace DRAVEVIO.Robotics.Controllers.MotionDomain
{
    public enum MechanicalUnitDataChangeReason { PropertyChange, ActiveToolChanged }

    public enum MechanicalUnitType { TCPRobot, Single, Measurement, RAPID }
}
