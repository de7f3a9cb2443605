using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // A fax number of 0 is none.
    public class Contacts
    {
        private readonly DBHelper oDB = new DBHelper();
        private readonly DBHelper oDBOpen = new DBHelper(true);

        // the contact has an address of the send type (1 fax, 2 email)
        private const string sHasAddress = "((:SEND_TYPE = 1 AND FAX_NO IS NOT NULL) OR (:SEND_TYPE = 2 AND COALESCE(EMAIL, '') <> ''))";

        // empty or 0 filters and other send types match all
        public DataTable GetContacts(string sName, string sEmail, int nFaxNo, int nSendByType)
        {
            return oDB.dtFill("SELECT * FROM WDM_CONTACTS WHERE (COALESCE(:NAME, '') = '' OR NAME ILIKE '%' || :NAME || '%') " +
                "AND (COALESCE(:EMAIL, '') = '' OR EMAIL ILIKE '%' || :EMAIL || '%') AND (:FAX_NO <= 0 OR FAX_NO = :FAX_NO) " +
                "AND (:SEND_TYPE NOT IN (1, 2) OR " + sHasAddress + ") ORDER BY NAME, ID",
                "NAME", sName, "EMAIL", sEmail, "FAX_NO", nFaxNo, "SEND_TYPE", nSendByType);
        }

        public DataTable GetContact(int nContactID)
        {
            return oDB.dtFill("SELECT * FROM WDM_CONTACTS WHERE ID = :ID", "ID", nContactID);
        }

        public void AddContact(string sName, string sEmail, decimal nFaxNo, string sDescription, string sCreatedBy)
        {
            oDB.nExecute("INSERT INTO WDM_CONTACTS (NAME, EMAIL, FAX_NO, DESCRIPTION, CREATED_BY) VALUES (:NAME, :EMAIL, NULLIF(:FAX_NO, 0), :DESCRIPTION, :CREATED_BY)",
                "NAME", sName, "EMAIL", sEmail, "FAX_NO", nFaxNo, "DESCRIPTION", sDescription, "CREATED_BY", sCreatedBy);
        }

        public void ContactExists(string sEmail, decimal nFaxNo, out bool bEmail, out bool bFax)
        {
            DataRow dr = oDB.dtFill("SELECT EXISTS (SELECT 1 FROM WDM_CONTACTS WHERE lower(EMAIL) = lower(:EMAIL)) AS B_EMAIL, " +
                "EXISTS (SELECT 1 FROM WDM_CONTACTS WHERE FAX_NO = NULLIF(:FAX_NO, 0)) AS B_FAX", "EMAIL", sEmail, "FAX_NO", nFaxNo).Rows[0];
            bEmail = (bool)dr["B_EMAIL"];
            bFax = (bool)dr["B_FAX"];
        }

        public void UpdateContact(int nContactID, string sName, string sEmail, long nFaxNo, string sDescription)
        {
            oDB.nExecute("UPDATE WDM_CONTACTS SET NAME = :NAME, EMAIL = :EMAIL, FAX_NO = NULLIF(:FAX_NO, 0), DESCRIPTION = :DESCRIPTION WHERE ID = :ID",
                "ID", nContactID, "NAME", sName, "EMAIL", sEmail, "FAX_NO", nFaxNo, "DESCRIPTION", sDescription);
        }

        // keepConnectionOpen: one connection for many deletes, until CloseConnection()
        public void DeleteContact(int nContactID, bool keepConnectionOpen)
        {
            (keepConnectionOpen ? oDBOpen : oDB).nExecute("DELETE FROM WDM_CONTACTS WHERE ID = :ID", "ID", nContactID);
        }

        public void CloseConnection()
        {
            oDBOpen.CloseConnection();
        }

        // the fax numbers or emails of the contacts (comma list of IDs), separated by ';'
        public string GetContactsSendAddres(string sContactIDs, SendType sendType)
        {
            return (string)oDB.oScalar("SELECT string_agg(CASE :SEND_TYPE WHEN 1 THEN CAST(FAX_NO AS TEXT) ELSE EMAIL END, ';' ORDER BY ID) FROM WDM_CONTACTS " +
                "WHERE ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[])) AND " + sHasAddress, "IDS", sContactIDs, "SEND_TYPE", (int)sendType);
        }

        // the IDs (comma list) of the contacts that have an address of the send type
        public string FilterContacts(int[] nContactIDs, SendType sendType)
        {
            return (string)oDB.oScalar("SELECT string_agg(CAST(ID AS TEXT), ',' ORDER BY ID) FROM WDM_CONTACTS WHERE ID = ANY(:IDS) AND " + sHasAddress,
                "IDS", nContactIDs, "SEND_TYPE", (int)sendType);
        }
    }
}
