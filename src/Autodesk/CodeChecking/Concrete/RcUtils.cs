using System.Runtime.InteropServices;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// The engine's records, in unmanaged memory, and its selectors
    /// </summary>
    internal static unsafe class RcUtils
    {
        /// <summary>
        /// The outline: its points as (x, y) pairs in the order added
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 176)]
        internal struct RcGeometry
        {
            public double* Points;
            public ulong Count;
            public ulong Capacity;
        }

        /// <summary>
        /// The relation code first, then the parameters the relations use
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 80)]
        internal struct CONCRETE
        {
            public int Code;
            public double DesignStrength;
            public double StrainUltimateLimit;
            public double ModulusOfElasticity;
            public double EffectiveHeightReductionFactor;
            public double StrainRelationChangeOver;
            public double StrainFirstRelationChangeOver;
            public double StressCoeffAtFirstRelationChangeOver;
            public double Power;
        }

        [StructLayout(LayoutKind.Sequential, Size = 40)]
        internal struct STEEL
        {
            public double ModulusOfElasticity;
        }

        /// <summary>
        /// The section's own copies of its members, its bars as (x, y, area) triples, and the
        /// results of the last solve
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 960)]
        internal struct Section
        {
            public RcGeometry Geometry;
            public CONCRETE Concrete;
            public STEEL Steel;
            public double* Bars;
            public ulong BarCount;
            /// <summary>
            /// (N, Mx, My) of the bars, the concrete and their sum, in the SectionProperties order
            /// </summary>
            public fixed double Forces[9];
            public double NeutralAxisDistance;
            public double NeutralAxisAngle;
            public double StressArea;
        }

        internal enum SectionProperties
        {
            Steel,
            Concrete,
            Formwork
        }

        internal enum ProblemType
        {
            RcMoment
        }

        internal enum AXIS_TYPE
        {
            XAxis,
            YAxis
        }
    }
}
