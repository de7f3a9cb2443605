using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class PlansTests
    {
        private readonly Mibera.WorkFlow.BLL.PLANS.Plans oPlans = new Mibera.WorkFlow.BLL.PLANS.Plans();
        private static readonly DateTime dtDay = new DateTime(2031, 3, 15);

        private int nPlan(string sName)
        {
            oPlans.InsertPlan(sName, "desc " + sName, dtDay.AddDays(-5), dtDay.AddDays(5));
            return Convert.ToInt32(oPlans.GetPlans().AsEnumerable().Single(r => (string)r["NAME"] == sName)["ID"]);
        }

        [Fact]
        public void Plans_are_inserted_searched_updated_and_deleted()
        {
            int nID = nPlan("pln-Audit");
            oPlans.UpdatePlan(nID.ToString(), "pln-Audit2", "yearly", dtDay, dtDay.AddDays(30));
            Assert.Equal("yearly", oPlans.GetPlan(nID).Rows[0]["DESCRIPTION"]);
            Assert.Equal(1, oPlans.SearchPlan("pln-Audit2", " ", "dd-mm-yyyy", "").Rows.Count);
            Assert.Equal(1, oPlans.SearchPlan("pln-Aud", "year", "15-03-2031", "14-04-2031").Rows.Count);
            Assert.Equal(0, oPlans.SearchPlan("pln-Aud", "", "16-03-2031", "").Rows.Count);
            Assert.Equal(1, oPlans.CheckExistPlans("pln-Audit2", "01-04-2031", "30-04-2031"));
            Assert.Equal(0, oPlans.CheckExistPlans("pln-Audit2", "15-04-2031", "30-04-2031"));
            oPlans.DeletePlan(nID);
            Assert.Equal(0, oPlans.GetPlan(nID).Rows.Count);
        }

        [Fact]
        public void Plan_details_are_kept_and_deleted_by_detail_or_by_plan()
        {
            WorkflowUserTransactionsTests.Sql("INSERT INTO WFL_FORMS (ID, NAME) VALUES (8301, 'pln-form'); INSERT INTO WFL_POSITIONS (ID, NAME) VALUES (8301, 'pln-clerk')");
            int nA = nPlan("pln-A"), nB = nPlan("pln-B");
            oPlans.InsertPlanDetails(nA, 8301, 8301, dtDay);
            oPlans.InsertPlanDetails(nA, 8301, 8301, dtDay.AddDays(1));
            oPlans.InsertPlanDetails(nB, 8301, 8301, dtDay);
            DataTable dt = oPlans.GetPlanDetails(nA);
            Assert.Equal(new object[] { 2, "pln-form", "pln-clerk" }, new[] { dt.Rows.Count, dt.Rows[0]["FORM_NAME"], dt.Rows[0]["POSITION_NAME"] });
            Assert.Equal(3, oPlans.GetPlansDetailsByPositionId(8301).Rows.Count);
            Assert.Equal(3, oPlans.GetPlansDetailsByFormId(8301).Rows.Count);
            Assert.Equal(2, oPlans.GetPlanDetailsByDate(dtDay, 8301).Rows.Count);
            Assert.Equal(0, oPlans.GetPlanDetailsByDate(dtDay, 1).Rows.Count);
            Assert.Equal(1, oPlans.CheckPlansDetails(nA, 8301, 8301, "16-03-2031"));
            Assert.Equal(1, oPlans.DBP_GET_PLAN_TASK("form", "clerk", "15-03-2031", nA).Rows.Count);
            Assert.Equal(2, oPlans.DBP_GET_PLAN_TASK("", "", "", nA).Rows.Count);

            oPlans.DeletePlanDetails(Convert.ToInt32(dt.Rows[0]["ID"]));
            Assert.Equal(1, oPlans.GetPlanDetails(nA).Rows.Count);
            oPlans.DeletePlanDetailsByPlanID(nA);
            Assert.Equal(0, oPlans.GetPlanDetails(nA).Rows.Count);
            Assert.Equal(1, oPlans.GetPlanDetails(nB).Rows.Count);
        }

        [Fact]
        public void Planned_forms_of_a_user_and_the_plan_log()
        {
            WorkflowUserTransactionsTests.Sql("INSERT INTO WFL_FORMS (ID, NAME) VALUES (8401, 'pln-report'); INSERT INTO WFL_POSITIONS (ID, NAME) VALUES (8401, 'pln-agent'); " +
                "INSERT INTO WFL_EMPLOYEES (ID, USERNAME) VALUES (8401, 'pln.gus'), (8402, 'pln.hal'); INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID) VALUES (8401, 8401), (8402, 8401)");
            int nP = nPlan("pln-C");
            oPlans.InsertPlanDetails(nP, 8401, 8401, DateTime.Today);
            oPlans.InsertPlanDetails(nP, 8401, 8401, DateTime.Today.AddDays(-3));
            Assert.Equal(1, oPlans.dtPlanFormsByUser("pln.gus", DateTime.Today).Rows.Count);
            Assert.Equal(1, oPlans.PlanForms("pln.gus").Rows.Count);
            Assert.False(oPlans.PlanSent("8401", DateTime.Today));

            oPlans.InsertPlanLog(8401, "pln.gus", "wf-pln-1");
            Assert.True(oPlans.PlanSent("8401", DateTime.Now));
            Assert.Equal(1, oPlans.CheckSubmitForms(8401, DateTime.Today.ToString("dd-MM-yyyy"), "pln.gus"));
            Assert.Equal(0, oPlans.CheckSubmitForms(8401, DateTime.Today.ToString("dd-MM-yyyy"), "pln.hal"));
            int nDet = Convert.ToInt32(oPlans.dtPlanFormsByUser("pln.hal", DateTime.Today).Rows[0]["ID"]);
            DataTable dt = oPlans.GetPlanEmployees(nDet, "");
            Assert.Equal(new object[] { "pln.gus", true, "pln.hal", false }, new[] { dt.Rows[0]["USERNAME"], dt.Rows[0]["IS_SENT"], dt.Rows[1]["USERNAME"], dt.Rows[1]["IS_SENT"] });
            Assert.Equal(1, oPlans.GetPlanEmployees(nDet, "pln.hal").Rows.Count);
        }
    }
}
