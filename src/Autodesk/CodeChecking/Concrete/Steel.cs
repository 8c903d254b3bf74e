/*
 * Wraps a native steel record of 40 bytes whose only exposed parameter is the modulus of
 * elasticity. RCSolver.SetSteel calls SelfTest and then passes getSteel's pointer to the section.
 * StrainToStress evaluates the native stress function on this record. A wrapper made from a
 * solver-owned pointer starts marked disposed, so it never frees that record.
 */
using System;

namespace Autodesk.CodeChecking.Concrete
{
    public partial class Steel:IRCSolverMember, IDisposable
    {
        private bool m_bIsDisposed;
        private unsafe RcUtils.STEEL* m_Steel;

        /// <summary>
        /// A new steel has a modulus of elasticity of 0.
        /// </summary>
        public unsafe Steel()
        {
            // The 40-byte size must match the size passed to Module1.delete in ReleaseNative.
            m_Steel = (RcUtils.STEEL*)Module1.@new(40ul);
        }

        /// <summary>
        /// Wraps a record the solver owns; disposing this wrapper frees nothing.
        /// </summary>
        internal unsafe Steel(RcUtils.STEEL* steel)
        {
            m_Steel = steel;
            // Marking the wrapper disposed means ReleaseNative never frees a record the section
            // owns.
            m_bIsDisposed = true;
        }

        internal override void SelfTest()
        {
            // Only the modulus is checked, and it must be above 0.0.
            if (ModulusOfElasticity <= 0.0)
            {
                throw new ArgumentException("The steel modulus of elasticity must be greater than 0.0", SteelExceptionEnum.ModulusOfElasticity.ToString());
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
                Module1.delete(m_Steel, 40ul);
            }
        }

        internal unsafe RcUtils.STEEL* getSteel()
        {
            return this.m_Steel;
        }

        public unsafe double ModulusOfElasticity
        {
            get
            {
                return m_Steel->ModulusOfElasticity;
            }
            set
            {
                // Rejects values at or below 0.0 before anything is written, so the record keeps
                // its previous modulus.
                if (value <= 0.0)
                {
                    throw new ArgumentException("The concrete modulus of elasticity (Young modulus) must greater than 0.0", SteelExceptionEnum.ModulusOfElasticity.ToString());
                }
                m_Steel->ModulusOfElasticity = value;
            }
        }

        private unsafe double StrainToStress(double Strain)
        {
            // The native call receives this record's pointer, so the result depends on the current
            // modulus.
            return Module1.SteelStress(Strain, m_Steel);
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
