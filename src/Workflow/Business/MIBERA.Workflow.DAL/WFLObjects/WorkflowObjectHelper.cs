/*
 * Runs the given SQL text as is and merges its rows into the caller's table.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.WFLObjects
{
    public static class WorkflowObjectHelper
    {
        public static void GetQueryResults(DataTable table, string sSqlScript)
        {
            table.Merge(new DBHelper().dtFill(sSqlScript));
        }
    }
}
