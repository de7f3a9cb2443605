/*
 * Records and reads the actions taken on workflows, keyed by the workflow GUID. AddTransaction
 * creates the WFL_DOCUMENTS row on first use and appends a transaction for each action. The other
 * methods mark, amend or query those transactions and the WFL_ACTIVITIES rows of the same
 * document. Most queries find the document from the GUID through sDoc or sTrans.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.UserSide
{
    // a workflow (GUID) is a WFL_DOCUMENTS row; an action on it, or a task (TO_USER, Pending), a WFL_TRANSACTIONS row
    public class WorkflowUserTransactions
    {
        /// <summary>
        /// AddTransaction's cast stores these as numbers in STATUS, and AuthorizeTaskForUser tests
        /// the literal 0 for Pending, so renumbering changes the meaning of stored rows.
        /// </summary>
        public enum DocumentStatus { Pending = 0, Sent = 1, Approved = 2, Rejected = 3, SentBack = 4, Completed = 5 }

        private readonly DBHelper oDB = new DBHelper();
        /// <summary>
        /// Needs the WF parameter. ON CONFLICT (WORKFLOW_ID) requires that column to be unique, so
        /// this yields at most one ID. It yields NULL when there is no document, and that NULL then
        /// matches no row.
        /// </summary>
        private const string sDoc = "(SELECT ID FROM WFL_DOCUMENTS WHERE WORKFLOW_ID = :WF)";
        /// <summary>
        /// Ends with a space so a WHERE or JOIN can be appended; the D alias exposes WORKFLOW_ID to
        /// those clauses.
        /// </summary>
        private const string sTrans = "FROM WFL_TRANSACTIONS T JOIN WFL_DOCUMENTS D ON D.ID = T.DOCUMENT_ID ";

        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DocumentStatus documentStatus, String comments, String attachmentsFilesNames)
        {
            return AddTransaction(workflowId, workflowName, userName, documentStatus, comments, attachmentsFilesNames, null);
        }

        // the first one creates the document, of the form named as the workflow
        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DocumentStatus documentStatus, String comments, String attachmentsFilesNames, String sActionTitle)
        {
            // For a new GUID the CTE inserts the document with the lowest form ID of that name, or
            // NULL if none. For a known GUID it only refreshes WORKFLOW_NAME. RETURNING yields the
            // row either way, so each call inserts one transaction and returns its ID.
            return Convert.ToInt32(oDB.oScalar("WITH D AS (INSERT INTO WFL_DOCUMENTS (WORKFLOW_ID, WORKFLOW_NAME, FORM_ID, CREATED_BY) " +
                "VALUES (:WF, :NAME, (SELECT MIN(ID) FROM WFL_FORMS WHERE NAME = :NAME), :U) ON CONFLICT (WORKFLOW_ID) " +
                "DO UPDATE SET WORKFLOW_NAME = :NAME RETURNING ID, FORM_ID) INSERT INTO WFL_TRANSACTIONS (DOCUMENT_ID, FORM_ID, FROM_USER, " +
                "STATUS, COMMENTS, ATTACHMENTS, ACTION_TITLE) SELECT ID, FORM_ID, :U, :S, :C, :A, :T FROM D RETURNING ID", "WF", workflowId,
                "NAME", workflowName, "U", userName, "S", (int)documentStatus, "C", comments, "A", attachmentsFilesNames, "T", sActionTitle));
        }

        public Int32 UpdateTransactionPersisted(String workflowId)
        {
            // Only rows still at 0 change, so the count is the rows newly persisted; repeating the
            // call returns 0.
            return oDB.nExecute("UPDATE WFL_TRANSACTIONS SET IS_PERSISTED = 1 WHERE IS_PERSISTED = 0 AND DOCUMENT_ID = " + sDoc, "WF", workflowId);
        }

        public void DeleteWFLTransaction(Int32 wflTrnsID)
        {
            oDB.nExecute("DELETE FROM WFL_TRANSACTIONS WHERE ID = :ID", "ID", wflTrnsID);
        }

        // dates dd-MM-yyyy
        public DataTable GetSentWorkflowDocuments(String userName, String fromDate, String toDate)
        {
            // The end bound is toDate plus one day, exclusive, so all of toDate counts; DISTINCT
            // lists a document once however often the user acted on it.
            return oDB.dtFill("SELECT DISTINCT D.* " + sTrans + "WHERE T.FROM_USER = :U AND T.TRANS_DATE >= to_date(:F, 'DD-MM-YYYY') " +
                "AND T.TRANS_DATE < to_date(:T, 'DD-MM-YYYY') + 1 ORDER BY D.ID", "U", userName, "F", fromDate, "T", toDate);
        }

        public DataTable GetWorkflowDocuments(String workflowId)
        {
            return oDB.dtFill("SELECT T.*, D.WORKFLOW_NAME " + sTrans + "WHERE D.WORKFLOW_ID = :WF ORDER BY T.ID", "WF", workflowId);
        }

        public void AddAttatchmentsAndCommentsFirstTime(String workflowID, String attachmentFilesNames, String userComments)
        {
            // Changes only the document's lowest-ID transaction.
            oDB.nExecute("UPDATE WFL_TRANSACTIONS SET ATTACHMENTS = :A, COMMENTS = :C WHERE ID = (SELECT MIN(ID) FROM WFL_TRANSACTIONS " +
                "WHERE DOCUMENT_ID = " + sDoc + ")", "WF", workflowID, "A", attachmentFilesNames, "C", userComments);
        }

        // the users who acted on it
        public DataTable GetWorkflowSendBackDocuments(String workflowId, Boolean bHr_Integrated)
        {
            // With bHr_Integrated false, or with no WFL_EMPLOYEES row, FULL_NAME falls back to the
            // user name through COALESCE; ORDER BY 1 sorts by USERNAME.
            return oDB.dtFill("SELECT DISTINCT T.FROM_USER AS USERNAME, COALESCE(CASE WHEN :HR THEN E.FULL_NAME END, T.FROM_USER) AS FULL_NAME " +
                sTrans + "LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = T.FROM_USER WHERE D.WORKFLOW_ID = :WF AND T.FROM_USER IS NOT NULL ORDER BY 1",
                "WF", workflowId, "HR", bHr_Integrated);
        }

        public DataTable dtGetTaskLastUser(String workflowId)
        {
            // The highest-ID transaction wins, giving zero or one row; FULL_NAME is NULL when
            // there is no employee row.
            return oDB.dtFill("SELECT T.FROM_USER AS USERNAME, E.FULL_NAME " + sTrans + "LEFT JOIN WFL_EMPLOYEES E ON " +
                "E.USERNAME = T.FROM_USER WHERE D.WORKFLOW_ID = :WF ORDER BY T.ID DESC LIMIT 1", "WF", workflowId);
        }

        public String sGetTransLastUser(String sWorkflowGUID)
        {
            return (String)oDB.oScalar("SELECT T.FROM_USER " + sTrans + "WHERE D.WORKFLOW_ID = :WF ORDER BY T.ID DESC LIMIT 1", "WF", sWorkflowGUID);
        }

        // task: a transaction ID
        public int GetMenuNameFromTaskID(String task_ID)
        {
            // The text is cast to INTEGER in the database, so a non-numeric value fails the query;
            // the result is the menu of the form of the transaction's document.
            return Convert.ToInt32(oDB.oScalar("SELECT F.WFL_MNU_ID " + sTrans + "JOIN WFL_FORMS F ON F.ID = D.FORM_ID WHERE T.ID = CAST(:ID AS INTEGER)", "ID", task_ID));
        }

        public void AddDmsTransaction(Int32 transID, Int64 mailNo, String senderUserName, String userName,
            String receivedBy, String toRecepientNames, String ccRecepientNames, String attachments, String sComment)
        {
            oDB.nExecute("INSERT INTO WFL_DMS_TRANSACTIONS (TRANS_ID, MAIL_NO, SENDER, USERNAME, RECEIVED_BY, TO_NAMES, CC_NAMES, ATTACHMENTS, COMMENTS) " +
                "VALUES (:T, :M, :S, :U, :R, :TO, :CC, :A, :C)", "T", transID, "M", mailNo, "S", senderUserName, "U", userName, "R", receivedBy,
                "TO", toRecepientNames, "CC", ccRecepientNames, "A", attachments, "C", sComment);
        }

        public DataTable IsSentEmail(Int64 mailNo)
        {
            return oDB.dtFill("SELECT * FROM WFL_DMS_TRANSACTIONS WHERE MAIL_NO = :M", "M", mailNo);
        }

        public DataTable dtGetCurrentActivity(String workflowId)
        {
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE STATUS = 'Executing' AND DOCUMENT_ID = " + sDoc, "WF", workflowId);
        }

        public DataTable dtGetUserActivity(String workflowId, String ActivityName)
        {
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE ACTIVITY_NAME = :A AND DOCUMENT_ID = " + sDoc, "WF", workflowId, "A", ActivityName);
        }

        public DataTable dtGetNextExecutingActivity(String workflowId, Int32 EventOrder)
        {
            // With orders 1, 2 and 4 and EventOrder 2 it returns order 4; past the last activity
            // the table is empty.
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE EVENT_ORDER > :E AND DOCUMENT_ID = " + sDoc + " ORDER BY EVENT_ORDER LIMIT 1",
                "WF", workflowId, "E", EventOrder);
        }

        // a pending task of the activity in that status (and allowing form edit if asked)
        public Boolean AuthorizeTaskForUser(String userName, String workflowId, String status, Boolean allowFormEdit, String activityName)
        {
            // STATUS 0 is Pending. With allowFormEdit false, NOT :E is true and ALLOW_FORM_EDIT is
            // not checked.
            return Convert.ToBoolean(oDB.oScalar("SELECT EXISTS (SELECT 1 " + sTrans + "JOIN WFL_ACTIVITIES A ON A.ID = T.ACTIVITY_ID " +
                "WHERE D.WORKFLOW_ID = :WF AND T.TO_USER = :U AND T.STATUS = 0 AND A.ACTIVITY_NAME = :A AND A.STATUS = :S " +
                "AND (NOT :E OR A.ALLOW_FORM_EDIT = 1))", "WF", workflowId, "U", userName, "A", activityName, "S", status, "E", allowFormEdit));
        }
    }
}
