/*
 * Plain value structs carrying measurement data: a target record holding three lists of pressure,
 * time and quantity samples, a correction record with the same layout, a set of per-stage flow
 * readings, and a result with a pass flag, reason byte, value and code.
 */
namespace Ixrora
{
    #region trgdata

    /// <summary>
    /// As a struct, a copy shares the same three list objects with the original.
    /// </summary>
    public struct trgdata
    {
        public int                   ReturnTime;
        public float                 XValueAt0;
        public float                 XValueAt50;
        /// <summary>
        /// These lists stay null in a default instance until assigned.
        /// </summary>
        public System.Collections.Generic.List<civdata> data800;
        public System.Collections.Generic.List<civdata> data1600;
        public System.Collections.Generic.List<civdata> data2000;
    }

    #endregion
        
    #region civData

    public struct civdata
    {
        public int   press;
        public float ElapsedTime;
        public float InjectedQuantity;
    }

    #endregion

    #region civcorr

    /// <summary>
    /// Identical fields to civdata, yet a distinct type, so no implicit conversion exists.
    /// </summary>
    public struct civcorr
    {
        public int   press;
        public float ElapsedTime;
        public float InjectedQuantity;
    }

    #endregion

    #region civFAM

    public struct civfam
    {
        public float Flow1AtP3;
        public float Flow2AtP3;
        public float Flow3AtP3;
        public float Flow4AtP3;
        public float DeltaFlowP3;
        public float Flow1AtP4;
        public float Flow2AtP4;
        public float Flow3AtP4;
        public float Flow4AtP4;
        public float SLQminP4;
        public float SlopeFlowMaxP4;
        public float FlowLowPoint;
        public float Flow1AtP5;
        public float Flow2AtP5;
        public float Flow3AtP5;
        public float Flow4AtP5;
        public float SLQminP5;
        public float SlopeFlowMaxP5;
        public int   StageFour;
        public int   StageFive;
    }

    #endregion

    #region c_result

    public struct c_result
    {
        public bool result;
        public byte reason;
        public int  rt_value;
        public string code;
    }

    #endregion
}
