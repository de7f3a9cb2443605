/*
 * Plain insert, update, delete and read of WDM_FAX_SETTINGS rows keyed by ID, each holding a fax
 * device's IP, name and department.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class FaxSettings
    {
        private readonly DBHelper oDB = new DBHelper();

        public void Insert(string sIP, string sName, string sDepartment, string sCreatedBy)
        {
            oDB.nExecute("INSERT INTO WDM_FAX_SETTINGS (IP, NAME, DEPARTMENT, CREATED_BY) VALUES (:IP, :NAME, :DEPARTMENT, :CREATED_BY)",
                "IP", sIP, "NAME", sName, "DEPARTMENT", sDepartment, "CREATED_BY", sCreatedBy);
        }

        public void Update(int nID, string sIP, string sName, string sDepartment)
        {
            oDB.nExecute("UPDATE WDM_FAX_SETTINGS SET IP = :IP, NAME = :NAME, DEPARTMENT = :DEPARTMENT WHERE ID = :ID",
                "ID", nID, "IP", sIP, "NAME", sName, "DEPARTMENT", sDepartment);
        }

        public void Delete(int nID)
        {
            // An unknown ID deletes nothing and raises no error here.
            oDB.nExecute("DELETE FROM WDM_FAX_SETTINGS WHERE ID = :ID", "ID", nID);
        }

        public DataTable GetAllFaxes()
        {
            // Every fax setting is returned in ID order.
            return oDB.dtFill("SELECT * FROM WDM_FAX_SETTINGS ORDER BY ID");
        }

        public DataTable GetOneFax(int nID)
        {
            return oDB.dtFill("SELECT * FROM WDM_FAX_SETTINGS WHERE ID = :ID", "ID", nID);
        }
    }
}
