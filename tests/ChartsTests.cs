/*
 * Checks chart setup rows and procedure calls through CHARTS. One test takes a CHART_SETUP through
 * insert, update, reload, listing and delete; the other creates an SQL function and checks how its
 * parameters and the date range reach it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using Mibera.WorkFlow.BLL.Charts;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class ChartsTests
    {
        private readonly CHARTS oCharts = new CHARTS();

        [Fact]
        public void Charts_are_kept_listed_read_and_grouped_by_dashboard()
        {
            CHART_SETUP o = new CHART_SETUP(0, "Chart A", "chart_proc", "DASH");
            // Insert fills o.ID, which the reload, the list check and the delete rely on.
            o.Insert();
            o.NAME = "Chart B";
            o.Update();
            Assert.Equal("Chart B", new CHART_SETUP(o.ID).NAME);
            bool bRead = false;
            // LoadAll hands back an open reader, which using disposes once the scan ends.
            using (OracleDataReader dr = o.LoadAll())
                while (dr.Read())
                    bRead |= (string)dr["NAME"] == o.NAME;
            Assert.True(bRead);
            Assert.Contains(oCharts.getChartsList().AsEnumerable(), r => (int)r["ID"] == o.ID);
            Assert.Equal("chart_proc", oCharts.getDashboardProc("DASH").Rows.Cast<DataRow>().Single()["PROC_NAME"]);
            Assert.Equal("", o.Delete());
            Assert.Equal(0, oCharts.getDashboardProc("DASH").Rows.Count);
        }

        [Fact]
        public void A_procedure_is_run_with_the_date_range_and_its_named_parameters()
        {
            new DBHelper().nExecute("CREATE FUNCTION CHART_DAYS(P_FROM DATE, P_TO DATE, P_USER VARCHAR, P_ADD INTEGER DEFAULT 5) " +
                "RETURNS TABLE (U VARCHAR, D INTEGER) AS $$ SELECT COALESCE(P_USER, 'all'), P_TO - P_FROM + COALESCE(P_ADD, 0) $$ LANGUAGE SQL");
            // Names come back lowercase and in declaration order, since PostgreSQL folds unquoted
            // identifiers to lowercase.
            Assert.Equal(new[] { "p_from", "p_to", "p_user", "p_add" },
                oCharts.getProcedureParameters("chart_days").AsEnumerable().Select(r => (string)r["PARAMETER_NAME"]));
            Assert.Equal(new object[] { "p_add", "integer", 4 }, oCharts.getParameterName("CHART_DAYS", "P_ADD").Rows[0].ItemArray);
            // P_ADD is omitted, so its default 5 applies. The two dates are ten days apart, and
            // the time of day is lost once the value becomes DATE, so 10 + 5 gives 15.
            Assert.Equal(new object[] { "ann", 15 }, oCharts.getProcrdure("chart_days", new Dictionary<string, string> { { "P_USER", "ann" } },
                new DateTime(2026, 3, 1, 9, 30, 0), new DateTime(2026, 3, 11)).Rows.Cast<DataRow>().Single().ItemArray);
            // Here p_add is passed as NULL rather than omitted, so its default does not apply and
            // COALESCE turns it into 0, giving 10 + 0; P_USER falls back to all. Keys match
            // whatever their case.
            Assert.Equal(new object[] { "all", 10 }, oCharts.getProcrdure("chart_days", new Dictionary<string, string> { { "P_USER", "" }, { "p_add", "" } },
                new DateTime(2026, 3, 1), new DateTime(2026, 3, 11)).Rows[0].ItemArray); // blank boxes are NULL, as on Oracle
        }
    }
}
