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
            CHART_SETUP o = new CHART_SETUP(0, "I9 Mails", "i9_mails_by_user", "I9DASH");
            o.Insert();
            o.NAME = "I9 Mails by user";
            o.Update();
            Assert.Equal("I9 Mails by user", new CHART_SETUP(o.ID).NAME);
            List<string> lNames = new List<string>();
            using (OracleDataReader dr = o.LoadAll())
                while (dr.Read())
                    lNames.Add((string)dr["NAME"]);
            Assert.Contains("I9 Mails by user", lNames);
            Assert.Contains(oCharts.getChartsList().AsEnumerable(), r => (int)r["ID"] == o.ID);
            Assert.Equal("i9_mails_by_user", oCharts.getDashboardProc("I9DASH").Rows.Cast<DataRow>().Single()["PROC_NAME"]);
            Assert.Equal("", o.Delete());
            Assert.Equal(0, oCharts.getDashboardProc("I9DASH").Rows.Count);
        }

        [Fact]
        public void A_procedure_is_run_with_the_date_range_and_its_named_parameters()
        {
            new DBHelper().nExecute("CREATE FUNCTION I9_DAYS(P_FROM DATE, P_TO DATE, P_USER VARCHAR, P_EXTRA INTEGER DEFAULT 0) " +
                "RETURNS TABLE (USERNAME VARCHAR, DAYS INTEGER) AS $$ SELECT P_USER, P_TO - P_FROM + P_EXTRA $$ LANGUAGE SQL");
            Assert.Equal(new[] { "p_from", "p_to", "p_user", "p_extra" },
                oCharts.getProcedureParameters("i9_days").AsEnumerable().Select(r => (string)r["PARAMETER_NAME"]));
            DataRow dr = oCharts.getParameterName("I9_DAYS", "P_EXTRA").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "p_extra", "integer", 4 }, dr.ItemArray);

            DateTime dtFrom = new DateTime(2026, 3, 1, 9, 30, 0), dtTo = new DateTime(2026, 3, 11);
            DataTable dt = oCharts.getProcrdure("i9_days", new Dictionary<string, string> { { "P_USER", "i9clerk" }, { "p_extra", "5" } }, dtFrom, dtTo);
            Assert.Equal(new object[] { "i9clerk", 15 }, dt.Rows.Cast<DataRow>().Single().ItemArray);
            dt = oCharts.getProcrdure("i9_days", new Dictionary<string, string> { { "p_user", "i9boss" } }, dtFrom, dtTo);
            Assert.Equal(new object[] { "i9boss", 10 }, dt.Rows[0].ItemArray);
        }
    }
}
