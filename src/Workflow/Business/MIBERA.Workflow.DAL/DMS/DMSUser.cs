/*
 * Loads a DMS user's stamps, signature and names, each query keyed by the UserID property.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // A DMS user: UserID is the employee's ID (WFL_EMPLOYEES).
    public class DMSUser
    {
        private readonly DBHelper oDB = new DBHelper();

        /// <summary>
        /// Must be set before any query; the parameterless constructor leaves it at 0, which the
        /// queries use as is.
        /// </summary>
        public long UserID { get; set; }
        public string Username { get; set; }

        public DMSUser()
        {
        }

        public DMSUser(long nUserID, string sUserName)
        {
            UserID = nUserID;
            Username = sUserName;
        }

        public DataTable getUserStamps()
        {
            // Stamps are returned ordered by SERIAL.
            return oDB.dtFill("SELECT * FROM WDM_STAMPS WHERE EMP_ID = :EMP_ID ORDER BY SERIAL", "EMP_ID", UserID);
        }

        public DataTable getUserSignature()
        {
            return oDB.dtFill("SELECT * FROM HRS_SIGNATURES WHERE EMP_ID = :EMP_ID", "EMP_ID", UserID);
        }

        public DataTable GetUserName()
        {
            return oDB.dtFill("SELECT FULL_NAME AS NAME, FULL_NAME2 AS NAME2 FROM WFL_EMPLOYEES WHERE ID = :ID", "ID", UserID);
        }
    }
}
