/*
 * Wraps a native concrete material record of 80 bytes behind checked properties, so that RCSolver
 * can hand the raw record to the section through getConcrete. The public constructor allocates and
 * owns the record. The internal constructor wraps a record taken from the solver and starts with
 * the disposed flag set, so it never frees it. Each numeric setter writes straight into the record
 * after rejecting values at or below 0.0. The SetStrainStressModel* methods store the relation
 * code first and then the parameters that relation uses. RCSolver calls SelfTest before it sets or
 * solves, which rereads the relation code and the modulus.
 */
using System;

namespace Autodesk.CodeChecking.Concrete
{
    public partial class Concrete:IRCSolverMember, IDisposable
    {
        /// <summary>
        /// Points either to a record this object allocated or to one the section owns; every
        /// property reads and writes through it with no copy.
        /// </summary>
        private unsafe RcUtils.CONCRETE* m_Concrete;
        /// <summary>
        /// Besides guarding against a second free, this flag marks borrowed records: it starts true
        /// for wrappers made by the internal constructor, so ReleaseNative skips them.
        /// </summary>
        private bool m_bIsDisposed;

        /// <summary>
        /// A new concrete holds the Rectangular relation with all its parameters 0.
        /// </summary>
        public unsafe Concrete()
        {
            // The 80-byte size must stay equal to the size passed to Module1.delete in
            // ReleaseNative.
            m_Concrete = (RcUtils.CONCRETE*)Module1.@new(80ul);
            // Goes through the property setter, so the record's relation code becomes 1.
            StrainStressModel = StressDiagramType.Rectangular;
        }

        /// <summary>
        /// Wraps a record the solver owns; disposing this wrapper frees nothing.
        /// </summary>
        internal unsafe Concrete(RcUtils.CONCRETE* concrete)
        {
            m_Concrete = concrete;
            m_bIsDisposed = true;
        }

        /// <summary>
        /// RCSolver.SetConcrete passes this pointer to the native section after calling SelfTest.
        /// </summary>
        internal unsafe RcUtils.CONCRETE* getConcrete()
        {
            return this.m_Concrete;
        }

        /// <summary>
        /// Frees the native record with the same 80-byte size used when it was allocated. The guard
        /// flag keeps a second call from freeing it again.
        /// </summary>
        unsafe void ReleaseNative()
        {
            if (!this.m_bIsDisposed)
            {
                this.m_bIsDisposed = true;
                Module1.delete(m_Concrete, 80ul);
            }
        }

        /// <summary>
        /// Throws when the stored relation is unsupported or the modulus of elasticity is not
        /// greater than 0.0.
        /// </summary>
        internal override void SelfTest()
        {
            // Reading the relation throws for an unsupported code.
            _ = StrainStressModel;
            // Only the modulus is rechecked here. The other parameters are guarded only when they
            // pass through their setters.
            if (ModulusOfElasticity <= 0.0)
            {
                throw new ArgumentException("The concrete modulus of elasticity must be greater than 0.0", ConcreteExceptionEnum.ModulusOfElasticity.ToString());
            }
        }

        /// <summary>
        /// Each parameter setter rejects zero and negative values before the record is written.
        /// </summary>
        private static double Positive(double value, ConcreteExceptionEnum name)
        {
            if (value <= 0.0)
            {
                // The enum value names both the message and the parameter. For example, Power = 0
                // throws "The concrete Power must be greater than 0.0" with paramName "Power".
                throw new ArgumentException("The concrete " + name + " must be greater than 0.0", name.ToString());
            }
            return value;
        }

        /// <summary>
        /// Each property below reads the record field directly, and its setter validates through
        /// Positive.
        /// </summary>
        public unsafe double DesignStrength
        {
            get { return m_Concrete->DesignStrength; }
            set { m_Concrete->DesignStrength = Positive(value, ConcreteExceptionEnum.DesignStrength); }
        }

        public unsafe double StrainUltimateLimit
        {
            get { return m_Concrete->StrainUltimateLimit; }
            set { m_Concrete->StrainUltimateLimit = Positive(value, ConcreteExceptionEnum.StrainUltimateLimit); }
        }

        public unsafe double ModulusOfElasticity
        {
            get { return m_Concrete->ModulusOfElasticity; }
            set { m_Concrete->ModulusOfElasticity = Positive(value, ConcreteExceptionEnum.ModulusOfElasticity); }
        }

        public unsafe double EffectiveHeightReductionFactor
        {
            get { return m_Concrete->EffectiveHeightReductionFactor; }
            set { m_Concrete->EffectiveHeightReductionFactor = Positive(value, ConcreteExceptionEnum.EffectiveHeightReductionFactor); }
        }

        public unsafe double StrainRelationChangeOver
        {
            get { return m_Concrete->StrainRelationChangeOver; }
            set { m_Concrete->StrainRelationChangeOver = Positive(value, ConcreteExceptionEnum.StrainRelationChangeOver); }
        }

        public unsafe double StrainFirstRelationChangeOver
        {
            get { return m_Concrete->StrainFirstRelationChangeOver; }
            set { m_Concrete->StrainFirstRelationChangeOver = Positive(value, ConcreteExceptionEnum.StrainFirstRelationChangeOver); }
        }

        public unsafe double StressCoeffAtFirstRelationChangeOver
        {
            get { return m_Concrete->StressCoeffAtFirstRelationChangeOver; }
            set { m_Concrete->StressCoeffAtFirstRelationChangeOver = Positive(value, ConcreteExceptionEnum.StressCoeffAtFirstRelationChangeOver); }
        }

        public unsafe double Power
        {
            get { return m_Concrete->Power; }
            set { m_Concrete->Power = Positive(value, ConcreteExceptionEnum.Power); }
        }

        /// <summary>
        /// Steps run in order: the relation is switched before the parameters are checked. If, say,
        /// modulusOfElasticity is negative, the relation and the two earlier parameters are already
        /// written when the exception is thrown.
        /// </summary>
        public void SetStrainStressModelRectangular(double designStrength, double strainUltimateLimit, double modulusOfElasticity, double effectiveHeightReductionFactor)
        {
            StrainStressModel = StressDiagramType.Rectangular;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
            EffectiveHeightReductionFactor = effectiveHeightReductionFactor;
        }

        /// <summary>
        /// Only three parameters are written here. Fields left over from an earlier relation, such
        /// as Power, stay in the record unchanged.
        /// </summary>
        public void SetStrainStressModelLinear(double designStrength, double strainUltimateLimit, double modulusOfElasticity)
        {
            StrainStressModel = StressDiagramType.Linear;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
        }

        public void SetStrainStressModelParabolicRectangular(double designStrength, double strainUltimateLimit, double modulusOfElasticity, double strainRelationChangeOver)
        {
            StrainStressModel = StressDiagramType.ParabolicRectangular;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
            StrainRelationChangeOver = strainRelationChangeOver;
        }

        public void SetStrainStressModelBiLinear(double designStrength, double strainUltimateLimit, double modulusOfElasticity, double strainRelationChangeOver)
        {
            StrainStressModel = StressDiagramType.Bilinear;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
            StrainRelationChangeOver = strainRelationChangeOver;
        }

        /// <summary>
        /// Stores the BilinearRectangular relation (code 9) along with two change-over strains and
        /// the stress coefficient at the first change-over.
        /// </summary>
        public void SetStrainStressModelTriLinear(double designStrength, double strainUltimateLimit, double modulusOfElasticity, double strainFirstRelationChangeOver, double stressCoeffAtFirstRelationChangeOver, double strainRelationChangeOver)
        {
            StrainStressModel = StressDiagramType.BilinearRectangular;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
            StrainRelationChangeOver = strainRelationChangeOver;
            StrainFirstRelationChangeOver = strainFirstRelationChangeOver;
            StressCoeffAtFirstRelationChangeOver = stressCoeffAtFirstRelationChangeOver;
        }

        public void SetStrainStressModelPowerRectangular(double designStrength, double strainUltimateLimit, double modulusOfElasticity, double strainRelationChangeOver, double power)
        {
            StrainStressModel = StressDiagramType.PowerRectangular;
            DesignStrength = designStrength;
            StrainUltimateLimit = strainUltimateLimit;
            ModulusOfElasticity = modulusOfElasticity;
            StrainRelationChangeOver = strainRelationChangeOver;
            Power = power;
        }

        public unsafe StressDiagramType StrainStressModel
        {
            get
            {
                // Maps the stored integer code back to the enum: 1, 2, 5, 6, 7 and 9 are the only
                // accepted codes.
                switch (m_Concrete->Code)
                {
                    case 1:
                        return StressDiagramType.Rectangular;
                    case 2:
                        return StressDiagramType.Linear;
                    case 5:
                        return StressDiagramType.Bilinear;
                    case 6:
                        return StressDiagramType.ParabolicRectangular;
                    case 7:
                        return StressDiagramType.PowerRectangular;
                    case 9:
                        return StressDiagramType.BilinearRectangular;
                }
                // Any other code, such as 3 or 8, lands here, which is what makes SelfTest fail on
                // a record with an unknown relation.
                throw new ArgumentException("Unsupported stress-strain relation", ConcreteExceptionEnum.StressDiagType.ToString());
            }
            set
            {
                // This is the inverse of the getter's mapping, so a round trip returns the same
                // value, for example Linear → 2 → Linear.
                switch (value)
                {
                    case StressDiagramType.Rectangular:
                        m_Concrete->Code = 1;
                        break;
                    case StressDiagramType.Linear:
                        m_Concrete->Code = 2;
                        break;
                    case StressDiagramType.Bilinear:
                        m_Concrete->Code = 5;
                        break;
                    case StressDiagramType.ParabolicRectangular:
                        m_Concrete->Code = 6;
                        break;
                    case StressDiagramType.PowerRectangular:
                        m_Concrete->Code = 7;
                        break;
                    case StressDiagramType.BilinearRectangular:
                        m_Concrete->Code = 9;
                        break;
                    default:
                        // An enum value outside the six cases throws before anything is written,
                        // so the previous code stays in the record.
                        throw new ArgumentException("Unsupported stress-strain relation", ConcreteExceptionEnum.StressDiagType.ToString());
                }
            }
        }

        /// <summary>
        /// Only a call with disposing true frees the record. A false call does nothing.
        /// </summary>
        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Frees the record if it is owned and not yet freed. A wrapper from the internal
        /// constructor is left untouched.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
