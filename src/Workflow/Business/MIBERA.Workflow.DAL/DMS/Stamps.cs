using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // Stamps are found by their serial; the Get methods fill the caller's table.
    public class Stamps
    {
        private readonly DBHelper oDB = new DBHelper();

        public void GetStamps(DataTable dt, string sEmpID)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_STAMPS WHERE EMP_ID = CAST(:EMP_ID AS INTEGER) ORDER BY SERIAL", "EMP_ID", sEmpID));
        }

        public void InsertStamp(string sStampName, string sStampPath, string sEmpID)
        {
            oDB.nExecute("INSERT INTO WDM_STAMPS (STAMP_NAME, STAMP_PATH, EMP_ID) VALUES (:STAMP_NAME, :STAMP_PATH, CAST(:EMP_ID AS INTEGER))",
                "STAMP_NAME", sStampName, "STAMP_PATH", sStampPath, "EMP_ID", sEmpID);
        }

        public void GetStampInfo(DataTable dt, string sSerial)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_STAMPS WHERE SERIAL = CAST(:SERIAL AS INTEGER)", "SERIAL", sSerial));
        }

        public void UpdateStamp(string sSerial, string sStampName)
        {
            oDB.nExecute("UPDATE WDM_STAMPS SET STAMP_NAME = :STAMP_NAME WHERE SERIAL = CAST(:SERIAL AS INTEGER)", "SERIAL", sSerial, "STAMP_NAME", sStampName);
        }

        public void DeleteStamp(string sSerial)
        {
            oDB.nExecute("DELETE FROM WDM_STAMPS WHERE SERIAL = CAST(:SERIAL AS INTEGER)", "SERIAL", sSerial);
        }

        public void DeleteSignature(string sEmployeeID)
        {
            oDB.nExecute("DELETE FROM WDM_SIGNATURES WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)", "EMP_ID", sEmployeeID);
        }
    }
}
