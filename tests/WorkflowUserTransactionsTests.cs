/*
 * Tests the user-side workflow transactions object and supplies helpers that other test classes
 * import with using static. Sql runs raw statements, N counts rows, and Task builds a workflow
 * document with one executing activity and one transaction for a user. Tests seed rows, call
 * several query methods and compare all results in one array assertion.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;
using Xunit;
using Wut = Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class WorkflowUserTransactionsTests
    {
        private readonly Wut o = new Wut();

        internal static void Sql(string s, params object[] p) { new DBHelper().nExecute(s, p); }
        internal static int N(DataTable dt) { return dt.Rows.Count; }

        // a workflow with a task of its activity 'Act' (ID and form nAct); its document ID back
        internal static int Task(string sWF, int nAct, string sUser, int nStatus)
        {
            // Placeholder values; this call creates the document row that the query below finds by
            // WORKFLOW_ID.
            new Wut().AddTransaction(sWF, "x", "x", 0, null, null);
            // The CTE inserts activity nAct for the document, then the outer insert adds a
            // transaction whose activity and form IDs both equal that ID, addressed to sUser with
            // status nStatus, and returns the document ID.
            return Convert.ToInt32(new DBHelper().oScalar("WITH A AS (INSERT INTO WFL_ACTIVITIES (ID, DOCUMENT_ID, ACTIVITY_NAME, EVENT_ORDER, USERNAME, STATUS) " +
                "SELECT :A, ID, 'Act', 1, :U, 'Executing' FROM WFL_DOCUMENTS WHERE WORKFLOW_ID = :W RETURNING ID, DOCUMENT_ID) INSERT INTO WFL_TRANSACTIONS " +
                "(DOCUMENT_ID, ACTIVITY_ID, FORM_ID, TO_USER, STATUS) SELECT DOCUMENT_ID, ID, ID, :U, :S FROM A RETURNING DOCUMENT_ID", "W", sWF, "A", nAct, "U", sUser, "S", nStatus));
        }

        [Fact]
        public void Transactions_are_added_listed_and_deleted()
        {
            Sql("INSERT INTO WFL_FORMS (ID, NAME, WFL_MNU_ID) VALUES (8101, 'wut-f', 77); INSERT INTO WFL_EMPLOYEES (USERNAME, FULL_NAME) VALUES ('wut.a', 'Ann')");
            int n1 = o.AddTransaction("wf-wut", "wut-f", "wut.a", 0, "c", null);
            int n2 = o.AddTransaction("wf-wut", "wut-f", "wut.b", 0, "c", "a.pdf", "Approve");
            o.AddAttatchmentsAndCommentsFirstTime("wf-wut", "b.doc", "first");
            o.AddDmsTransaction(n2, 880011, "wut.a", "wut.b", "wut.b", "Ann", "", "", "");
            string s = DateTime.Now.ToString("dd-MM-yyyy");
            // 2 is the transaction count of wf-wut, 77 is the menu of the form named in task n2,
            // 'b.doc' comes from the first-time call, and 'wut.b' is the user of the later
            // transaction.
            Assert.Equal(new object[] { 2, 1, 1, 77, "b.doc", "wut.b", "wut.b", "Ann" }, new[] { o.UpdateTransactionPersisted("wf-wut"),
                N(o.GetSentWorkflowDocuments("wut.a", s, s)), N(o.IsSentEmail(880011)), o.GetMenuNameFromTaskID(n2.ToString()),
                o.GetWorkflowDocuments("wf-wut").Rows[0]["ATTACHMENTS"], o.sGetTransLastUser("wf-wut"), o.dtGetTaskLastUser("wf-wut").Rows[0]["USERNAME"],
                o.GetWorkflowSendBackDocuments("wf-wut", true).Rows[0]["FULL_NAME"] });
            o.DeleteWFLTransaction(n1);
            Assert.Equal(1, N(o.GetWorkflowDocuments("wf-wut")));
        }

        // authorized: a pending task of the activity, the activity in that status, form edit only where allowed
        [Fact]
        public void Activities_and_task_authorization()
        {
            Task("wf-wut2", 8201, "wut.d", 0);
            Assert.Equal(new object[] { "wut.d", "wut.d", "Act" }, new[] { o.GetCurrentActivity("wf-wut2").Rows[0]["USERNAME"],
                o.GetUserActivity("wf-wut2", "Act").Rows[0]["USERNAME"], o.GetNextExecutingActivity("wf-wut2", 0).Rows[0]["ACTIVITY_NAME"] });
            Func<string, string, bool, bool> A = (u, st, e) => o.AuthorizeTaskForUser(u, "wf-wut2", st, e, "Act");
            Assert.Equal(new[] { true, false, false, false }, new[] { A("wut.d", "Executing", false), A("wut.e", "Executing", false),
                A("wut.d", "Closed", false), A("wut.d", "Executing", true) });
        }

        [Fact]
        public void User_tasks_count_unread_mails_and_tasks()
        {
            // Only the mail with STATUS 0 and IS_CLOSED 0 counts, giving 1; tasks are this
            // transaction plus the one Task adds, giving 2, and since this row is marked read the
            // one unread task is Task's.
            Sql("INSERT INTO WDM_MAIL_TRANS (RECEIVER, STATUS, IS_CLOSED) VALUES ('wut.f', 0, 0), ('wut.f', 1, 0), ('wut.f', 0, 1); " +
                "INSERT INTO WFL_TRANSACTIONS (TO_USER, IS_READ) VALUES ('wut.f', 1)");
            Task("wf-wut3", 8202, "wut.f", 0);
            int nEmails = 0, nTasks = 0, nUnread = 0;
            Mibera.WorkFlow.BLL.NotificationService.GetUserTasks("wut.f", ref nEmails, ref nTasks, ref nUnread);
            Assert.Equal(new[] { 1, 2, 1 }, new[] { nEmails, nTasks, nUnread });
        }
    }
}
