/*
 * Walks a native outline's points one index at a time, yielding each point as a Point2D. It
 * rereads the point count and the point on every call, so it reflects the live list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.CodeChecking.Concrete
{
    internal partial class GeometryEnum : System.Collections.IEnumerator
    {
        private unsafe RcUtils.RcGeometry* m_pGeometry;

        private int position;

        public unsafe GeometryEnum(RcUtils.RcGeometry* pGeometry)
        {
            // Starts before the first point, so the first MoveNext moves to index 0.
            this.position = -1;
            this.m_pGeometry = pGeometry;
        }

        public virtual unsafe bool MoveNext()
        {
            this.position++;
            // The position is compared as ulong against the current count, so an empty outline
            // returns false on the first call.
            return (ulong)this.position < Module1.PointCount(Module1.GetPoints(this.m_pGeometry));
        }

        public virtual void Reset()
        {
            this.position = -1;
        }

        private unsafe Point2D CurrentPt
        {
            get
            {
                double* pt = Module1.GetPoint(Module1.GetPoints(this.m_pGeometry), (ulong)this.position);
                return new Point2D(pt[0], pt[1]);
            }
        }

        public virtual object Current
        {
            get
            {
                return this.CurrentPt;
            }
        }
    }
}
