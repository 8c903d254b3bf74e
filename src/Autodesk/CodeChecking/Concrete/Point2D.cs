using System;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// A point of the section plane [m]
    /// </summary>
    public class Point2D
    {
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        /// <summary>
        /// Two points are equal when both coordinates differ by less than 2^-46, the tolerance
        /// Rebar.Equals uses for areas.
        /// </summary>
        public override bool Equals(Object obj)
        {
            Point2D pt = obj as Point2D;
            return pt != null && Math.Abs(pt.X - X) < 1.4210854715202004e-14 && Math.Abs(pt.Y - Y) < 1.4210854715202004e-14;
        }
    }
}
