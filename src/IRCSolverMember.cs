/// <summary>
/// Base class for RC solver members (Steel, Concrete, Geometry)
/// </summary>
public abstract class IRCSolverMember
{
    /// <summary>
    /// Called after any solver member properties change,
    /// to check consistency
    /// </summary>
    internal abstract void SelfTest();

    public IRCSolverMember()
    {
    }
}
