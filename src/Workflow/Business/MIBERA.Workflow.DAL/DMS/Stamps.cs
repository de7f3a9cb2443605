/*
 * Reads and writes an employee's stamp rows in WDM_STAMPS, keyed by SERIAL, and removes an
 * employee's HRS_SIGNATURES rows. Employee IDs and serials arrive as strings and are cast to
 * integers inside the SQL, so a non-numeric string fails in the database, not in C#.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // The Get methods fill the caller's table.
    public class Stamps
    {
        private readonly DBHelper oDB = new DBHelper();

        /// <summary>
        /// Rows come back in SERIAL order and are merged into dt, so any rows the caller already
        /// holds stay in it.
        /// </summary>
        public void GetStamps(DataTable dt, string sEmpID)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_STAMPS WHERE EMP_ID = CAST(:E AS INTEGER) ORDER BY SERIAL", "E", sEmpID));
        }

        public void InsertStamp(string sStampName, string sStampPath, string sEmpID)
        {
            oDB.nExecute("INSERT INTO WDM_STAMPS (STAMP_NAME, STAMP_PATH, EMP_ID) VALUES (:N, :P, CAST(:E AS INTEGER))", "N", sStampName, "P", sStampPath, "E", sEmpID);
        }

        public void GetStampInfo(DataTable dt, string sSerial)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_STAMPS WHERE SERIAL = CAST(:S AS INTEGER)", "S", sSerial));
        }

        public void UpdateStamp(string sSerial, string sStampName)
        {
            oDB.nExecute("UPDATE WDM_STAMPS SET STAMP_NAME = :N WHERE SERIAL = CAST(:S AS INTEGER)", "S", sSerial, "N", sStampName);
        }

        public void DeleteStamp(string sSerial)
        {
            oDB.nExecute("DELETE FROM WDM_STAMPS WHERE SERIAL = CAST(:S AS INTEGER)", "S", sSerial);
        }

        public void DeleteSignature(string sEmployeeID)
        {
            oDB.nExecute("DELETE FROM HRS_SIGNATURES WHERE EMP_ID = CAST(:E AS INTEGER)", "E", sEmployeeID);
        }
    }
}
