/*
 * Business-layer front for workflow user transactions, document listings, activity lookups and
 * task authorization. The constructor creates one data-access object, and every call on the
 * instance reuses it instead of creating a new one per call. Most methods pass their arguments
 * through unchanged. Several expose data-layer methods under shorter names, for example
 * GetCurrentActivity calling dtGetCurrentActivity. Return values are whatever the data layer
 * produces, with nothing checked or converted here.
 */
using System;
using Mibera.WorkFlow.DAL.UserSide;
using System.Data;

namespace Mibera.WorkFlow.BLL.UserSide
{
    public class WorkflowUserTransactions
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so all methods of one instance work
        /// through this same object.
        /// </summary>
        DAL.UserSide.WorkflowUserTransactions wflUserTrans = null;

        public WorkflowUserTransactions()
        {
            wflUserTrans = new DAL.UserSide.WorkflowUserTransactions();
        }

        /// <summary>
        /// The DocumentStatus enum is the data layer's own type, so callers need that namespace to
        /// build its values.
        /// </summary>
        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DAL.UserSide.WorkflowUserTransactions.DocumentStatus documentStatus, String comments, String attachmentsFilesNames)
        {
            return wflUserTrans.AddTransaction(workflowId, workflowName, userName, documentStatus, comments, attachmentsFilesNames);
        }

        public Int32 UpdateTransactionPersisted(String workflowId)
        {
            return wflUserTrans.UpdateTransactionPersisted(workflowId);
        }

        /// <summary>
        /// This overload adds an action title. Otherwise both overloads send the same values and
        /// return the data layer's Int32.
        /// </summary>
        public Int32 AddTransaction(String workflowId, String workflowName, String userName, DAL.UserSide.WorkflowUserTransactions.DocumentStatus documentStatus, String comments, String attachmentsFilesNames, String sActionTitle)
        {
            return wflUserTrans.AddTransaction(workflowId, workflowName, userName, documentStatus, comments, attachmentsFilesNames, sActionTitle);
        }

        public void DeleteWFLTransaction(Int32 wflTrnsID)
        {
            wflUserTrans.DeleteWFLTransaction(wflTrnsID);
        }

        /// <summary>
        /// The date range is passed as raw strings, with no parsing or empty-value handling here.
        /// </summary>
        public System.Data.DataTable GetSentWorkflowDocuments(String userName, String fromDate, String toDate)
        {
            return wflUserTrans.GetSentWorkflowDocuments(userName, fromDate, toDate);
        }

        public System.Data.DataTable GetWorkflowDocuments(String workflowId)
        {
            return wflUserTrans.GetWorkflowDocuments(workflowId);
        }

        /// <summary>
        /// mailNo is an Int64, matching the key that IsSentEmail takes, and the recipients are
        /// passed as single strings.
        /// </summary>
        public void AddDmsTransaction(Int32 transID, Int64 mailNo, String senderUserName, String userName,
                        String receivedBy, String toRecepientNames, String ccRecepientNames, String attachments, String sComment)
        {
            wflUserTrans.AddDmsTransaction(transID, mailNo, senderUserName, userName, receivedBy, toRecepientNames, ccRecepientNames,
                attachments, sComment);
        }

        public DataTable IsSentEmail(Int64 mailNo)
        {
            return wflUserTrans.IsSentEmail(mailNo);
        }

        public DataTable GetCurrentActivity(String workflowId)
        {
            return wflUserTrans.dtGetCurrentActivity(workflowId);
        }

        public DataTable GetUserActivity(String workflowId, String ActivityName)
        {
            return wflUserTrans.dtGetUserActivity(workflowId, ActivityName);
        }

        /// <summary>
        /// EventOrder goes along with the workflow id, so the next activity is found relative to
        /// that order value.
        /// </summary>
        public DataTable GetNextExecutingActivity(String workflowId, Int32 EventOrder)
        {
            return wflUserTrans.dtGetNextExecutingActivity(workflowId, EventOrder);
        }

        public DataTable dtGetTaskLastUser(String workflowId)
        {
            return wflUserTrans.dtGetTaskLastUser(workflowId);
        }

        /// <summary>
        /// Returns the data layer's Boolean directly, and allowFormEdit and activityName are passed
        /// through without being read here.
        /// </summary>
        public Boolean AuthorizeTaskForUser(String userName, String workflowId, String status, Boolean allowFormEdit, String activityName) {
            return wflUserTrans.AuthorizeTaskForUser(userName, workflowId, status, allowFormEdit, activityName);
        }

        public int GetMenuNameFromTaskID(String task_ID)
        {
            return wflUserTrans.GetMenuNameFromTaskID(task_ID);
        }

        public void AddAttatchmentsAndCommentsFirstTime(String workflowID,
            String attachmentFilesNames, String userComments)
        {
            wflUserTrans.AddAttatchmentsAndCommentsFirstTime(workflowID, attachmentFilesNames, userComments);
        }

        /// <summary>
        /// The HR-integration flag is forwarded as is to choose how the send-back documents are
        /// read.
        /// </summary>
        public DataTable GetWorkflowSendBackDocuments(String workflowId, Boolean bHr_Integrated)
        {
            return wflUserTrans.GetWorkflowSendBackDocuments(workflowId, bHr_Integrated);
        }

        public String sGetTransLastUser(String sWorkflowGUID)
        {
            return wflUserTrans.sGetTransLastUser(sWorkflowGUID);
        }
    }
}
