using System;

namespace Ixrora
{
    /// <summary>
    /// Contain license data
    /// </summary>
    public class DataLicense
    {
        #region PULIC VARIABLE


        /// <summary>
        /// These are public fields, not properties. Code that binds or reflects on properties will
        /// not see them.
        /// </summary>
        public string Code;
        public string id;
        public string SWName;
        public DateTime ExipedDateLic;

        /// <summary>
        /// Not set by either constructor, so it stays DateTime.MinValue until assigned.
        /// </summary>
        public DateTime DateLockProgram;

        public string CoderSN;
        public DateTime ExiredDateCoder;

        public string QRcoderSN;
        public DateTime ExiredDateQRCoder;

        public string IICcoderSN;
        public DateTime ExiredDateIICCoder;

        public string IQAcoderSN;
        public DateTime ExiredDateIQACoder;

        public string ISAcoderSN;
        public DateTime ExiredDateISACoder;

        public string RFUcoderSN;
        public DateTime ExiredDateRFUCoder;

        public string num_parameter;

        /// <summary>
        /// Null after the parameterless constructor, "1" after the full one.
        /// </summary>
        public string revision;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Leaves strings and revision null and every date at DateTime.MinValue.
        /// </summary>
        public DataLicense()
        {

        }

        /// <summary>
        /// Construct the data object
        /// </summary>
        /// <param name="id">ID univoco del programma: stringa di 6 cifre esadecimali</param>  
        /// <param name="SWName">SW name</param>  
        /// <param name="ExipedDateLic">Data di scandenza della licenza SW</param>  
        /// <param name="CoderSN">Matricola del codificatore IIC</param>  
        /// <param name="ExiredDateCoder">Data di scadenza della licenza Coder</param>  
        /// <param name="QRcoderSN">Matricola del codificatore QR</param>  
        /// <param name="ExiredDateQRCoder">Data di scadenza della licenza coder QR</param>  
        /// <param name="IICcoderSN">Matricola del codificatore IIC</param>          
        /// <param name="ExiredDateIICCoder">Data di scadenza della licenza coder IIC</param>  
        /// <param name="IQAcoderSN">Break identifier sn del codificatore IQA</param>  
        /// <param name="ExiredDateIQACoder">Data di scadenza della licenza codificatore IQA</param>  
        /// <param name="ISAcoderSN">Matricola del codificatore ISA</param>  
        /// <param name="ExiredDateISACoder">Data di scadenza della licenza del coder ISA</param>  
        /// <param name="RFUcoderSN">Matricola del codificatore RFU</param>  
        /// <param name="ExiredDateRFUCoder">Data di scadenza della licenza coder RFU</param>  
        /// <param name="num_parameter">Parametro per ulteriori abilitazioni</param>  
        public DataLicense(string Code, string id, string SWName, DateTime ExipedDateLic, string CoderSN, DateTime ExiredDateCoder, string QRcoderSN, DateTime ExiredDateQRCoder, string IICcoderSN, DateTime ExiredDateIICCoder, string IQAcoderSN, DateTime ExiredDateIQACoder, string ISAcoderSN, DateTime ExiredDateISACoder, string RFUcoderSN, DateTime ExiredDateRFUCoder, string num_parameter)
        {
            // Code is stored as given. Nothing here checks that it or id is non-empty.
            this.Code = Code;
            this.id = id;
            this.SWName = SWName;
            this.ExipedDateLic = ExipedDateLic;
            this.CoderSN = CoderSN;
            this.ExiredDateCoder = ExiredDateCoder;
            this.QRcoderSN = QRcoderSN;
            this.ExiredDateQRCoder = ExiredDateQRCoder;
            this.IICcoderSN = IICcoderSN;
            this.ExiredDateIICCoder = ExiredDateIICCoder;
            this.IQAcoderSN = IQAcoderSN;
            this.ExiredDateIQACoder = ExiredDateIQACoder;
            this.ISAcoderSN = ISAcoderSN;
            this.ExiredDateISACoder = ExiredDateISACoder;
            this.RFUcoderSN = RFUcoderSN;
            this.ExiredDateRFUCoder = ExiredDateRFUCoder;
            this.num_parameter = num_parameter;
            // The only place revision is given a value. It does not come from a parameter.
            revision = "1";
        }

        #endregion
    }
}
