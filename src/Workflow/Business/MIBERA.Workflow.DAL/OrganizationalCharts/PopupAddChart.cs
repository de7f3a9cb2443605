/*
 * Adds charts to HRS_CHARTS and lists them by ID, each call being one statement through its own
 * DBHelper.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.OrganizationalCharts
{
    public class PopupAddChart
    {
        private readonly DBHelper oDB = new DBHelper();

        // an ID of 0 takes the one after the highest
        public void AddNewChart(int ID, string Name, string Name2, int Chart_Type, DateTime Effective_Date)
        {
            // With existing IDs up to 7 the new chart gets 8, and in an empty table it gets 1; any
            // nonzero ID is stored as given.
            oDB.nExecute("INSERT INTO HRS_CHARTS (ID, NAME, NAME2, CHART_TYPE, EFFECTIVE_DATE) VALUES " +
                "(COALESCE(NULLIF(:ID, 0), (SELECT COALESCE(MAX(ID), 0) + 1 FROM HRS_CHARTS)), :NAME, :NAME2, :CHART_TYPE, :EFFECTIVE_DATE)",
                "ID", ID, "NAME", Name, "NAME2", Name2, "CHART_TYPE", Chart_Type, "EFFECTIVE_DATE", Effective_Date);
        }

        public DataTable GetCharts()
        {
            return oDB.dtFill("SELECT * FROM HRS_CHARTS ORDER BY ID");
        }
    }
}
