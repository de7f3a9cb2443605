/*
 * Reads and maintains WDM_CONTACTS and resolves contacts to the fax numbers or email addresses
 * used for sending. sHas is the shared test for whether a contact has an address of a given send
 * type. The search, the address lookup and the filter all use it. DeleteContact can run on a
 * second DBHelper built with true, and CloseConnection closes that one.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // A fax number of 0 is none.
    public class Contacts
    {
        private readonly DBHelper oDB = new DBHelper();
        private readonly DBHelper oDBOpen = new DBHelper(true);

        // has an address of send type :T (1 fax, 2 email)
        private const string sHas = "((:T = 1 AND FAX_NO IS NOT NULL) OR (:T = 2 AND COALESCE(EMAIL, '') <> ''))";

        // empty or 0 filters and other send types match all
        public DataTable GetContacts(string sName, string sEmail, int nFaxNo, int nSendByType)
        {
            // Example: ("", "", 0, 1) passes the name and email tests because they are empty and
            // the fax test because it is 0. It then keeps only contacts whose FAX_NO is not null.
            return oDB.dtFill("SELECT * FROM WDM_CONTACTS WHERE (COALESCE(:N, '') = '' OR NAME ILIKE '%' || :N || '%') AND (COALESCE(:E, '') = '' " +
                "OR EMAIL ILIKE '%' || :E || '%') AND (:F <= 0 OR FAX_NO = :F) AND (:T NOT IN (1, 2) OR " + sHas + ") ORDER BY NAME, ID",
                "N", sName, "E", sEmail, "F", nFaxNo, "T", nSendByType);
        }

        public DataTable GetContact(int nContactID)
        {
            return oDB.dtFill("SELECT * FROM WDM_CONTACTS WHERE ID = :ID", "ID", nContactID);
        }

        public void AddContact(string sName, string sEmail, decimal nFaxNo, string sDescription, string sCreatedBy)
        {
            // NULLIF stores a fax number of 0 as NULL, which is what makes sHas treat it as no
            // fax.
            oDB.nExecute("INSERT INTO WDM_CONTACTS (NAME, EMAIL, FAX_NO, DESCRIPTION, CREATED_BY) VALUES (:N, :E, NULLIF(:F, 0), :DE, :BY)",
                "N", sName, "E", sEmail, "F", nFaxNo, "DE", sDescription, "BY", sCreatedBy);
        }

        public void ContactExists(string sEmail, decimal nFaxNo, out bool bEmail, out bool bFax)
        {
            // The two EXISTS tests always produce exactly one row of two booleans, so Rows[0] is
            // present even for an empty table. Email is compared case-insensitively. A fax of 0
            // matches nothing, since zeros are stored as NULL.
            DataRow dr = oDB.dtFill("SELECT EXISTS (SELECT 1 FROM WDM_CONTACTS WHERE lower(EMAIL) = lower(:E)) AS E, " +
                "EXISTS (SELECT 1 FROM WDM_CONTACTS WHERE FAX_NO = :F) AS F", "E", sEmail, "F", nFaxNo).Rows[0];
            bEmail = (bool)dr["E"];
            bFax = (bool)dr["F"];
        }

        public void UpdateContact(int nContactID, string sName, string sEmail, long nFaxNo, string sDescription)
        {
            // A fax number of 0 clears FAX_NO to NULL, as it does on insert.
            oDB.nExecute("UPDATE WDM_CONTACTS SET NAME = :N, EMAIL = :E, FAX_NO = NULLIF(:F, 0), DESCRIPTION = :DE WHERE ID = :ID",
                "ID", nContactID, "N", sName, "E", sEmail, "F", nFaxNo, "DE", sDescription);
        }

        // keepConnectionOpen: one connection until CloseConnection()
        public void DeleteContact(int nContactID, bool keepConnectionOpen)
        {
            (keepConnectionOpen ? oDBOpen : oDB).nExecute("DELETE FROM WDM_CONTACTS WHERE ID = :ID", "ID", nContactID);
        }

        public void CloseConnection()
        {
            oDBOpen.CloseConnection();
        }

        // the fax numbers or emails of the contacts (comma list of IDs), joined by ';'
        public string GetContactsSendAddres(string sContactIDs, SendType sendType)
        {
            // A type of 1 joins fax numbers as text, and any other type joins emails. Contacts
            // without that address are dropped, and the aggregate is NULL when none remain.
            // Example: IDs "3,5" by email, where 5 has no email, gives contact 3's address alone.
            return (string)oDB.oScalar("SELECT string_agg(CASE :T WHEN 1 THEN CAST(FAX_NO AS TEXT) ELSE EMAIL END, ';' ORDER BY ID) FROM WDM_CONTACTS " +
                "WHERE ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[])) AND " + sHas, "IDS", sContactIDs, "T", (int)sendType);
        }

        // the IDs (comma list) of those with an address of the send type
        public string FilterContacts(int[] nContactIDs, SendType sendType)
        {
            // The int array is bound whole for ANY, and the result lists the qualifying IDs in
            // ascending order.
            return (string)oDB.oScalar("SELECT string_agg(CAST(ID AS TEXT), ',' ORDER BY ID) FROM WDM_CONTACTS WHERE ID = ANY(:IDS) AND " + sHas,
                "IDS", nContactIDs, "T", (int)sendType);
        }
    }
}
