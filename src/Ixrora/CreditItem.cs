using System;

namespace Ixrora
{
    /// <summary>
    /// Credit data structure
    /// </summary>
    public class CreditItem
    {
        #region Var
        /// <summary>
        /// Unset, the numbers stay 0 and Date_item stays DateTime.MinValue.
        /// </summary>
        public int ID_credit;
        public DateTime Date_item;
        public string Serial;       // sn codificatore
        public int id_build;        // tipo di build
        public int credits;         // numero di crediti da scalare
        #endregion
    }
}
