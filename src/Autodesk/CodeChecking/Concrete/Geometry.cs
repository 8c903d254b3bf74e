/*
 * Wraps a native outline record of 176 bytes holding a list of points, and exposes area,
 * perimeter, moments of inertia and point enumeration, all computed natively. Add and Clear edit
 * the point list and set a flag that SelfTest clears. RCSolver.SetGeometry calls SelfTest and then
 * hands getGeometry's pointer to the section. Wrappers made from a solver-owned pointer start
 * marked disposed, so they never free it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.CodeChecking.Concrete
{
    public partial class Geometry:IRCSolverMember, System.Collections.IEnumerable, IDisposable
    {
        private bool m_bIsDisposed;
        /// <summary>
        /// Set by Add and Clear, and reset by the next SelfTest call.
        /// </summary>
        private bool m_bSelfTestIsNeed;
        private unsafe RcUtils.RcGeometry* m_Geometry;

        public unsafe Geometry()
        {
            // The 176-byte size must match the size passed to Module1.delete in ReleaseNative.
            m_Geometry = (RcUtils.RcGeometry*)Module1.@new(176ul);
        }

        /// <summary>
        /// Wraps a record the solver owns; disposing this wrapper frees nothing.
        /// </summary>
        internal unsafe Geometry(RcUtils.RcGeometry* geometry)
        {
            m_Geometry = geometry;
            m_bIsDisposed = true;
        }

        internal unsafe RcUtils.RcGeometry* getGeometry()
        {
            return this.m_Geometry;
        }

        internal override void SelfTest()
        {
            if (this.m_bSelfTestIsNeed)
            {
                this.m_bSelfTestIsNeed = false;
            }
        }

        void Destroy()
        {
            ReleaseNative();
        }

        unsafe void ReleaseNative()
        {
            if (!this.m_bIsDisposed)
            {
                this.m_bIsDisposed = true;
                // The point storage is released before the record itself is deleted, with the same
                // 176-byte size.
                RcUtils.RcGeometry* ptr = this.m_Geometry;
                if (ptr != null)
                {
                    Module1.ReleasePoints(ptr);
                    Module1.delete(ptr, 176ul);
                }
            }
        }

        public unsafe double Area
        {
            get
            {
                SelfTest();
                return Module1.OutlineArea(this.m_Geometry);
            }
        }

        public unsafe double Perimeter
        {
            get
            {
                return Module1.OutlinePerimeter(this.m_Geometry);
            }
        }

        public unsafe int Count
        {
            get
            {
                return (int)Module1.PointCount(Module1.GetConstPoints(this.m_Geometry));
            }
        }

        public unsafe double MomentOfInertiaX
        {
            get
            {
                SelfTest();
                return Module1.OutlineMomentOfInertiaX(this.m_Geometry);
            }
        }

        public unsafe double MomentOfInertiaY
        {
            get
            {
                SelfTest();
                return Module1.OutlineMomentOfInertiaY(this.m_Geometry);
            }
        }

        public unsafe void Add(double x, double y)
        {
            this.m_bSelfTestIsNeed = true;
            Module1.AddPoint(this.m_Geometry, x, y);
        }

        public unsafe void Clear()
        {
            this.m_bSelfTestIsNeed = true;
            Module1.ClearPoints(this.m_Geometry);
        }

        public unsafe bool isClockwiseOrientation()
        {
            // A negative signed area of the point list counts as clockwise. A zero area returns
            // false.
            return 0.0 > Module1.SignedArea(Module1.GetPoints(this.m_Geometry));
        }

        public virtual unsafe System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator keeps the raw pointer and rereads the point list on each step, so
            // points added during enumeration are seen.
            return new GeometryEnum(this.m_Geometry);
        }

        /// <summary>
        /// Both branches release the native record.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
