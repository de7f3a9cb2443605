/*
 * Business-layer front for form-builder forms and tabs, forwarding most calls to one data-layer
 * FormControls object. Creating a form also adds its first tab. Deleting a tab also removes the
 * form's groups through MenuForms. Deleting a form runs inside an Oracle transaction opened here.
 */
using System;
using System.Data.OracleClient;
using System.Web; 
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MIBERA.Workflow.Configuration;
using Mibera.WorkFlow.BLL.MenuBuilder;

namespace Mibera.WorkFlow.BLL.FormBuilder
{
    public class FormControls
    {
        private Mibera.WorkFlow.DAL.FormBuilder.FormControls FC;

        public FormControls()
        {
            FC = new Mibera.WorkFlow.DAL.FormBuilder.FormControls();
        } 
        public void addTab(int formCode, string tabName, string userName)
        {
            FC.addTab(formCode, tabName, userName);
        }
        public void updateTab(int tabCode, int formCode, string tabName, string userName)
        {
            FC.updateTab(tabCode, formCode, tabName, userName);
        }
        /// <summary>
        /// Returns 1 on success and -1 on any exception, which is not rethrown. The tab delete and
        /// the group delete are separate calls with no shared transaction. If the second fails, the
        /// first stays done and -1 is still returned.
        /// </summary>
        public int deleteTab(int tabCode, int formCode)
        {
            try
            {
                FC.deleteTab(tabCode, formCode);
                MenuForms MF = new MenuForms();
                MF.DeleteFormGroups(formCode);
                MF = null;

                return 1;
            }
            catch (Exception)
            {
                return -1;
            }

        }
        public void addFormCms(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url, string iconPath)
        {
            FC.addForm(FormID, Name, Name2, Description, CreatedBy, nLang, url, iconPath);
            // The new form's Name doubles as the name of its first tab, which is created by the
            // same user.
            addTab(FormID, Name, CreatedBy);
        }
        public void updateForm(int FormID, string Name, string Name2, string Description, string CreatedBy, int nLang, string url, string iconPath)
        {
            FC.updateForm(FormID, Name, Name2, Description, CreatedBy, nLang, url, iconPath);
        }

        public int deleteForm(string code)
        {
            // Opening the connection and starting the transaction happen before the try, so their
            // exceptions reach the caller. After that, commit yields 1, any failure rolls back and
            // yields -1, and the connection is closed either way.
            OracleConnection dbCon = new OracleConnection(DatabaseConfig.WorkflowDBConnectionString);
            dbCon.Open();
            System.Data.OracleClient.OracleTransaction _transaction = dbCon.BeginTransaction();

            try
            {
                FC.deleteForm(code, _transaction);

                _transaction.Commit();

                return 1;
            }
            catch (Exception)
            {
                _transaction.Rollback();
                return -1;
            }
            finally
            {
                dbCon.Close();
            }
        }

        public void UpdateFormIcon(int formID, string iconPath)
        {
            FC.UpdateFormIcon(formID, iconPath);
        }

        public string getFormPath(int FormID)
        {
            return FC.GetFormPath(FormID);
        }

    } 
}
