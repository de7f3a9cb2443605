using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL;
using Xunit;
using St = Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions.DocumentStatus;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class WorkflowUserTransactionsTests
    {
        private readonly Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions oTrans = new Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions();

        internal static void Sql(string s, params object[] p) { new DBHelper().nExecute(s, p); }

        [Fact]
        public void Transactions_are_added_persisted_listed_and_deleted()
        {
            Sql("INSERT INTO WFL_FORMS (ID, NAME, WFL_MNU_ID) VALUES (8101, 'wut-leave', 77)");
            Sql("INSERT INTO WFL_EMPLOYEES (USERNAME, FULL_NAME) VALUES ('wut.ann', 'Ann Wut')");
            int n1 = oTrans.AddTransaction("wf-wut-1", "wut-leave", "wut.ann", St.Sent, "start", null);
            int n2 = oTrans.AddTransaction("wf-wut-1", "wut-leave", "wut.bob", St.Approved, "ok", "a.pdf", "Approve");
            Assert.True(n2 > n1 && n1 > 0);
            Assert.Equal(2, oTrans.UpdateTransactionPersisted("wf-wut-1"));
            Assert.Equal(0, oTrans.UpdateTransactionPersisted("wf-wut-1"));
            oTrans.AddAttatchmentsAndCommentsFirstTime("wf-wut-1", "b.doc", "first");
            DataTable dt = oTrans.GetWorkflowDocuments("wf-wut-1");
            Assert.Equal(new object[] { "b.doc", "first", "Approve" }, new[] { dt.Rows[0]["ATTACHMENTS"], dt.Rows[0]["COMMENTS"], dt.Rows[1]["ACTION_TITLE"] });
            string sToday = DateTime.Now.ToString("dd-MM-yyyy");
            Assert.Equal("wf-wut-1", oTrans.GetSentWorkflowDocuments("wut.ann", sToday, sToday).Rows[0]["WORKFLOW_ID"]);
            Assert.Empty(oTrans.GetSentWorkflowDocuments("wut.ann", "01-01-2001", "31-12-2001").Rows.Cast<DataRow>());
            Assert.Equal("wut.bob", oTrans.sGetTransLastUser("wf-wut-1"));
            Assert.Equal("wut.bob", oTrans.dtGetTaskLastUser("wf-wut-1").Rows[0]["USERNAME"]);
            Assert.Equal(new[] { "Ann Wut", "wut.bob" }, oTrans.GetWorkflowSendBackDocuments("wf-wut-1", true).AsEnumerable().Select(r => (string)r["FULL_NAME"]));
            Assert.Equal("wut.ann", oTrans.GetWorkflowSendBackDocuments("wf-wut-1", false).Rows[0]["FULL_NAME"]);
            Assert.Equal(77, oTrans.GetMenuNameFromTaskID(n2.ToString()));
            oTrans.DeleteWFLTransaction(n1);
            Assert.Equal(1, oTrans.GetWorkflowDocuments("wf-wut-1").Rows.Count);

            oTrans.AddDmsTransaction(n2, 880011, "wut.ann", "wut.bob", "wut.bob", "Ann;Bob", "Cid", "a.pdf", "mailed");
            Assert.Equal("Ann;Bob", oTrans.IsSentEmail(880011).Rows[0]["TO_NAMES"]);
            Assert.Empty(oTrans.IsSentEmail(880012).Rows.Cast<DataRow>());
        }

        // a pending task of the activity for the user, the activity in the status asked, and form edit when asked
        [Fact]
        public void Activities_and_task_authorization()
        {
            oTrans.AddTransaction("wf-wut-2", "wut-x", "wut.cy", St.Sent, null, null);
            int nDoc = Convert.ToInt32(oTrans.GetWorkflowDocuments("wf-wut-2").Rows[0]["DOCUMENT_ID"]);
            Sql("INSERT INTO WFL_ACTIVITIES (ID, DOCUMENT_ID, ACTIVITY_NAME, EVENT_ORDER, USERNAME, STATUS, ALLOW_FORM_EDIT) VALUES " +
                "(8201, :D, 'Review', 1, 'wut.dee', 'Executing', 0), (8202, :D, 'Sign', 2, 'wut.eve', 'Initialized', 1)", "D", nDoc);
            Sql("INSERT INTO WFL_TRANSACTIONS (DOCUMENT_ID, ACTIVITY_ID, FROM_USER, TO_USER) VALUES (:D, 8201, 'wut.cy', 'wut.dee')", "D", nDoc);
            Assert.Equal("Review", oTrans.GetCurrentActivity("wf-wut-2").Rows[0]["ACTIVITY_NAME"]);
            Assert.Equal("wut.eve", oTrans.GetUserActivity("wf-wut-2", "Sign").Rows[0]["USERNAME"]);
            Assert.Equal("Sign", oTrans.GetNextExecutingActivity("wf-wut-2", 1).Rows[0]["ACTIVITY_NAME"]);
            Assert.Empty(oTrans.GetNextExecutingActivity("wf-wut-2", 2).Rows.Cast<DataRow>());

            Assert.True(oTrans.AuthorizeTaskForUser("wut.dee", "wf-wut-2", "Executing", false, "Review"));
            Assert.False(oTrans.AuthorizeTaskForUser("wut.eve", "wf-wut-2", "Executing", false, "Review"));
            Assert.False(oTrans.AuthorizeTaskForUser("wut.dee", "wf-wut-2", "Initialized", false, "Review"));
            Assert.False(oTrans.AuthorizeTaskForUser("wut.dee", "wf-wut-2", "Executing", true, "Review"));
            Assert.False(oTrans.AuthorizeTaskForUser("wut.dee", "wf-wut-2", "Executing", false, "Sign"));
        }

        [Fact]
        public void User_tasks_count_unread_mails_tasks_and_unread_tasks()
        {
            Sql("INSERT INTO WDM_MAIL_TRANS (RECEIVER, STATUS, IS_CLOSED) VALUES ('wut.fay', 0, 0), ('wut.fay', 1, 0), ('wut.fay', 0, 1)");
            Sql("INSERT INTO WFL_TRANSACTIONS (TO_USER, STATUS, IS_READ) VALUES ('wut.fay', 0, 0), ('wut.fay', 0, 1), ('wut.fay', 2, 0)");
            int nEmails = 0, nTasks = 0, nUnread = 0;
            Mibera.WorkFlow.BLL.NotificationService.GetUserTasks("wut.fay", ref nEmails, ref nTasks, ref nUnread);
            Assert.Equal(new[] { 1, 2, 1 }, new[] { nEmails, nTasks, nUnread });
        }
    }
}
