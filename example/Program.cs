/*
 * Builds a 0.3 m by 0.5 m concrete section with four corner bars and prints the outline's area,
 * perimeter and second moments. It then prints the same properties for the concrete, the bars and
 * the whole section. Finally it solves two ultimate states and prints each part's forces with the
 * neutral axis. The solver keeps its own copies of the outline and materials, as the tests check,
 * so its block closes before theirs without depending on them.
 */
using System;
using System.Collections.Generic;
using Autodesk.CodeChecking.Concrete;

// A 0.3 m x 0.5 m rectangle with a bar of 3.14 cm2 in each corner, 0.05 m from both faces.
using (Geometry geometry = new Geometry())
using (Concrete concrete = new Concrete())
using (Steel steel = new Steel())
{
    geometry.Add(0, 0);
    geometry.Add(0.3, 0);
    geometry.Add(0.3, 0.5);
    geometry.Add(0, 0.5);
    // The fourth argument is the effective-height reduction factor; with 0.8 the reported
    // compressed concrete area is 0.8 of the compressed depth times the width.
    concrete.SetStrainStressModelRectangular(20e6, 0.0035, 30e9, 0.8);
    steel.ModulusOfElasticity = 200e9;

    using (RCSolver solver = RCSolver.CreateNewSolver(geometry))
    {
        solver.SetConcrete(concrete);
        solver.SetSteel(steel);
        solver.SetRebars(new List<Rebar>
        {
            new Rebar(0.05, 0.05, 3.14e-4), new Rebar(0.25, 0.05, 3.14e-4),
            new Rebar(0.05, 0.45, 3.14e-4), new Rebar(0.25, 0.45, 3.14e-4)
        });

        Console.WriteLine($"Outline: area {geometry.Area} m2, perimeter {geometry.Perimeter} m, Ix {geometry.MomentOfInertiaX} m4, Iy {geometry.MomentOfInertiaY} m4");
        foreach (ResultType part in new[] { ResultType.Concrete, ResultType.Rebars, ResultType.Section })
        {
            Console.WriteLine($"{part}: area {solver.GetArea(part):G6} m2, Ix {solver.GetMomentOfInertiaX(part):G6} m4, Iy {solver.GetMomentOfInertiaY(part):G6} m4");
        }

        // Zero axial force and a moment about X reported as positive; the tests expect Mx of about
        // 380 kN·m.
        solver.SolveResistanceM(0, Axis.XAxis, true);
        Print("Resisting moment about X with no axial force", solver);
        // Compression of 500 kN with the moment direction (1, 0), so the moment acts about X only.
        solver.SolveResistance(500e3, 1, 0);
        Print("Resistance under N = 500 kN, moment about X", solver);
    }
}

static void Print(string title, RCSolver solver)
{
    Console.WriteLine(title + ":");
    foreach (ResultType part in new[] { ResultType.Concrete, ResultType.Rebars, ResultType.Section })
    {
        SetOfForces forces = solver.GetForces(part);
        Console.WriteLine($"  {part}: N {forces.AxialForce:F0} N, Mx {forces.MomentX:F0} N*m, My {forces.MomentY:F0} N*m");
    }
    Console.WriteLine($"  neutral axis: distance {solver.GetNeutralAxisDistance():F6} m, angle {solver.GetNeutralAxisAngle():F6} rad; compressed concrete {solver.GetConcreteStressArea():F6} m2");
}
