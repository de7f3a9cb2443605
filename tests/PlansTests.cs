/*
 * Tests the plans business object against the shared database. Each test creates plans through
 * nPlan, attaches details, then compares the counts and flags from the search, lookup and check
 * methods before deleting. Every plan nPlan creates spans five days before and after the fixed day
 * d. Row counts and raw inserts use the N and Sql helpers imported statically from the
 * transactions tests.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using static Mibera.Workflow.Tests.WorkflowUserTransactionsTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class PlansTests
    {
        private readonly Mibera.WorkFlow.BLL.PLANS.Plans o = new Mibera.WorkFlow.BLL.PLANS.Plans();
        private static readonly DateTime d = new DateTime(2031, 3, 15);

        /// <summary>
        /// Single throws if the name is missing or appears twice, so a leftover row with the same
        /// name fails here rather than yielding a wrong ID.
        /// </summary>
        private int nPlan(string sName)
        {
            o.InsertPlan(sName, "desc", d.AddDays(-5), d.AddDays(5));
            return Convert.ToInt32(o.GetPlans().AsEnumerable().Single(r => (string)r["NAME"] == sName)["ID"]);
        }

        [Fact]
        public void Plans_are_inserted_searched_updated_and_deleted()
        {
            int nID = nPlan("pln-A");
            o.UpdatePlan(nID.ToString(), "pln-A2", "yearly", d, d.AddDays(30));
            // The second search passes only the old name 'pln-A' and the day after d and still
            // expects one row. The name filter therefore matches part of 'pln-A2', and that day
            // lies in the updated range d to d+30.
            Assert.Equal(new object[] { "yearly", 1, 0, 1 }, new[] { o.GetPlan(nID).Rows[0]["DESCRIPTION"], N(o.SearchPlan("pln-A2", " ", "dd-mm-yyyy", "")),
                N(o.SearchPlan("pln-A", "year", "16-03-2031", "")), o.CheckExistPlans("pln-A2", "01-04-2031", "30-04-2031") });
            o.DeletePlan(nID);
            Assert.Equal(0, N(o.GetPlan(nID)));
        }

        [Fact]
        public void Plan_details_are_kept_and_deleted_by_detail_or_by_plan()
        {
            // Form and position share ID 8301 so each detail insert below can pass the same value
            // for both.
            Sql("INSERT INTO WFL_FORMS (ID, NAME) VALUES (8301, 'pln-form'); INSERT INTO WFL_POSITIONS (ID, NAME) VALUES (8301, 'pln-clerk')");
            int nA = nPlan("pln-B"), nB = nPlan("pln-C");
            o.InsertPlanDetails(nA, 8301, 8301, d);
            o.InsertPlanDetails(nA, 8301, 8301, d.AddDays(1));
            o.InsertPlanDetails(nB, 8301, 8301, d);
            // Three details exist in all, two of them on day d (one per plan), giving 3, 3, 2; the
            // detail check on the day after d finds plan A's second row.
            Assert.Equal(new[] { 3, 3, 2, 1, 1 }, new[] { N(o.GetPlansDetailsByPositionId(8301)), N(o.GetPlansDetailsByFormId(8301)),
                N(o.GetPlanDetailsByDate(d, 8301)), o.CheckPlansDetails(nA, 8301, 8301, "16-03-2031"), N(o.DBP_GET_PLAN_TASK("form", "clerk", "15-03-2031", nA)) });
            o.DeletePlanDetails(Convert.ToInt32(o.GetPlanDetails(nA).Rows[0]["ID"]));
            Assert.Equal(1, N(o.GetPlanDetails(nA)));
            // Only plan A's remaining detail goes; plan B keeps its one row.
            o.DeletePlanDetailsByPlanID(nA);
            Assert.Equal(new[] { 0, 1 }, new[] { N(o.GetPlanDetails(nA)), N(o.GetPlanDetails(nB)) });
        }

        [Fact]
        public void Planned_forms_of_a_user_and_the_plan_log()
        {
            Sql("INSERT INTO WFL_EMPLOYEES (ID, USERNAME) VALUES (8401, 'pln.g'), (8402, 'pln.h'); INSERT INTO WFL_FORMS (ID) VALUES (8401); " +
                "INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID) VALUES (8401, 8401), (8402, 8401)");
            // Dated today because dtPlanFormsByUser and PlanSent are queried for today; both
            // employees hold position 8401, so GetPlanEmployees lists two rows and only the one
            // who logged the plan shows IS_SENT true.
            o.InsertPlanDetails(nPlan("pln-D"), 8401, 8401, DateTime.Today);
            int nDet = Convert.ToInt32(o.dtPlanFormsByUser("pln.g", DateTime.Today).Rows[0]["ID"]);
            Assert.False(o.PlanSent("8401", DateTime.Today));
            o.InsertPlanLog(8401, "pln.g", "wf-pln");
            DataTable dt = o.GetPlanEmployees(nDet, "");
            Assert.Equal(new object[] { 1, true, 1, "pln.g", true, false }, new[] { N(o.PlanForms("pln.g")), o.PlanSent("8401", DateTime.Today),
                o.CheckSubmitForms(8401, DateTime.Today.ToString("dd-MM-yyyy"), "pln.g"), dt.Rows[0]["USERNAME"], dt.Rows[0]["IS_SENT"], dt.Rows[1]["IS_SENT"] });
        }
    }
}
