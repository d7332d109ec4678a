/*
 * Persists application state in a LiteDB file named by the connection string given to the
 * constructor. Each public method opens its own database, does one job and disposes it in a
 * finally block, so no connection stays open between calls. Single-record settings are upserted as
 * the first document of their collection, while test results and credit entries are appended.
 * Errors are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using LiteDB;
using Ixrora;

internal class DatabaseRepository
{
    // Database connection string
    string connectionstring;

    // Constructor
    public DatabaseRepository(string datoSQLite)
    {
        connectionstring = datoSQLite;
    }

    /// <summary>
    /// Returns true once the serial is stored, or false if any step threw, after logging the
    /// message.
    /// </summary>
    public bool SaveSerial(string serial)
    {
        bool result;
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);
            var ids = db.GetCollection<Identity>(StringResources.LookupString(8334), BsonAutoId.Int32);
            
            // An empty collection gets a new document stamped with the current local time;
            // otherwise only the serial changes, so the first stored time is kept.
            if (!ids.Query().Exists())
            {
                ids.Insert(new Identity { serial = serial, currdatetime = DateTime.Now });
            }
            else
            {
                // All documents are loaded and written back, but only the first one changes; any
                // extra documents keep their old serial.
                List<Identity> id = ids.Query().ToList();
                id[0].serial = serial;

                ids.Update(id);
            }
            result = true;
        }
        catch (Exception e)
        {
            result = false;
            LoggingSetup.LogError(StringResources.LookupString(8325) + e.Message);
        }
        finally
        {
            // Null-conditional because the LiteDatabase constructor may throw before db is
            // assigned.
            db?.Dispose();
        }
        return result;
    }

    /// <summary>
    /// Same upsert as SaveSerial, but failures are only logged and the caller gets no result.
    /// </summary>
    public void SaveLastPump(string lastpump)
    {
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);
            var lps = db.GetCollection<Lastpump>(StringResources.LookupString(8561), BsonAutoId.Int32);

            if (!lps.Query().Exists())
            {
                // Insert new pump
                lps.Insert(new Lastpump { lastpump = lastpump});
            }
            else
            {
                List<Lastpump> lp = lps.Query().ToList();
                lp[0].lastpump = lastpump;
                lps.Update(lp);
            }
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8554) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
    }

    /// <summary>
    /// Returns an empty string both when the collection has no document and when reading fails, so
    /// callers can't tell the two apart.
    /// </summary>
    public string GetLastPump()
    {
        string code = "";
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);

            // Get a collection (or create, if doesn't exist)
            var lps = db.GetCollection<Lastpump>(StringResources.LookupString(8551), BsonAutoId.Int32);
            if (lps.Query().Exists())
            {
                code = lps.Query().ToList()[0].lastpump;
            }
            else
            {
                code = "";
            }
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8528) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
        return code;
    }

    /// <summary>
    /// Copies LicenseChecker's expiry date and machine id as they are at the moment of the call;
    /// later changes to them are not stored until this runs again.
    /// </summary>
    public void SaveLicenseExpiry()
    {
        LiteDatabase db = null;

        try
        {
            db = new LiteDatabase(connectionstring);
            // With no name given, LiteDB names the collection after the type, DataExpLicense.
            var license = db.GetCollection<DataExpLicense>();

            if (!license.Query().Exists())
            {
                license.Insert(new DataExpLicense
                {
                    ExpdateTime = LicenseChecker.ExpirationDate,
                    id_device = LicenseChecker.MachineId
                });
            }
            else
            {
                List<DataExpLicense> licen = license.Query().ToList();
                licen[0].id_device = LicenseChecker.MachineId;
                licen[0].ExpdateTime = LicenseChecker.ExpirationDate;
                license.Update(licen);
            }
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8525) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
    }

    /// <summary>
    /// Inserts items one at a time with no transaction, so if one insert throws, items before it
    /// stay stored and the rest are skipped.
    /// </summary>
    public void InsertInjectorItems(List<InjectorItems> injectorList)
    {
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);

            var injectors = db.GetCollection<InjectorItems>();
            foreach (var item in injectorList)
            {
                // An int Id left at zero is assigned by LiteDB during insert.
                injectors.Insert(item);
            }
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8511) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
    }

    /// <summary>
    /// Stores pump results and fails the same way: earlier items stay stored.
    /// </summary>
    public void InsertPumpItems(List<PumpItems> pumpList)
    {
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);

            var pumps = db.GetCollection<PumpItems>();
            foreach (var item in pumpList)
            {
                pumps.Insert(item);
            }
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8487) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
    }

    /// <summary>
    /// Appends one credit entry per call and never updates existing ones.
    /// </summary>
    public void InsertCreditData(CreditDataItems _creditDataItems)
    {
        LiteDatabase db = null;
        try
        {
            db = new LiteDatabase(connectionstring);
            var visits = db.GetCollection<CreditDataItems>();
            visits.Insert(_creditDataItems);
        }
        catch (Exception e)
        {
            LoggingSetup.LogError(StringResources.LookupString(8459) + e.Message);
        }
        finally
        {
            db?.Dispose();
        }
    }
}
