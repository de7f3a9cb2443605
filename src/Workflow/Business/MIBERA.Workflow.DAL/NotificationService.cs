/*
 * Counts a user's waiting mails and tasks in one query and returns them through the ref
 * parameters, whose incoming values are ignored.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL
{
    public static class NotificationService
    {
        #region Methols

        // a user's unread open mails, pending tasks and unread pending tasks
        public static void GetUserTasks(string sUserName, ref int nEmails, ref int nTasks, ref int nTasksUnRead)
        {
            // An aggregate without GROUP BY yields exactly one row, so Rows[0] exists and an
            // unknown user gets zeros.
            DataRow dr = new DBHelper().dtFill("SELECT (SELECT COUNT(*) FROM WDM_MAIL_TRANS WHERE RECEIVER = :USERNAME AND STATUS = 0 AND IS_CLOSED = 0) AS EMAILS, " +
                "COUNT(*) AS TASKS, COUNT(*) FILTER (WHERE IS_READ = 0) AS UNREAD FROM WFL_TRANSACTIONS WHERE TO_USER = :USERNAME AND STATUS = 0",
                "USERNAME", sUserName).Rows[0];
            nEmails = Convert.ToInt32(dr["EMAILS"]);
            nTasks = Convert.ToInt32(dr["TASKS"]);
            nTasksUnRead = Convert.ToInt32(dr["UNREAD"]);
        }

        #endregion
    }
}
