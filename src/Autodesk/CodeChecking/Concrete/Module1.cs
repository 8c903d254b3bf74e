using System;
using System.Runtime.InteropServices;

namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// The section engine: the RcUtils records in unmanaged memory, the outline's geometry, the
    /// materials' stress-strain relations and the resistance solver. Units are SI; strains,
    /// stresses and axial forces are positive in compression, and its moments have the opposite
    /// sign to this API's: Mx = -integral of stress * (y - yc), My = -integral of stress * (x - xc).
    /// </summary>
    internal static unsafe class Module1
    {
        // Allocates a zeroed block of size bytes
        internal static void* @new(ulong size)
        {
            return NativeMemory.AllocZeroed((nuint)size);
        }

        // Frees a block from @new
        internal static void delete(void* block, ulong size)
        {
            NativeMemory.Free(block);
        }

        // Adds a point to the outline
        internal static void AddPoint(RcUtils.RcGeometry* g, double x, double y)
        {
            if (g->Count == g->Capacity)
            {
                g->Capacity = Math.Max(8ul, 2 * g->Capacity);
                g->Points = (double*)NativeMemory.Realloc(g->Points, (nuint)(g->Capacity * 2 * sizeof(double)));
            }
            g->Points[2 * g->Count] = x;
            g->Points[2 * g->Count + 1] = y;
            g->Count++;
        }

        // Removes every point of the outline
        internal static void ClearPoints(RcUtils.RcGeometry* g)
        {
            g->Count = 0;
        }

        // Releases the outline's points
        internal static void ReleasePoints(RcUtils.RcGeometry* g)
        {
            NativeMemory.Free(g->Points);
            *g = default;
        }

        // The outline's point list, to read
        internal static RcUtils.RcGeometry* GetConstPoints(RcUtils.RcGeometry* g)
        {
            return g;
        }

        // The outline's point list
        internal static RcUtils.RcGeometry* GetPoints(RcUtils.RcGeometry* g)
        {
            return g;
        }

        // The number of points in a point list
        internal static ulong PointCount(RcUtils.RcGeometry* g)
        {
            return g->Count;
        }

        // The (x, y) pair of point i of a point list
        internal static double* GetPoint(RcUtils.RcGeometry* g, ulong i)
        {
            return g->Points + 2 * i;
        }

        // The signed area of a point list, positive counter-clockwise
        internal static double SignedArea(RcUtils.RcGeometry* g)
        {
            double* m = stackalloc double[5];
            Moments(g->Points, g->Count, m);
            return m[0];
        }

        // The area of the outline
        internal static double OutlineArea(RcUtils.RcGeometry* g)
        {
            return Math.Abs(SignedArea(g));
        }

        // The perimeter of the outline, closed from the last point to the first
        internal static double OutlinePerimeter(RcUtils.RcGeometry* g)
        {
            double perimeter = 0;
            for (ulong i = 0; i < g->Count; i++)
            {
                double* p = GetPoint(g, i), q = GetPoint(g, (i + 1) % g->Count);
                perimeter += Math.Sqrt((q[0] - p[0]) * (q[0] - p[0]) + (q[1] - p[1]) * (q[1] - p[1]));
            }
            return perimeter;
        }

        // The second moment of the outline about the x axis through its centroid
        internal static double OutlineMomentOfInertiaX(RcUtils.RcGeometry* g)
        {
            double* m = stackalloc double[5];
            Moments(g->Points, g->Count, m);
            return Math.Abs(m[4] - m[2] * m[2] / m[0]);
        }

        // The second moment of the outline about the y axis through its centroid
        internal static double OutlineMomentOfInertiaY(RcUtils.RcGeometry* g)
        {
            double* m = stackalloc double[5];
            Moments(g->Points, g->Count, m);
            return Math.Abs(m[3] - m[1] * m[1] / m[0]);
        }

        // The integrals of 1, x, y, x^2 and y^2 over the polygon of the n (x, y) pairs at p, by
        // Green's theorem: signed, positive counter-clockwise.
        static void Moments(double* p, ulong n, double* m)
        {
            for (int k = 0; k < 5; k++)
            {
                m[k] = 0;
            }
            for (ulong i = 0; i < n; i++)
            {
                double x0 = p[2 * i], y0 = p[2 * i + 1], x1 = p[2 * ((i + 1) % n)], y1 = p[2 * ((i + 1) % n) + 1];
                double cross = x0 * y1 - x1 * y0;
                m[0] += cross / 2;
                m[1] += (x0 + x1) * cross / 6;
                m[2] += (y0 + y1) * cross / 6;
                m[3] += (x0 * x0 + x0 * x1 + x1 * x1) * cross / 12;
                m[4] += (y0 * y0 + y0 * y1 + y1 * y1) * cross / 12;
            }
        }

        // The steel stress at a strain, linear elastic
        internal static double SteelStress(double strain, RcUtils.STEEL* steel)
        {
            return steel->ModulusOfElasticity * strain;
        }

        // The concrete stress at a strain by the record's relation, none in tension
        internal static double ConcreteStress(double strain, RcUtils.CONCRETE* c)
        {
            double fcd = c->DesignStrength, ec2 = c->StrainRelationChangeOver;
            if (strain <= 0)
            {
                return 0;
            }
            switch (c->Code)
            {
                case 1:
                    return strain >= (1 - c->EffectiveHeightReductionFactor) * c->StrainUltimateLimit ? fcd : 0;
                case 2:
                    return fcd * strain / c->StrainUltimateLimit;
                case 5:
                    return fcd * Math.Min(strain / ec2, 1);
                case 6:
                    return fcd * (1 - Math.Pow(1 - Math.Min(strain / ec2, 1), 2));
                case 7:
                    return fcd * (1 - Math.Pow(1 - Math.Min(strain / ec2, 1), c->Power));
                case 9:
                    double ec1 = c->StrainFirstRelationChangeOver, k = c->StressCoeffAtFirstRelationChangeOver;
                    if (strain < ec1)
                    {
                        return k * fcd * strain / ec1;
                    }
                    return strain < ec2 ? fcd * (k + (1 - k) * (strain - ec1) / (ec2 - ec1)) : fcd;
            }
            return 0;
        }

        // Builds an empty section in its block
        internal static RcUtils.Section* ConstructSection(RcUtils.Section* s)
        {
            *s = default;
            return s;
        }

        // Releases the section's outline and bars before its block is freed
        internal static void DestructSection(RcUtils.Section* s)
        {
            ReleasePoints(&s->Geometry);
            NativeMemory.Free(s->Bars);
        }

        // Copies the concrete into the section
        internal static void SetConcrete(RcUtils.Section* s, RcUtils.CONCRETE* concrete)
        {
            s->Concrete = *concrete;
        }

        // The section's concrete
        internal static RcUtils.CONCRETE* GetConcrete(RcUtils.Section* s)
        {
            return &s->Concrete;
        }

        // Copies the steel into the section
        internal static void SetSteel(RcUtils.Section* s, RcUtils.STEEL* steel)
        {
            s->Steel = *steel;
        }

        // The section's steel
        internal static RcUtils.STEEL* GetSteel(RcUtils.Section* s)
        {
            return &s->Steel;
        }

        // Copies the outline's points into the section
        internal static void SetGeometry(RcUtils.Section* s, RcUtils.RcGeometry* g)
        {
            if (g == &s->Geometry)
            {
                return;
            }
            ClearPoints(&s->Geometry);
            for (ulong i = 0; i < g->Count; i++)
            {
                AddPoint(&s->Geometry, g->Points[2 * i], g->Points[2 * i + 1]);
            }
        }

        // The section's outline
        internal static RcUtils.RcGeometry* GetGeometry(RcUtils.Section* s)
        {
            return &s->Geometry;
        }

        // Replaces the section's bars with room for n bars, (x, y, area) each, to be filled
        internal static double* SetRebars(RcUtils.Section* s, ulong n)
        {
            NativeMemory.Free(s->Bars);
            s->Bars = (double*)NativeMemory.AllocZeroed((nuint)(3 * n * sizeof(double)));
            s->BarCount = n;
            return s->Bars;
        }

        // The area of the part
        internal static double GetArea(RcUtils.Section* s, RcUtils.SectionProperties sp)
        {
            return Property(s, sp, 0, 0, true);
        }

        // The second moment of the part about the axis y = yc + distance
        internal static double GetMomentOfInertiaX(RcUtils.Section* s, RcUtils.SectionProperties sp, double distance)
        {
            return Property(s, sp, distance, 2, true);
        }

        // The second moment of the part about the axis x = xc + distance
        internal static double GetMomentOfInertiaY(RcUtils.Section* s, RcUtils.SectionProperties sp, double distance)
        {
            return Property(s, sp, distance, 2, false);
        }

        // The first moment of the part about the axis y = yc + distance
        internal static double GetMomentFirstX(RcUtils.Section* s, RcUtils.SectionProperties sp, double distance)
        {
            return Property(s, sp, distance, 1, true);
        }

        // The first moment of the part about the axis x = xc + distance
        internal static double GetMomentFirstY(RcUtils.Section* s, RcUtils.SectionProperties sp, double distance)
        {
            return Property(s, sp, distance, 1, false);
        }

        // The integral of t^order over the part, t the distance from the axis at distance from the
        // outline's centroid (y - yc - distance about an X axis, x - xc - distance about a Y axis).
        // The bars count as points; the whole section adds them times Es / Ec to the concrete.
        static double Property(RcUtils.Section* s, RcUtils.SectionProperties sp, double distance, int order, bool aboutX)
        {
            double* m = stackalloc double[5];
            Moments(s->Geometry.Points, s->Geometry.Count, m);
            double centre = (aboutX ? m[2] : m[1]) / m[0], area = Math.Abs(m[0]);
            double concrete = order == 0 ? area : order == 1 ? -area * distance
                : Math.Abs((aboutX ? m[4] : m[3]) - centre * centre * m[0]) + area * distance * distance;
            double rebars = 0;
            for (ulong i = 0; i < s->BarCount; i++)
            {
                rebars += s->Bars[3 * i + 2] * Math.Pow(s->Bars[3 * i + (aboutX ? 1ul : 0ul)] - centre - distance, order);
            }
            switch (sp)
            {
                case RcUtils.SectionProperties.Steel:
                    return rebars;
                case RcUtils.SectionProperties.Concrete:
                    return concrete;
            }
            return concrete + s->Steel.ModulusOfElasticity / s->Concrete.ModulusOfElasticity * rebars;
        }

        // Solves the ultimate state with axial force n whose moment acts in the direction
        // (mx, my); false where no state has that axial force, or the direction is zero
        internal static bool SolveResistance(RcUtils.Section* s, double n, double mx, double my)
        {
            const int steps = 72;
            if (mx == 0 && my == 0)
            {
                return false;
            }
            // Scan the neutral-axis angle for the moment turning through the direction, then bisect.
            double t0 = -Math.PI, g0 = Turn(s, t0, n, mx, my);
            for (int i = 1; i <= steps; i++)
            {
                double t1 = -Math.PI + 2 * Math.PI * i / steps, g1 = Turn(s, t1, n, mx, my);
                if (Math.Abs(g0) < Math.PI / 2 && Math.Abs(g1) < Math.PI / 2 && (g0 <= 0) != (g1 <= 0))
                {
                    for (int j = 0; j < 60; j++)
                    {
                        double t = (t0 + t1) / 2;
                        if ((Turn(s, t, n, mx, my) <= 0) == (g0 <= 0))
                        {
                            t0 = t;
                        }
                        else
                        {
                            t1 = t;
                        }
                    }
                    return !double.IsNaN(Turn(s, (t0 + t1) / 2, n, mx, my));
                }
                t0 = t1;
                g0 = g1;
            }
            return false;
        }

        // Solves the ultimate state with axial force n and a moment about one axis only, one
        // that this API reports as positive when positive is true
        internal static bool SolveResistance(RcUtils.Section* s, RcUtils.ProblemType problem, double n, RcUtils.AXIS_TYPE axis, bool positive)
        {
            double moment = positive ? -1 : 1;
            return SolveResistance(s, n, axis == RcUtils.AXIS_TYPE.XAxis ? moment : 0, axis == RcUtils.AXIS_TYPE.YAxis ? moment : 0);
        }

        // The neutral-axis distance from the centre, positive when the centre is compressed
        internal static double GetNeutralAxisDistance(RcUtils.Section* s)
        {
            return s->NeutralAxisDistance;
        }

        // The neutral-axis angle, the compressed side on the left of its direction
        internal static double GetNeutralAxisAngle(RcUtils.Section* s)
        {
            return s->NeutralAxisAngle;
        }

        // The area of the outline where the concrete stress is compressive
        internal static double GetConcreteStressArea(RcUtils.Section* s)
        {
            return s->StressArea;
        }

        // The (N, Mx, My) of the part in the last solve
        internal static double* GetForces(RcUtils.Section* s, RcUtils.SectionProperties sp)
        {
            return s->Forces + 3 * (int)sp;
        }

        // The angle from the direction (mx, my) to the resisting moment of the state at neutral-axis
        // angle t with axial force n, left solved in the section; NaN where there is no such state.
        static double Turn(RcUtils.Section* s, double t, double n, double mx, double my)
        {
            if (double.IsNaN(Curvature(s, t, n)))
            {
                return double.NaN;
            }
            double rx = s->Forces[7], ry = s->Forces[8];
            return Math.Atan2(mx * ry - my * rx, mx * rx + my * ry);
        }

        // The curvature of the state at neutral-axis angle t with axial force n, left solved in the
        // section; NaN where there is none. The axial force falls as the curvature grows.
        static double Curvature(RcUtils.Section* s, double t, double n)
        {
            if (Plane(s, t, 0) < n)
            {
                return double.NaN;
            }
            double lo = 0, hi = 1;
            while (Plane(s, t, hi) > n)
            {
                lo = hi;
                hi *= 2;
                if (double.IsInfinity(hi))
                {
                    return double.NaN;
                }
            }
            for (int i = 0; i < 60; i++)
            {
                double k = (lo + hi) / 2;
                if (Plane(s, t, k) > n)
                {
                    lo = k;
                }
                else
                {
                    hi = k;
                }
            }
            Plane(s, t, hi);
            return hi;
        }

        // Stores in the section the forces, neutral axis and compressed area of the strain plane
        // ecu - k * (top - v) and returns its axial force. v = (p - c) . n is measured from the
        // outline's centroid c along n = (-sin t, cos t), and top is the largest v of the outline.
        static double Plane(RcUtils.Section* s, double t, double k)
        {
            RcUtils.RcGeometry* g = &s->Geometry;
            RcUtils.CONCRETE* c = &s->Concrete;
            double* m = stackalloc double[5];
            Moments(g->Points, g->Count, m);
            double cx = m[1] / m[0], cy = m[2] / m[0], nx = -Math.Sin(t), ny = Math.Cos(t), sign = Math.Sign(m[0]);
            double top = double.MinValue, bottom = double.MaxValue, ecu = c->StrainUltimateLimit;
            for (ulong i = 0; i < g->Count; i++)
            {
                double v = (g->Points[2 * i] - cx) * nx + (g->Points[2 * i + 1] - cy) * ny;
                top = Math.Max(top, v);
                bottom = Math.Min(bottom, v);
            }
            // The levels where the stress relation may change; between them a constant stress takes
            // one strip, any other stress is integrated over strips.
            double[] cut = { bottom, top, 0, (1 - c->EffectiveHeightReductionFactor) * ecu, c->StrainFirstRelationChangeOver, c->StrainRelationChangeOver };
            for (int i = 2; i < cut.Length; i++)
            {
                cut[i] = k > 0 ? Math.Clamp(top - (ecu - cut[i]) / k, bottom, top) : bottom;
            }
            Array.Sort(cut);
            double* f = s->Forces, lower = stackalloc double[3], upper = stackalloc double[3];
            for (int i = 0; i < 9; i++)
            {
                f[i] = 0;
            }
            s->StressArea = 0;
            Part(g, cx, cy, nx, ny, bottom, sign, lower);
            for (int i = 0; i + 1 < cut.Length; i++)
            {
                double a = cut[i], b = cut[i + 1];
                if (b <= a)
                {
                    continue;
                }
                int strips = ConcreteStress(ecu - k * (top - (3 * a + b) / 4), c) == ConcreteStress(ecu - k * (top - (a + 3 * b) / 4), c) ? 1 : 50;
                for (int j = 1; j <= strips; j++)
                {
                    Part(g, cx, cy, nx, ny, a + (b - a) * j / strips, sign, upper);
                    double area = lower[0] - upper[0], sx = lower[1] - upper[1], sy = lower[2] - upper[2];
                    if (area > 0)
                    {
                        double stress = ConcreteStress(ecu - k * (top - (sx * nx + sy * ny) / area), c);
                        f[3] += stress * area;
                        f[4] -= stress * sy;
                        f[5] -= stress * sx;
                        if (stress > 0)
                        {
                            s->StressArea += area;
                        }
                    }
                    double* swap = lower;
                    lower = upper;
                    upper = swap;
                }
            }
            for (ulong i = 0; i < s->BarCount; i++)
            {
                double x = s->Bars[3 * i] - cx, y = s->Bars[3 * i + 1] - cy;
                double force = SteelStress(ecu - k * (top - x * nx - y * ny), &s->Steel) * s->Bars[3 * i + 2];
                f[0] += force;
                f[1] -= force * y;
                f[2] -= force * x;
            }
            for (int i = 0; i < 3; i++)
            {
                f[6 + i] = f[i] + f[3 + i];
            }
            s->NeutralAxisDistance = ecu / k - top;
            s->NeutralAxisAngle = t > -Math.PI ? t : t + 2 * Math.PI;
            return f[6];
        }

        // Writes to r the integrals of 1, x - cx and y - cy over the part of the outline where
        // (p - c) . n >= h: the outline clipped to that half-plane, its orientation set by sign.
        static void Part(RcUtils.RcGeometry* g, double cx, double cy, double nx, double ny, double h, double sign, double* r)
        {
            ulong n = g->Count, count = 0;
            double* clip = stackalloc double[4 * (int)n + 2], m = stackalloc double[5];
            for (ulong i = 0; i < n; i++)
            {
                double* p = GetPoint(g, i), q = GetPoint(g, (i + 1) % n);
                double vp = (p[0] - cx) * nx + (p[1] - cy) * ny - h, vq = (q[0] - cx) * nx + (q[1] - cy) * ny - h;
                if (vp >= 0)
                {
                    clip[2 * count] = p[0] - cx;
                    clip[2 * count++ + 1] = p[1] - cy;
                }
                if ((vp >= 0) != (vq >= 0))
                {
                    double u = vp / (vp - vq);
                    clip[2 * count] = p[0] + u * (q[0] - p[0]) - cx;
                    clip[2 * count++ + 1] = p[1] + u * (q[1] - p[1]) - cy;
                }
            }
            Moments(clip, count, m);
            for (int i = 0; i < 3; i++)
            {
                r[i] = sign * m[i];
            }
        }
    }
}
