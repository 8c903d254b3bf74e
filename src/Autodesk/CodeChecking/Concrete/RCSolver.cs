using System;
using System.Collections.Generic;
using System.Security;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// Represent set of forces: axial force and moments in two axes
    /// </summary>
    public class SetOfForces
    {
        /// <summary>
        /// The axial force
        /// </summary>
        public double AxialForce;
        /// <summary>
        /// The moment with respect to X axis
        /// </summary>
        public double MomentX;
        /// <summary>
        /// The moment with respect to Y axis
        /// </summary>
        public double MomentY;

        public SetOfForces(double n, double mx, double my)
        {
            AxialForce = n; MomentX = mx; MomentY = my;
        }

        public SetOfForces()
        {
            AxialForce = 0; MomentX = 0; MomentY = 0;
        }
    }
    /// <summary>
    /// This class represents reinforced concrete solver.
    /// </summary>
    public partial class RCSolver : IDisposable
    {
        private bool m_bIsDisposed;
        private bool m_bSolved;

        private unsafe RcUtils.Section* m_pSection;

        /// <summary>
        /// The native section (960 bytes) is allocated and then built by the native constructor.
        /// The flag frees the raw block only if that constructor throws. If allocation returned
        /// null, m_pSection stays null.
        /// </summary>
        private unsafe RCSolver(Geometry geo)
        {
            this.m_bIsDisposed = false;
            this.m_bSolved = false;
            RcUtils.Section* ptr = (RcUtils.Section*)Module1.@new(960ul);
            bool flag = false;
            RcUtils.Section* result;
            try
            {
                if (ptr != null)
                {
                    result = Module1.ConstructSection(ptr);
                    flag = true;
                }
                else
                {
                    result = null;
                    flag = true;
                }
            }
            finally
            {
                if (!flag)
                {
                    Module1.delete(ptr, 960ul);
                }
            }
            this.m_pSection = result;
            // Geometry is attached at construction, so every solver starts with an outline;
            // concrete and steel are set later.
            SetGeometry(geo);
        }

        private RCSolver()
        {
        }

        /// <summary>
        /// Maps the public result kinds to the native property selectors. Section maps to Formwork,
        /// meaning concrete plus rebars. Any other value throws.
        /// </summary>
        private RcUtils.SectionProperties resType2SP(ResultType resType)
        {
            switch (resType)
            {
                case ResultType.Rebars:
                    return RcUtils.SectionProperties.Steel;
                case ResultType.Concrete:
                    return RcUtils.SectionProperties.Concrete;
                case ResultType.Section:
                    return RcUtils.SectionProperties.Formwork;
            }
            throw new ArgumentException("Results are not available for this type of results", resType.ToString());
        }

        void Destroy()
        {
            ReleaseNative();
        }


        /// <summary>
        /// Runs the native section cleanup before freeing the 960-byte block. The disposed flag
        /// keeps a second call from doing anything.
        /// </summary>
        unsafe void ReleaseNative()
        {
            if (!this.m_bIsDisposed)
            {
                this.m_bIsDisposed = true;
                RcUtils.Section* ptr = m_pSection;
                if (ptr != null)
                {
                    Module1.DestructSection(ptr);
                    Module1.delete(ptr, 960ul);
                }
            }
        }

        /// <summary>
        /// Sets the concrete material for the section.
        /// </summary>
        /// <param name="concrete">Solver for the Concrete class object (<see cref="Autodesk.CodeChecking.Concrete.Concrete"/>)</param>
        public unsafe void SetConcrete(Concrete concrete)
        {
            this.m_bSolved = false;
            concrete.SelfTest();
            Module1.SetConcrete(this.m_pSection, concrete.getConcrete());
        }

        /// <summary>
        /// Gets the concrete object (<see cref="Autodesk.CodeChecking.Concrete.Concrete"/>) from the section.
        /// </summary>
        /// <returns>The concrete object.</returns>
        public unsafe Concrete GetConcrete()
        {
            // Get* methods wrap the section's own native member in a new managed object. Disposing
            // that wrapper frees nothing; the section keeps its member.
            return new Concrete(Module1.GetConcrete(this.m_pSection));
        }
        /// <summary>
        /// Sets the steel for the section.
        /// </summary>
        /// <param name="steel">Solver for the Steel class object (<see cref="Autodesk.CodeChecking.Concrete.Steel"/>)</param>
        public unsafe void SetSteel(Steel steel)
        {
            this.m_bSolved = false;
            steel.SelfTest();
            Module1.SetSteel(this.m_pSection, steel.getSteel());
        }

        /// <summary>
        /// Gets the steel object (<see cref="Autodesk.CodeChecking.Concrete.Steel"/>) from the section.
        /// </summary>
        /// <returns>The steel object</returns>
        public unsafe Steel GetSteel()
        {
            return new Steel(Module1.GetSteel(this.m_pSection));
        }

        /// <summary>
        /// Sets the geometry for the section.
        /// </summary>
        /// <param name="geometry">Solver for the Geometry class object (<see cref="Autodesk.CodeChecking.Concrete.Geometry"/>)</param>
        public unsafe void SetGeometry(Geometry geometry)
        {
            this.m_bSolved = false;
            geometry.SelfTest();
            Module1.SetGeometry(this.m_pSection, geometry.getGeometry());
        }
        /// <summary>
        /// Gets the geometry object (<see cref="Autodesk.CodeChecking.Concrete.Geometry"/>) from the section.
        /// </summary>
        /// <returns>Geometry of this concrete section</returns>
        public unsafe Geometry GetGeometry()
        {
            return new Geometry(Module1.GetGeometry(this.m_pSection));
        }

        /// <summary>
        /// Sets the rebars of the section, in place of the ones it had.
        /// </summary>
        /// <param name="rebars">The rebars (<see cref="Autodesk.CodeChecking.Concrete.Rebar"/>); the section keeps copies of them</param>
        public unsafe void SetRebars(List<Rebar> rebars)
        {
            this.m_bSolved = false;
            double* bars = Module1.SetRebars(this.m_pSection, (ulong)rebars.Count);
            for (int i = 0; i < rebars.Count; i++)
            {
                bars[3 * i] = rebars[i].X;
                bars[3 * i + 1] = rebars[i].Y;
                bars[3 * i + 2] = rebars[i].Area;
            }
        }

        /// <summary>
        /// Gets the area of concrete section, rebar section or section (concrete + rebar) (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetArea(ResultType resType)
        {
            return Module1.GetArea(m_pSection, resType2SP(resType));
        }

        /// <summary>
        /// Gets the moment of inertia of the section (concrete + rebar) about x axis.
        /// </summary>
        /// <param name="distance">Distance from rebar center(rebar area used only) to elastic axis(Distance = centerX - neutAxDistance). Distance - is 0 by default.</param>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentOfInertiaX(double distance, ResultType resType)
        {
            return Module1.GetMomentOfInertiaX(m_pSection, resType2SP(resType), distance);
        }

        /// <summary>
        /// Gets the moment of inertia of the section (concrete + rebar) about x axis.
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentOfInertiaX(ResultType resType)
        {
            // A distance of 0 means the axis through the reference point, the same as passing 0 to
            // the overload that takes a distance.
            return Module1.GetMomentOfInertiaX(m_pSection, resType2SP(resType), 0);
        }

        /// <summary>
        /// Gets the moment of inertia of the section (concrete + rebar) about y axis.
        /// </summary>
        /// <param name="distance">Distance from rebar center(rebar area used only) to elastic axis(Distance = centerY - neutAxDistance). Distance - is 0 by default.</param>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentOfInertiaY(double distance, ResultType resType)
        {
            return Module1.GetMomentOfInertiaY(m_pSection, resType2SP(resType), distance);
        }

        /// <summary>
        /// Gets the moment of inertia of the section (concrete + rebar) about y axis.
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentOfInertiaY(ResultType resType)
        {
            return Module1.GetMomentOfInertiaY(m_pSection, resType2SP(resType), 0);
        }

        /// <summary>
        /// Gets the moment of the first order of the section (concrete + rebar) about x axis.
        /// </summary>
        /// <param name="distance">Distance to the axis where Moment computed [meters]</param>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentFirstX(double distance, ResultType resType)
        {
            return Module1.GetMomentFirstX(m_pSection, resType2SP(resType), distance);
        }

        /// <summary>
        /// Gets the moment of the first order of the section (concrete + rebar) about x axis.
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentFirstX(ResultType resType)
        {
            return Module1.GetMomentFirstX(m_pSection, resType2SP(resType), 0);
        }

        /// <summary>
        /// Gets the moment of the first order of the section (concrete + rebar) about y axis.
        /// </summary>
        /// <param name="distance">Distance to the axis where Moment computed [meters]</param>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentFirstY(double distance, ResultType resType)
        {
            return Module1.GetMomentFirstY(m_pSection, resType2SP(resType), distance);
        }

        /// <summary>
        /// Gets the moment of the first order of the section (concrete + rebar) about y axis.
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe double GetMomentFirstY(ResultType resType)
        {
            return Module1.GetMomentFirstY(m_pSection, resType2SP(resType), 0);
        }

        /// <summary>
        /// Checks the members the section holds now, not the objects that were passed in. The
        /// temporary wrappers are never disposed, so they do not free the section's members.
        /// </summary>
        private unsafe void CheckMembers()
        {
            new Concrete(Module1.GetConcrete(m_pSection)).SelfTest();
            new Steel(Module1.GetSteel(m_pSection)).SelfTest();
            new Geometry(Module1.GetGeometry(m_pSection)).SelfTest();
        }

        /// <summary>
        /// Throws when a rebar centre lies outside the outline (a ray from it to +x crosses the
        /// outline an even number of times).
        /// </summary>
        private unsafe void RebarTest()
        {
            RcUtils.RcGeometry* geometry = Module1.GetGeometry(m_pSection);
            ulong count = Module1.PointCount(geometry);
            for (ulong i = 0; i < m_pSection->BarCount; i++)
            {
                double x = m_pSection->Bars[3 * i], y = m_pSection->Bars[3 * i + 1];
                bool inside = false;
                for (ulong j = 0, k = count - 1; j < count; k = j++)
                {
                    double* p = Module1.GetPoint(geometry, j), q = Module1.GetPoint(geometry, k);
                    if ((p[1] > y) != (q[1] > y) && x < p[0] + (y - p[1]) * (q[0] - p[0]) / (q[1] - p[1]))
                    {
                        inside = !inside;
                    }
                }
                if (!inside)
                {
                    throw new RCArgumentException(this, "A rebar centre lies outside the section outline", "rebars");
                }
            }
        }

        private void CheckResultsAvailability()
        {
            if (!this.m_bSolved)
            {
                throw new ArgumentException("Results not available(Section not calculated)");
            }
        }

        /// <summary>
        /// The method creates section using geometry. Project succeed to calculate its properties
        /// </summary>
        /// <param name="geometry">Object that defines geometric parameters of the section</param>
        public static RCSolver CreateNewSolver(Geometry geometry)
        {
            return new RCSolver(geometry);
        }

        /// <summary>
        /// Solves the ultimate state of the section under the design axial force, with the
        /// resisting moment in the direction of the design moments.
        /// </summary>
        /// <param name="designAxialForce">The axial force, positive in compression [N]</param>
        /// <param name="designMomentX">The moment about X, positive when it compresses the fibres above the centre [N*m]</param>
        /// <param name="designMomentY">The moment about Y, positive when it compresses the fibres right of the centre [N*m]</param>
        public void SolveResistance(double designAxialForce, double designMomentX, double designMomentY)
        {
            solveResistance_(designAxialForce, designMomentX, designMomentY);
        }

        /// <summary>
        /// Solves the resisting moment about one axis under the acting axial force.
        /// </summary>
        /// <param name="actingAxialForce">The axial force, positive in compression [N]</param>
        /// <param name="axis">The axis of the moment</param>
        /// <param name="resultAsPositive">Asks for a positive moment when true, a negative one when false</param>
        public void SolveResistanceM(double actingAxialForce, Axis axis, bool resultAsPositive)
        {
            solveResistanceM_(actingAxialForce, axis, resultAsPositive);
        }

        /// <summary>
        /// Gets the forces of the solved state: of the rebars, the concrete or the whole section.
        /// </summary>
        /// <param name="resType">Solver for the Result Type class object (<see cref="Autodesk.CodeChecking.Concrete.ResultType"/>)</param>
        public unsafe SetOfForces GetForces(ResultType resType)
        {
            CheckResultsAvailability();
            double* forces = Module1.GetForces(m_pSection, resType2SP(resType));
            // The engine's moments have the opposite sign to this API's.
            return new SetOfForces(forces[0], -forces[1], -forces[2]);
        }

        private unsafe void solveResistance_(double designAxialForce, double designMomentX, double designMomentY)
        {
            CheckMembers();
            this.RebarTest();
            // Both moments are negated before reaching the engine, so the engine uses the opposite
            // moment sign convention to this API. The native result sets m_bSolved before anything
            // is thrown.
            this.m_bSolved = Module1.SolveResistance(this.m_pSection, designAxialForce, -designMomentX, -designMomentY);
            if (!this.m_bSolved)
                throw new System.Exception("Internal error in the SolveResistance method.");
        }

        /// <summary>
        /// Solves for the resisting moment about one axis under a given axial force. A failed solve
        /// leaves m_bSolved false and then throws.
        /// </summary>
        private unsafe void solveResistanceM_(double actingAxialForce, Axis axis, bool resultAsPositive)
        {
            CheckMembers();
            this.RebarTest();
            if (axis == Axis.XAxis)
            {
                this.m_bSolved = Module1.SolveResistance(m_pSection, RcUtils.ProblemType.RcMoment, actingAxialForce, RcUtils.AXIS_TYPE.XAxis, resultAsPositive);
            }
            else
            {
                this.m_bSolved = Module1.SolveResistance(m_pSection, RcUtils.ProblemType.RcMoment, actingAxialForce, RcUtils.AXIS_TYPE.YAxis, resultAsPositive);
            }
            if (!this.m_bSolved)
                throw new Exception("Internal error in the SolveResistanceM method.");
        }

        /// <summary>
        /// Gets the position of the neutral axis.
        /// <para>The distances are positive for concrete compression.</para>
        /// </summary>
        /// <returns>The distance between center of the section and the neutral axis [meters]</returns>
        public unsafe double GetNeutralAxisDistance()
        {
            if (!this.m_bSolved)
            {
                throw new System.Exception("Calculation are not performed.");
            }
            return Module1.GetNeutralAxisDistance(m_pSection);
        }

        /// <summary>
        /// Gets the angle with respect to X axis of the neutral axis.
        /// </summary>
        /// <returns>The angle to the neutral axis [rad]</returns>
        public unsafe double GetNeutralAxisAngle()
        {
            if (!this.m_bSolved)
            {
                throw new Exception("Calculation are not performed.");
            }
            return Module1.GetNeutralAxisAngle(m_pSection);
        }

        /// <summary>
        /// Gets the total area of concrete in compression region of the section.
        /// </summary>
        /// <returns>The area of concrete part in compression [m^2]</returns>
        public unsafe double GetConcreteStressArea()
        {
            if (!this.m_bSolved)
            {
                throw new System.Exception("Calculation are not performed.");
            }
            return Module1.GetConcreteStressArea(m_pSection);
        }

        /// <summary>
        /// Both paths release the native section, whether disposing explicitly or from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
                return;
            }
            ReleaseNative();
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
