/*
 * Checks the section API with xUnit: outline properties and orientation, each concrete relation,
 * parameter checks, part properties, the copies a solver keeps, and ultimate resistance under
 * axial force and moment. Most cases use Reference, the 0.3 m by 0.5 m rectangle with bars 0.05 m
 * from both faces, so the expected values can be traced by hand. Assert.Throws passes only on the
 * exact exception type named, so Exception and ArgumentException here do not accept subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.CodeChecking.Concrete;
using Xunit;

public class RCSolverTests
{
    /// <summary>
    /// Takes coordinates as x, y pairs in order, so it needs an even count; the caller owns and
    /// disposes the returned outline.
    /// </summary>
    static Geometry Outline(params double[] xy)
    {
        Geometry geometry = new Geometry();
        for (int i = 0; i < xy.Length; i += 2)
        {
            geometry.Add(xy[i], xy[i + 1]);
        }
        return geometry;
    }

    static Concrete Rectangular()
    {
        Concrete concrete = new Concrete();
        concrete.SetStrainStressModelRectangular(20e6, 0.0035, 30e9, 0.8);
        return concrete;
    }

    static Steel Steel200()
    {
        return new Steel { ModulusOfElasticity = 200e9 };
    }

    /// <summary>
    /// Four bars of 3.14 cm² each, 12.56 cm² in all, at 0.05 m from both faces of the reference
    /// rectangle.
    /// </summary>
    static readonly List<Rebar> Corners = new List<Rebar>
    {
        new Rebar(0.05, 0.05, 3.14e-4), new Rebar(0.25, 0.05, 3.14e-4), new Rebar(0.05, 0.45, 3.14e-4), new Rebar(0.25, 0.45, 3.14e-4)
    };

    // The reference rectangle (0.3 m x 0.5 m), its corner bars, the steel and the given concrete.
    static RCSolver Reference(Concrete concrete, List<Rebar> rebars = null)
    {
        // The outline and steel are disposed here while the solver lives on, which relies on the
        // solver copying them; the caller disposes the concrete and the solver.
        using (Geometry geometry = Outline(0, 0, 0.3, 0, 0.3, 0.5, 0, 0.5))
        using (Steel steel = Steel200())
        {
            RCSolver solver = RCSolver.CreateNewSolver(geometry);
            solver.SetConcrete(concrete);
            solver.SetSteel(steel);
            solver.SetRebars(rebars ?? Corners);
            return solver;
        }
    }

    [Fact]
    public void OutlineGivesItsPropertiesPointsAndOrientation()
    {
        // An L shape listed counter-clockwise: area 0.6*0.2 + 0.2*0.3 = 0.18 m² and perimeter
        // 0.6+0.2+0.4+0.3+0.2+0.5 = 2.2 m. The centroid is at yc = 0.033/0.18 ≈ 0.1833, so Ix =
        // 0.0094 - 0.033²/0.18 = 0.00335.
        double[] xy = { 0, 0, 0.6, 0, 0.6, 0.2, 0.2, 0.2, 0.2, 0.5, 0, 0.5 };
        using (Geometry geometry = Outline(xy))
        {
            Assert.Equal(6, geometry.Count);
            Assert.Equal(0.18, geometry.Area, 12);
            Assert.Equal(2.2, geometry.Perimeter, 12);
            Assert.Equal(0.00335, geometry.MomentOfInertiaX, 12);
            Assert.Equal(0.0054, geometry.MomentOfInertiaY, 12);
            Assert.False(geometry.isClockwiseOrientation());
            // Point2D equality uses a small tolerance, so the points read back compare equal to
            // the values added.
            Assert.Equal(Enumerable.Range(0, 6).Select(i => new Point2D(xy[2 * i], xy[2 * i + 1])), geometry.Cast<Point2D>());
            geometry.Clear();
            Assert.Equal(0, geometry.Count);
            Assert.Equal(0, geometry.Area);
        }
        // The same points in reverse turn clockwise, but area and second moments come from
        // absolute values and stay unchanged.
        double[] reversed = Enumerable.Range(0, 6).Reverse().SelectMany(i => new[] { xy[2 * i], xy[2 * i + 1] }).ToArray();
        using (Geometry geometry = Outline(reversed))
        {
            Assert.True(geometry.isClockwiseOrientation());
            Assert.Equal(0.18, geometry.Area, 12);
            Assert.Equal(0.00335, geometry.MomentOfInertiaX, 12);
        }
    }

    [Fact]
    public void ConcreteKeepsEachRelationAndItsParameters()
    {
        using (Concrete concrete = new Concrete())
        {
            Assert.Equal(StressDiagramType.Rectangular, concrete.StrainStressModel);
            concrete.SetStrainStressModelLinear(20e6, 0.0035, 30e9);
            Assert.Equal(StressDiagramType.Linear, concrete.StrainStressModel);
            concrete.SetStrainStressModelBiLinear(20e6, 0.0035, 30e9, 0.002);
            Assert.Equal(StressDiagramType.Bilinear, concrete.StrainStressModel);
            concrete.SetStrainStressModelParabolicRectangular(20e6, 0.0035, 30e9, 0.002);
            Assert.Equal(StressDiagramType.ParabolicRectangular, concrete.StrainStressModel);
            concrete.SetStrainStressModelPowerRectangular(20e6, 0.0035, 30e9, 0.002, 1.5);
            Assert.Equal(StressDiagramType.PowerRectangular, concrete.StrainStressModel);
            Assert.Equal(1.5, concrete.Power);
            // The tri-linear setter takes strength, ultimate strain, modulus, first change-over
            // strain, stress factor there, then the second change-over strain, and reports itself
            // as BilinearRectangular.
            concrete.SetStrainStressModelTriLinear(25e6, 0.003, 31e9, 0.001, 0.6, 0.0025);
            Assert.Equal(StressDiagramType.BilinearRectangular, concrete.StrainStressModel);
            Assert.Equal(new[] { 25e6, 0.003, 31e9, 0.001, 0.6, 0.0025 }, new[] { concrete.DesignStrength, concrete.StrainUltimateLimit,
                concrete.ModulusOfElasticity, concrete.StrainFirstRelationChangeOver, concrete.StressCoeffAtFirstRelationChangeOver, concrete.StrainRelationChangeOver });
        }
    }

    [Fact]
    public void MaterialsRejectParametersThatAreNotPositive()
    {
        using (Concrete concrete = Rectangular())
        using (Steel steel = new Steel())
        {
            // A factor of zero fails, and ParamName names the parameter.
            ArgumentException e = Assert.Throws<ArgumentException>(() => concrete.SetStrainStressModelRectangular(20e6, 0.0035, 30e9, 0));
            Assert.Equal("EffectiveHeightReductionFactor", e.ParamName);
            Assert.Throws<ArgumentException>(() => concrete.DesignStrength = -1);
            Assert.Throws<ArgumentException>(() => steel.ModulusOfElasticity = 0);
            // A triangle outline is enough here, since only the material checks are tested.
            using (RCSolver solver = RCSolver.CreateNewSolver(Outline(0, 0, 1, 0, 1, 1)))
            {
                // A new steel has no modulus and a new concrete none either.
                Assert.Throws<ArgumentException>(() => solver.SetSteel(steel));
                Assert.Throws<ArgumentException>(() => solver.SetConcrete(new Concrete()));
            }
        }
    }

    [Fact]
    public unsafe void AnUnsupportedRelationCodeIsRefused()
    {
        using (Concrete concrete = Rectangular())
        {
            *(int*)concrete.getConcrete() = 3;
            Assert.Throws<ArgumentException>(() => concrete.StrainStressModel);
            using (RCSolver solver = RCSolver.CreateNewSolver(Outline(0, 0, 1, 0, 1, 1)))
            {
                Assert.Throws<ArgumentException>(() => solver.SetConcrete(concrete));
            }
        }
    }

    [Fact]
    public void SectionPropertiesOfConcreteBarsAndSection()
    {
        using (RCSolver solver = Reference(Rectangular()))
        {
            // Concrete 0.3*0.5 = 0.15 m², bars 4*3.14e-4 = 0.001256 m². The whole section adds the
            // bars times Es/Ec = 200/30.
            Assert.Equal(0.15, solver.GetArea(ResultType.Concrete), 12);
            Assert.Equal(0.001256, solver.GetArea(ResultType.Rebars), 12);
            Assert.Equal(0.15 + 200.0 / 30 * 0.001256, solver.GetArea(ResultType.Section), 12);
            // 0.3*0.5³/12 = 0.003125, and 0.15*0.1² = 0.0015 is added for the axis 0.1 m above the
            // centroid.
            Assert.Equal(0.003125, solver.GetMomentOfInertiaX(ResultType.Concrete), 12);
            Assert.Equal(0.004625, solver.GetMomentOfInertiaX(0.1, ResultType.Concrete), 12);
            // Each bar lies 0.2 m from yc = 0.25, so 0.001256*0.04 = 5.024e-5.
            Assert.Equal(5.024e-5, solver.GetMomentOfInertiaX(ResultType.Rebars), 12);
            Assert.Equal(0.003125 + 200.0 / 30 * 5.024e-5, solver.GetMomentOfInertiaX(ResultType.Section), 12);
            // About y = 0.35 two bars are at -0.3 and two at +0.1: 6.28e-4*(-0.2) = -1.256e-4. The
            // concrete's first moment is -A*d = -0.015.
            Assert.Equal(-1.256e-4, solver.GetMomentFirstX(0.1, ResultType.Rebars), 12);
            Assert.Equal(-0.015, solver.GetMomentFirstX(0.1, ResultType.Concrete), 12);
            Assert.Equal(0.001125, solver.GetMomentOfInertiaY(ResultType.Concrete), 12);
            Assert.Equal(1.256e-5, solver.GetMomentOfInertiaY(ResultType.Rebars), 12);
            // About x = 0.2 two bars are at -0.15 and two at +0.05: 6.28e-4*(-0.1).
            Assert.Equal(-0.001256 * 0.05, solver.GetMomentFirstY(0.05, ResultType.Rebars), 12);
            Assert.Throws<ArgumentException>(() => solver.GetArea((ResultType)3));
        }
        List<Rebar> bottom = Corners.Where(r => r.Y == 0.05).ToList();
        using (RCSolver solver = Reference(Rectangular(), bottom))
        {
            // Dropping the top bars leaves the concrete centroid at 0.25, so each remaining bar
            // lies at 0.05 - 0.25.
            Assert.Equal(2 * 3.14e-4 * (0.05 - 0.25), solver.GetMomentFirstX(ResultType.Rebars), 12);
        }
    }

    [Fact]
    public void TheSectionKeepsItsOwnCopiesOfItsMembers()
    {
        Geometry geometry = Outline(0, 0, 0.3, 0, 0.3, 0.5, 0, 0.5);
        Concrete concrete = Rectangular();
        Steel steel = Steel200();
        List<Rebar> rebars = new List<Rebar>(Corners);
        using (RCSolver solver = RCSolver.CreateNewSolver(geometry))
        {
            solver.SetConcrete(concrete);
            solver.SetSteel(steel);
            solver.SetRebars(rebars);
            // Changes to the originals after the setters, even disposing them, must not reach the
            // solver's copies.
            geometry.Add(1, 1);
            concrete.DesignStrength = 1;
            steel.ModulusOfElasticity = 1;
            rebars.Clear();
            geometry.Dispose();
            concrete.Dispose();
            concrete.Dispose();
            steel.Dispose();
            using (Geometry own = solver.GetGeometry())
            using (Concrete ownConcrete = solver.GetConcrete())
            using (Steel ownSteel = solver.GetSteel())
            {
                Assert.Equal(4, own.Count);
                Assert.Equal(20e6, ownConcrete.DesignStrength);
                Assert.Equal(200e9, ownSteel.ModulusOfElasticity);
            }
            Assert.Equal(0.001256, solver.GetArea(ResultType.Rebars), 12);
            solver.SolveResistanceM(0, Axis.XAxis, true);
            Assert.Equal(380246, solver.GetForces(ResultType.Section).MomentX, 380.0);
        }
    }

    [Fact]
    public void ResistingMomentAboutAnAxis()
    {
        using (RCSolver solver = Reference(Rectangular()))
        {
            solver.SolveResistanceM(0, Axis.XAxis, true);
            SetOfForces section = solver.GetForces(ResultType.Section);
            // The compressed depth is 0.25 - 0.108819 = 0.141181 m, and the block is 0.8 of it:
            // 0.3*0.112945 = 0.033883 m², carrying 20e6 times that, 677668 N. Steel is linear
            // elastic, so the bottom bars at strain about -0.00766 take about -961 kN and the top
            // bars about +284 kN. Their sum balances the concrete, and the moments about the
            // centroid add to about 380 kN·m.
            Assert.Equal(380246, section.MomentX, 380.0);
            Assert.Equal(0, section.MomentY, 1.0);
            Assert.Equal(0, section.AxialForce, 1.0);
            Assert.Equal(677668, solver.GetForces(ResultType.Concrete).AxialForce, 680.0);
            Assert.Equal(-677668, solver.GetForces(ResultType.Rebars).AxialForce, 680.0);
            Assert.Equal(-0.108819, solver.GetNeutralAxisDistance(), 5);
            Assert.Equal(0, solver.GetNeutralAxisAngle(), 9);
            Assert.Equal(0.033883, solver.GetConcreteStressArea(), 5);
            // Asking for the negative moment mirrors the state, so only the sign of Mx changes.
            solver.SolveResistanceM(0, Axis.XAxis, false);
            Assert.Equal(-380246, solver.GetForces(ResultType.Section).MomentX, 380.0);
            solver.SolveResistanceM(0, Axis.YAxis, true);
            Assert.True(solver.GetForces(ResultType.Section).MomentY > 0);
            Assert.Equal(0, solver.GetForces(ResultType.Section).MomentX, 1.0);
        }
    }

    // Moments from an independent fine integration of the reference section under N = 500 kN.
    [Theory]
    [InlineData(StressDiagramType.Rectangular, 350277.5, -0.071895)]
    [InlineData(StressDiagramType.Linear, 278703.7, -0.035242)]
    [InlineData(StressDiagramType.Bilinear, 332308.9, -0.063494)]
    [InlineData(StressDiagramType.ParabolicRectangular, 350168.7, -0.072756)]
    [InlineData(StressDiagramType.PowerRectangular, 343187.2, -0.06923)]
    [InlineData(StressDiagramType.BilinearRectangular, 337673.7, -0.066433)]
    public void ResistanceUnderAxialForceByEachRelation(StressDiagramType model, double momentX, double distance)
    {
        // Starts from the rectangular relation, and the switch replaces it for every other model.
        // The tri-linear case uses change-over strains 0.001 and 0.002 with a stress factor of
        // 0.6.
        Concrete concrete = Rectangular();
        switch (model)
        {
            case StressDiagramType.Linear: concrete.SetStrainStressModelLinear(20e6, 0.0035, 30e9); break;
            case StressDiagramType.Bilinear: concrete.SetStrainStressModelBiLinear(20e6, 0.0035, 30e9, 0.002); break;
            case StressDiagramType.ParabolicRectangular: concrete.SetStrainStressModelParabolicRectangular(20e6, 0.0035, 30e9, 0.002); break;
            case StressDiagramType.PowerRectangular: concrete.SetStrainStressModelPowerRectangular(20e6, 0.0035, 30e9, 0.002, 1.5); break;
            case StressDiagramType.BilinearRectangular: concrete.SetStrainStressModelTriLinear(20e6, 0.0035, 30e9, 0.001, 0.6, 0.002); break;
        }
        using (concrete)
        using (RCSolver solver = Reference(concrete))
        {
            solver.SolveResistance(500e3, 1, 0);
            // The moment must match within 0.1 percent and the axial force within 1 N.
            Assert.Equal(momentX, solver.GetForces(ResultType.Section).MomentX, momentX * 1e-3);
            Assert.Equal(500e3, solver.GetForces(ResultType.Section).AxialForce, 1.0);
            Assert.Equal(distance, solver.GetNeutralAxisDistance(), 4);
        }
    }

    [Fact]
    public void BiaxialResistanceOfASymmetricSquare()
    {
        List<Rebar> rebars = new List<Rebar> { new Rebar(0.05, 0.05, 3e-4), new Rebar(0.35, 0.05, 3e-4), new Rebar(0.05, 0.35, 3e-4), new Rebar(0.35, 0.35, 3e-4) };
        using (Geometry geometry = Outline(0, 0, 0.4, 0, 0.4, 0.4, 0, 0.4))
        using (RCSolver solver = RCSolver.CreateNewSolver(geometry))
        using (Concrete concrete = Rectangular())
        using (Steel steel = Steel200())
        {
            solver.SetConcrete(concrete);
            solver.SetSteel(steel);
            solver.SetRebars(rebars);
            // The square and its bars are symmetric about the diagonal, so the moment direction
            // (1, 1) must give Mx = My. The neutral axis then lies at -π/4, with the compressed
            // corner on its left.
            solver.SolveResistance(300e3, 1, 1);
            SetOfForces section = solver.GetForces(ResultType.Section);
            Assert.True(section.MomentX > 0);
            Assert.Equal(section.MomentX, section.MomentY, section.MomentX * 1e-6);
            Assert.Equal(-Math.PI / 4, solver.GetNeutralAxisAngle(), 6);
        }
    }

    [Fact]
    public void SolvingErrors()
    {
        using (RCSolver solver = Reference(Rectangular()))
        {
            // Before any solve, reading results fails.
            Assert.Throws<ArgumentException>(() => solver.GetForces(ResultType.Section));
            Assert.Throws<Exception>(() => solver.GetNeutralAxisDistance());
            // More compression than the whole section at its ultimate strain can carry.
            Assert.Throws<Exception>(() => solver.SolveResistance(1e8, 1, 0));
            Assert.Throws<ArgumentException>(() => solver.GetForces(ResultType.Section));
            // This bar at x = 0.35 lies outside the 0.3 m wide outline, and the error names the
            // rebars parameter.
            solver.SetRebars(new List<Rebar> { new Rebar(0.35, 0.25, 3.14e-4) });
            RCArgumentException e = Assert.Throws<RCArgumentException>(() => solver.SolveResistanceM(0, Axis.XAxis, true));
            Assert.Equal("rebars", e.ParamName);
        }
        using (RCSolver solver = RCSolver.CreateNewSolver(Outline(0, 0, 0.3, 0, 0.3, 0.5, 0, 0.5)))
        {
            // With no materials set, solving fails. It still fails after only the concrete is
            // given, because the steel is missing.
            Assert.Throws<ArgumentException>(() => solver.SolveResistance(0, 1, 0));
            using (Concrete concrete = Rectangular())
            {
                solver.SetConcrete(concrete);
            }
            Assert.Throws<ArgumentException>(() => solver.SolveResistance(0, 1, 0));
        }
    }
}
