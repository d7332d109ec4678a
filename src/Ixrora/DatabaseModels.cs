/*
 * Plain record types that DatabaseRepository reads and writes through LiteDB. InjectorItems and
 * PumpItems each hold one test-result row with an int Id, while Identity, Lastpump, DataExpLicense
 * and CreditDataItems use an ObjectId Id.
 */
using System;
using LiteDB;

namespace Ixrora
{
    // Models ------
    public class InjectorItems
    {
        /// <summary>
        /// A zero value is filled in by LiteDB when the item is inserted.
        /// </summary>
        public int Id { get; set; }
        public string Manufacturer { get; set; }
        public string injector_code { get; set; }
        /// <summary>
        /// DatabaseRepository never sets this; it stores whatever time the item already carries.
        /// </summary>
        public DateTime currdatetime { get; set; } 
        public byte channel { get; set; }
        public string testName { get; set; }
        public string data { get; set; }
        public string result { get; set; }
        public float data_result { get; set; }
        public float correction { get; set; }
        public string newcode { get; set; }
        public int time_correction { get; set; }
        public int response_time { get; set; }
        public float inj_temp { get; set; }
        public float tank_temp { get; set; }
    }

    /// <summary>
    /// InsertPumpItems stores one document of this type per list entry.
    /// </summary>
    public class PumpItems 
    {
        public int Id { get; set; }
        public string Manufacturer { get; set; }
        public DateTime currdatetime { get; set; }
        public string pump_code { get; set; }
        public string testName { get; set; }
        public byte testPhase { get; set; }
        public string data { get; set; }
        public string result { get; set; }
        public float data_result { get; set; }
        public double ntc_temp { get; set; }
    }

    /// <summary>
    /// Kept as a single document; after the first insert SaveSerial changes only serial.
    /// </summary>
    public class Identity
    {
        public ObjectId Id { get; set; }
        public DateTime currdatetime { get; set; }
        public string serial { get; set; }
    }

    public class Lastpump
    {
        public ObjectId Id { get; set; }
        public string lastpump { get; set; }
    }

    public class DataExpLicense
    {
        public ObjectId Id { get; set; }
        public DateTime ExpdateTime { get; set; }
        public string id_device { get; set; }
    }

    /// <summary>
    /// Each InsertCreditData call adds a new document of this type.
    /// </summary>
    public class CreditDataItems
    {
        public ObjectId Id { get; set; }
        public DateTime datetime { get; set; }
        public int credits { get; set; }
    }
}
