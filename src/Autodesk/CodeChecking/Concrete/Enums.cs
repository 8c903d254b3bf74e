namespace Autodesk.CodeChecking.Concrete
{
    /// <summary>
    /// The part of the section a result is asked for
    /// </summary>
    public enum ResultType
    {
        Rebars,
        Concrete,
        /// <summary>
        /// Concrete plus rebars
        /// </summary>
        Section
    }

    public enum Axis
    {
        XAxis,
        YAxis
    }

    /// <summary>
    /// The stress-strain relations of the concrete
    /// </summary>
    public enum StressDiagramType
    {
        Rectangular,
        Linear,
        Bilinear,
        ParabolicRectangular,
        PowerRectangular,
        BilinearRectangular
    }

    /// <summary>
    /// Names of the concrete parameters in exceptions
    /// </summary>
    public enum ConcreteExceptionEnum
    {
        StressDiagType,
        DesignStrength,
        StrainUltimateLimit,
        ModulusOfElasticity,
        EffectiveHeightReductionFactor,
        StrainRelationChangeOver,
        StrainFirstRelationChangeOver,
        StressCoeffAtFirstRelationChangeOver,
        Power
    }

    /// <summary>
    /// Names of the steel parameters in exceptions
    /// </summary>
    public enum SteelExceptionEnum
    {
        ModulusOfElasticity
    }
}
