/*
 * Tests the organization structure. A chart is built from position and employee nodes, read whole,
 * by subtree, by type and for active employees only, then rearranged and pruned. Employees and
 * positions are looked up and deleted, and pending tasks are handed over to a replacement and
 * restored. Sql, Task and N come from WorkflowUserTransactionsTests.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using static Mibera.Workflow.Tests.WorkflowUserTransactionsTests;
using Org = Mibera.WorkFlow.BLL.OrganizationStructure.OrganizationStructure;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class OrganizationStructureTests
    {
        private readonly Org o = new Org();
        private static int[] Ids(DataTable dt) { return dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray(); }

        [Fact]
        public void Chart_nodes_employees_and_positions()
        {
            // Seeds chart 8501 of type 85 and two positions, 8501 held and 8502 free. It also adds
            // two employees, 8501 active with a signature and 8502 inactive.
            Sql("INSERT INTO HRS_CHARTS (ID, CHART_TYPE) VALUES (8501, 85); INSERT INTO WFL_POSITIONS (ID, NAME, NAME2) VALUES (8501, 'head', 'head2'), (8502, '', ''); " +
                "INSERT INTO WFL_EMPLOYEES (ID, USERNAME, FULL_NAME2, IS_ACTIVE) VALUES (8501, 'org.i', 'Ida2', 1), (8502, 'org.j', '', 0); " +
                "INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID) VALUES (8501, 8501); INSERT INTO HRS_SIGNATURES (EMP_ID) VALUES (8501)");
            // The root is a position node; Ida and then Jon are employee nodes below it, added
            // through different overloads.
            int nRoot = o.addNode(8501, "P", 0, 0, 0, 8501, "");
            int nIda = o.addNode(8501, "E", nRoot, 0, 0, 0, 8501, 1);
            int nJon = o.addNode(8501, "E", nIda, 0, 0, 0, "8502");
            Assert.Contains(8501, Ids(o.GetCharts()));
            Assert.Equal(new[] { nRoot, nIda, nJon }, Ids(o.GetTreeByType(85)));
            // Leaving out Ida's branch leaves only the root, and org.j's parent node is Ida.
            Assert.Equal(new[] { nRoot, nRoot, nIda }, new[] { Ids(o.GetTreeWithoutSub(8501, nIda)).Single(), Ids(o.GetPositionTree(nRoot)).Single(),
                o.nGetParentNodeIdCode("org.j") });
            o.UpdateChart(nJon, nRoot);
            Assert.Equal(new[] { nIda }, Ids(o.getSubOrgChart(nIda)));
            Assert.Equal(new[] { "Ida2", "head2" }, new[] { true, false }.Select(b => o.GetAllChartDetails(85, b, 2).Rows[0]["NODE_NAME"]));
            // Jon's employee is inactive, so only the root and Ida remain.
            Assert.Equal(new[] { nRoot, nIda }, Ids(o.GetChartForActiveEmployees(85, false, 1)));
            o.UpdateChart(nJon, nIda);
            o.DeleteChartNode(nIda);
            // Jon was moved back under Ida, so deleting Ida takes Jon too and leaves only the
            // root.
            Assert.Equal(new[] { nRoot }, Ids(o.getOrgChart(8501)));

            // Position 8501 is held by an employee, so its deletion check returns an EMPLOYEE row;
            // 8502 returns none and is deleted below.
            Assert.Equal(new object[] { "org.i", "head", 1, "EMPLOYEE", 0 }, new[] { o.GetEmployeeByID(8501).Rows[0]["USERNAME"],
                o.GetEmployeeInfo("org.i").Rows[0]["POSITION_NAME"], N(o.GetSignature("8501")), o.ValidatePositionDeletion(8501).Rows[0]["TYPE"], N(o.ValidatePositionDeletion(8502)) });
            o.DeletePositionByID(8502);
            Assert.Null(new Mibera.WorkFlow.DAL.DBHelper().oScalar("SELECT ID FROM WFL_POSITIONS WHERE ID = 8502"));
        }

        // a hand-over moves the pending tasks (all, or the listed documents'); a restore gives back what the replacement still holds
        [Fact]
        public void Hand_over_moves_pending_tasks_and_restore_gives_them_back()
        {
            // The second task is created with 2 instead of 0, and only the other two need action.
            int[] nDocs = { Task("wf-org0", 8700, "org.m", 0), Task("wf-org1", 8701, "org.m", 2), Task("wf-org2", 8702, "org.m", 0) };
            Assert.Equal(new[] { nDocs[0], nDocs[2] }, Ids(o.GetNeedsActionDocuemntByUserName("org.m", null, DateTime.Today, DateTime.Today, "")));
            Assert.Equal(1, N(o.GetNeedsActionTasksByUserName("org.m", "8702", null, null)));
            // The first hand-over to org.n covers only the two listed documents.
            Assert.True(o.vUpdateWFLEmpSubOnAllProcesses("M", "org.m", "Ned", "org.n", "A", "org.a", "", "", null, null, nDocs[0] + "," + nDocs[1]));
            Assert.True(new Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions().AuthorizeTaskForUser("org.n", "wf-org0", "Executing", false, "Act"));
            // The second covers 8702 within today's dates, after which org.m has no pending tasks.
            Assert.True(o.vUpdateWFLEmpSubOnAllProcesses("M", "org.m", "Ned", "org.n", "A", "org.a", "8702", "F", DateTime.Today, DateTime.Today, null));
            Assert.Equal(0, N(o.GetNeedsActionTasksByUserName("org.m", null, null, null)));
            int nH = Ids(o.dtGetAllProcessTransactions())[0];
            Assert.Equal(1, N(o.dtGetTransactionDetails(nH, "Ned")));
            // A restore succeeds once and repeating it returns false; org.m gets back only the
            // third document's task.
            Assert.Equal(new[] { true, false }, new[] { o.vUpdate_WFLRestoreTransaction(nH, "A", "org.a", ""), o.vUpdate_WFLRestoreTransaction(nH, "A", "org.a", "") });
            Assert.Equal(new[] { nDocs[2] }, Ids(o.GetNeedsActionDocuemntByUserName("org.m", null, null, null, null)));
        }
    }
}
