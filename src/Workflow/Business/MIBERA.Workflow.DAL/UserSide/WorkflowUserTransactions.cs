using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.UserSide
{
    // A workflow instance (its GUID) is a WFL_DOCUMENTS row; each user's action on it and each task sent
    // to a user (TO_USER, STATUS Pending) is a WFL_TRANSACTIONS row.
    public class WorkflowUserTransactions
    {
        public enum DocumentStatus { Pending = 0, Sent = 1, Approved = 2, Rejected = 3, SentBack = 4, Completed = 5 }

        private readonly DBHelper oDB = new DBHelper();
        private const string sDocID = "(SELECT ID FROM WFL_DOCUMENTS WHERE WORKFLOW_ID = :WORKFLOW_ID)";
        private const string sTrans = "FROM WFL_TRANSACTIONS T JOIN WFL_DOCUMENTS D ON D.ID = T.DOCUMENT_ID ";

        #region Transactions

        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DocumentStatus documentStatus, String comments, String attachmentsFilesNames)
        {
            return AddTransaction(workflowId, workflowName, userName, documentStatus, comments, attachmentsFilesNames, null);
        }

        // the first transaction of a workflow creates its document, of the form named as the workflow
        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DocumentStatus documentStatus, String comments, String attachmentsFilesNames, String sActionTitle)
        {
            return Convert.ToInt32(oDB.oScalar("WITH D AS (INSERT INTO WFL_DOCUMENTS (WORKFLOW_ID, WORKFLOW_NAME, FORM_ID, CREATED_BY) " +
                "VALUES (:WORKFLOW_ID, :WORKFLOW_NAME, (SELECT MIN(ID) FROM WFL_FORMS WHERE NAME = :WORKFLOW_NAME), :USERNAME) " +
                "ON CONFLICT (WORKFLOW_ID) DO UPDATE SET WORKFLOW_NAME = EXCLUDED.WORKFLOW_NAME RETURNING ID, FORM_ID) " +
                "INSERT INTO WFL_TRANSACTIONS (DOCUMENT_ID, FORM_ID, FROM_USER, STATUS, COMMENTS, ATTACHMENTS, ACTION_TITLE) " +
                "SELECT ID, FORM_ID, :USERNAME, :STATUS, :COMMENTS, :ATTACHMENTS, :ACTION_TITLE FROM D RETURNING ID",
                "WORKFLOW_ID", workflowId, "WORKFLOW_NAME", workflowName, "USERNAME", userName, "STATUS", (int)documentStatus,
                "COMMENTS", comments, "ATTACHMENTS", attachmentsFilesNames, "ACTION_TITLE", sActionTitle));
        }

        public Int32 UpdateTransactionPersisted(String workflowId)
        {
            return oDB.nExecute("UPDATE WFL_TRANSACTIONS SET IS_PERSISTED = 1 WHERE IS_PERSISTED = 0 AND DOCUMENT_ID = " + sDocID,
                "WORKFLOW_ID", workflowId);
        }

        public void DeleteWFLTransaction(Int32 wflTrnsID)
        {
            oDB.nExecute("DELETE FROM WFL_TRANSACTIONS WHERE ID = :ID", "ID", wflTrnsID);
        }

        // the documents a user acted on between two days (dd-MM-yyyy), with his last action on each
        public DataTable GetSentWorkflowDocuments(String userName, String fromDate, String toDate)
        {
            return oDB.dtFill("SELECT DISTINCT ON (D.ID) D.*, T.ID AS TRANS_ID, T.STATUS AS TRANS_STATUS, T.ACTION_TITLE, T.TRANS_DATE " + sTrans +
                "WHERE T.FROM_USER = :USERNAME AND T.TRANS_DATE >= to_date(:FROM_DATE, 'DD-MM-YYYY') " +
                "AND T.TRANS_DATE < to_date(:TO_DATE, 'DD-MM-YYYY') + 1 ORDER BY D.ID, T.ID DESC",
                "USERNAME", userName, "FROM_DATE", fromDate, "TO_DATE", toDate);
        }

        public DataTable GetWorkflowDocuments(String workflowId)
        {
            return oDB.dtFill("SELECT T.*, D.WORKFLOW_ID, D.WORKFLOW_NAME " + sTrans + "WHERE D.WORKFLOW_ID = :WORKFLOW_ID ORDER BY T.ID",
                "WORKFLOW_ID", workflowId);
        }

        public void AddAttatchmentsAndCommentsFirstTime(String workflowID, String attachmentFilesNames, String userComments)
        {
            oDB.nExecute("UPDATE WFL_TRANSACTIONS SET ATTACHMENTS = :ATTACHMENTS, COMMENTS = :COMMENTS WHERE ID = " +
                "(SELECT MIN(ID) FROM WFL_TRANSACTIONS WHERE DOCUMENT_ID = " + sDocID + ")",
                "WORKFLOW_ID", workflowID, "ATTACHMENTS", attachmentFilesNames, "COMMENTS", userComments);
        }

        // the users who acted on the workflow; their HR names when HR is integrated
        public DataTable GetWorkflowSendBackDocuments(String workflowId, Boolean bHr_Integrated)
        {
            return oDB.dtFill("SELECT T.FROM_USER AS USERNAME, MAX(CASE WHEN :HR THEN COALESCE(E.FULL_NAME, T.FROM_USER) ELSE T.FROM_USER END) AS FULL_NAME, " +
                "MAX(T.TRANS_DATE) AS TRANS_DATE " + sTrans + "LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = T.FROM_USER " +
                "WHERE D.WORKFLOW_ID = :WORKFLOW_ID AND T.FROM_USER IS NOT NULL GROUP BY T.FROM_USER ORDER BY 3",
                "WORKFLOW_ID", workflowId, "HR", bHr_Integrated);
        }

        public DataTable dtGetTaskLastUser(String workflowId)
        {
            return oDB.dtFill("SELECT T.FROM_USER AS USERNAME, E.FULL_NAME, E.FULL_NAME2, T.TRANS_DATE " + sTrans +
                "LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = T.FROM_USER WHERE D.WORKFLOW_ID = :WORKFLOW_ID ORDER BY T.ID DESC LIMIT 1",
                "WORKFLOW_ID", workflowId);
        }

        public String sGetTransLastUser(String sWorkflowGUID)
        {
            return (String)oDB.oScalar("SELECT T.FROM_USER " + sTrans + "WHERE D.WORKFLOW_ID = :WORKFLOW_ID ORDER BY T.ID DESC LIMIT 1",
                "WORKFLOW_ID", sWorkflowGUID);
        }

        // the menu of the form of a task (transaction ID)
        public int GetMenuNameFromTaskID(String task_ID)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT F.WFL_MNU_ID " + sTrans + "JOIN WFL_FORMS F ON F.ID = D.FORM_ID WHERE T.ID = CAST(:TASK_ID AS INTEGER)",
                "TASK_ID", task_ID));
        }

        #endregion

        #region DMS

        public void AddDmsTransaction(Int32 transID, Int64 mailNo, String senderUserName, String userName,
            String receivedBy, String toRecepientNames, String ccRecepientNames, String attachments, String sComment)
        {
            oDB.nExecute("INSERT INTO WFL_DMS_TRANSACTIONS (TRANS_ID, MAIL_NO, SENDER, USERNAME, RECEIVED_BY, TO_NAMES, CC_NAMES, ATTACHMENTS, COMMENTS) " +
                "VALUES (:TRANS_ID, :MAIL_NO, :SENDER, :USERNAME, :RECEIVED_BY, :TO_NAMES, :CC_NAMES, :ATTACHMENTS, :COMMENTS)",
                "TRANS_ID", transID, "MAIL_NO", mailNo, "SENDER", senderUserName, "USERNAME", userName, "RECEIVED_BY", receivedBy,
                "TO_NAMES", toRecepientNames, "CC_NAMES", ccRecepientNames, "ATTACHMENTS", attachments, "COMMENTS", sComment);
        }

        public DataTable IsSentEmail(Int64 mailNo)
        {
            return oDB.dtFill("SELECT * FROM WFL_DMS_TRANSACTIONS WHERE MAIL_NO = :MAIL_NO ORDER BY ID", "MAIL_NO", mailNo);
        }

        #endregion

        #region Activities

        public DataTable dtGetCurrentActivity(String workflowId)
        {
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE STATUS = 'Executing' AND DOCUMENT_ID = " + sDocID + " ORDER BY EVENT_ORDER",
                "WORKFLOW_ID", workflowId);
        }

        public DataTable dtGetUserActivity(String workflowId, String ActivityName)
        {
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE ACTIVITY_NAME = :ACTIVITY_NAME AND DOCUMENT_ID = " + sDocID,
                "WORKFLOW_ID", workflowId, "ACTIVITY_NAME", ActivityName);
        }

        public DataTable dtGetNextExecutingActivity(String workflowId, Int32 EventOrder)
        {
            return oDB.dtFill("SELECT * FROM WFL_ACTIVITIES WHERE EVENT_ORDER > :EVENT_ORDER AND DOCUMENT_ID = " + sDocID +
                " ORDER BY EVENT_ORDER LIMIT 1", "WORKFLOW_ID", workflowId, "EVENT_ORDER", EventOrder);
        }

        // the user holds a pending task of the named activity, which is in the given status
        // (and lets the form be edited when an edit is asked)
        public Boolean AuthorizeTaskForUser(String userName, String workflowId, String status, Boolean allowFormEdit, String activityName)
        {
            return Convert.ToBoolean(oDB.oScalar("SELECT EXISTS (SELECT 1 " + sTrans + "JOIN WFL_ACTIVITIES A ON A.ID = T.ACTIVITY_ID " +
                "WHERE D.WORKFLOW_ID = :WORKFLOW_ID AND T.TO_USER = :USERNAME AND T.STATUS = 0 AND A.ACTIVITY_NAME = :ACTIVITY_NAME " +
                "AND A.STATUS = :STATUS AND (NOT :EDIT OR A.ALLOW_FORM_EDIT = 1))",
                "WORKFLOW_ID", workflowId, "USERNAME", userName, "ACTIVITY_NAME", activityName, "STATUS", status, "EDIT", allowFormEdit));
        }

        #endregion
    }
}
