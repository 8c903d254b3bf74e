/*
 * A rebar is a centre point plus a cross-section area. The constructor and the Area setter reject
 * areas at or below 0. RCSolver.SetRebars copies X, Y and Area into the section's bar array.
 */
using System;
using System.Security;

namespace Autodesk.CodeChecking.Concrete
{
    public class Rebar
    {
        double _x; //x coordinate of the rebar center
        double _y; //y coordinate of the rebar center
        double _area; //rebar area

        /// <summary>
        /// Only the area is validated; any x and y are accepted.
        /// </summary>
        public Rebar(double x, double y, double area)
        {
            if (area <= 0)
            {
                throw new ArgumentException("Rebar area must be greater than 0.0", "area");
            }
            _x = x;
            _y = y;
            _area = area;
        }

        public Point2D Position
        {
            get { return new Point2D(_x, _y); }
            // Moves the centre without checking it. Whether it lies inside the outline is tested
            // later by RCSolver.RebarTest.
            set
            {
                _x = value.X;
                _y = value.Y;
            }
        }
        public double Area
        {
            get { return _area; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException("Rebar area must be greater than 0.0", "Area");
                }
                _area = value;
            }
        }
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public override bool Equals(Object obj)
        {
            // Check for null values and compare run-time types.
            Rebar rbr = obj as Rebar;
            bool retVal = false;
            // Null and non-Rebar objects give false. Otherwise the centres are compared with
            // Point2D.Equals, and the areas must then differ by less than the fixed tolerance.
            if (rbr != null)
            {
                Point2D pt = new Point2D(_x, _y);
                retVal = new Point2D(rbr._x, rbr._y).Equals(pt);
                if (retVal)
                    retVal = Math.Abs(rbr._area - _area) < 1.4210854715202004e-14;
            }

            return retVal;
        }
    }
}
