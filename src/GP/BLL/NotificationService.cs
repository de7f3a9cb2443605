/*
 * Static pass-through that hands a user name and three ref integer counters to
 * DAL.NotificationService.GetUserTasks, which can set them for the caller.
 */
using Mibera.WorkFlow.DAL;

namespace Mibera.WorkFlow.BLL
{
    public static class NotificationService
    {
        #region Methols

        public static void GetUserTasks(string sUserName, ref int nEmails, ref int nTasks, ref int nTasksUnRead)
        {
            DAL.NotificationService.GetUserTasks(sUserName, ref nEmails, ref nTasks, ref nTasksUnRead);

        }
        #endregion
    }
}
