/*
 * Writes WFL_FORMS rows and their WFL_FORM_TABS, and deletes a form together with its tabs and its
 * WFL_FORM_GROUPS rows. Most methods run on the class's own DBHelper; deleteForm alone builds a
 * helper around the caller's transaction, so its three deletes commit or roll back with the
 * caller's other work.
 */
using System;
using System.Data.OracleClient;

namespace Mibera.WorkFlow.DAL.FormBuilder
{
    public class FormControls
    {
        private readonly DBHelper oDB = new DBHelper();

        #region Forms

        public void addForm(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url, string iconPath)
        {
            // The caller supplies the form ID; none is generated here.
            oDB.nExecute("INSERT INTO WFL_FORMS (ID, NAME, NAME2, DESCRIPTION, CREATED_BY, LANG, URL, ICON_PATH) " +
                "VALUES (:ID, :NAME, :NAME2, :DESCRIPTION, :CREATED_BY, :LANG, :URL, :ICON_PATH)",
                "ID", FormID, "NAME", Name, "NAME2", Name2, "DESCRIPTION", Description, "CREATED_BY", CreatedBy, "LANG", nLang, "URL", url, "ICON_PATH", iconPath);
        }

        public void updateForm(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url, string iconPath)
        {
            // The CreatedBy argument is written to MODIFIED_BY, CREATED_BY keeps its old value,
            // and the database clock stamps MODIFICATION_DATE.
            oDB.nExecute("UPDATE WFL_FORMS SET NAME = :NAME, NAME2 = :NAME2, DESCRIPTION = :DESCRIPTION, MODIFIED_BY = :MODIFIED_BY, " +
                "MODIFICATION_DATE = now(), LANG = :LANG, URL = :URL, ICON_PATH = :ICON_PATH WHERE ID = :ID",
                "ID", FormID, "NAME", Name, "NAME2", Name2, "DESCRIPTION", Description, "MODIFIED_BY", CreatedBy, "LANG", nLang, "URL", url, "ICON_PATH", iconPath);
        }

        // the form, its tabs and its groups go on the caller's transaction
        public void deleteForm(string code, OracleTransaction transaction)
        {
            DBHelper oTrans = new DBHelper(transaction);
            // A non-numeric code makes Convert.ToInt32 throw FormatException before any delete
            // runs; a null code becomes 0.
            int nID = Convert.ToInt32(code);
            // Tabs and groups go before the form row, so any references they hold to the form are
            // already gone when it is deleted.
            oTrans.nExecute("DELETE FROM WFL_FORM_TABS WHERE FORM_ID = :ID", "ID", nID);
            oTrans.nExecute("DELETE FROM WFL_FORM_GROUPS WHERE FORM_ID = :ID", "ID", nID);
            oTrans.nExecute("DELETE FROM WFL_FORMS WHERE ID = :ID", "ID", nID);
        }

        public void UpdateFormIcon(int formID, string iconPath)
        {
            oDB.nExecute("UPDATE WFL_FORMS SET ICON_PATH = :ICON_PATH WHERE ID = :ID", "ID", formID, "ICON_PATH", iconPath);
        }

        // the form's page URL
        public string GetFormPath(int FormID)
        {
            return (string)oDB.oScalar("SELECT URL FROM WFL_FORMS WHERE ID = :ID", "ID", FormID);
        }

        #endregion

        #region Tabs

        public void addTab(int formCode, string tabName, string userName)
        {
            oDB.nExecute("INSERT INTO WFL_FORM_TABS (FORM_ID, NAME, CREATED_BY) VALUES (:FORM_ID, :NAME, :CREATED_BY)",
                "FORM_ID", formCode, "NAME", tabName, "CREATED_BY", userName);
        }

        public void updateTab(int tabCode, int formCode, string tabName, string userName)
        {
            // Matching on FORM_ID as well means a tab ID paired with another form's ID updates
            // nothing; deleteTab below follows the same rule.
            oDB.nExecute("UPDATE WFL_FORM_TABS SET NAME = :NAME, MODIFIED_BY = :MODIFIED_BY, MODIFICATION_DATE = now() WHERE ID = :ID AND FORM_ID = :FORM_ID",
                "ID", tabCode, "FORM_ID", formCode, "NAME", tabName, "MODIFIED_BY", userName);
        }

        public void deleteTab(int tabCode, int formCode)
        {
            oDB.nExecute("DELETE FROM WFL_FORM_TABS WHERE ID = :ID AND FORM_ID = :FORM_ID", "ID", tabCode, "FORM_ID", formCode);
        }

        #endregion
    }
}
