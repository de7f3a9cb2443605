using System;
using System.Data;
using System.Linq;
using Xunit;
using St = Mibera.WorkFlow.DAL.UserSide.WorkflowUserTransactions.DocumentStatus;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class OrganizationStructureTests
    {
        private readonly Mibera.WorkFlow.BLL.OrganizationStructure.OrganizationStructure oOrg = new Mibera.WorkFlow.BLL.OrganizationStructure.OrganizationStructure();
        private static int[] Ids(DataTable dt) { return dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray(); }

        [Fact]
        public void Chart_nodes_are_added_moved_listed_and_deleted_with_their_sub_tree()
        {
            WorkflowUserTransactionsTests.Sql("INSERT INTO WFL_CHARTS (ID, NAME, CHART_TYPE) VALUES (8501, 'org-chart', 85); " +
                "INSERT INTO WFL_POSITIONS (ID, NAME, NAME2) VALUES (8501, 'org-head', 'org-head2'); INSERT INTO WFL_EMPLOYEES (ID, USERNAME, FULL_NAME2, IS_ACTIVE) " +
                "VALUES (8501, 'org.ida', 'Ida2', 1), (8502, 'org.jon', 'Jon2', 0); INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID) VALUES (8501, 8501)");
            int nRoot = oOrg.addNode(8501, "P", 0, 0, 0, 8501, "");
            int nIda = oOrg.addNode(8501, "E", nRoot, 0, 0, 0, 8501, 1);
            int nJon = oOrg.addNode(8501, "E", nIda, 0, 0, 0, "8502");
            Assert.Contains(8501, Ids(oOrg.GetCharts()));
            Assert.Equal(new[] { nRoot, nIda, nJon }, Ids(oOrg.getOrgChart(8501)));
            Assert.Equal(new[] { nRoot, nIda, nJon }, Ids(oOrg.GetTreeByType(85)));
            Assert.Equal(new[] { nIda, nJon }, Ids(oOrg.getSubOrgChart(nIda)));
            Assert.Equal(new[] { nRoot }, Ids(oOrg.GetTreeWithoutSub(8501, nIda)));
            Assert.Equal(new[] { nRoot }, Ids(oOrg.GetPositionTree(nRoot)));
            Assert.Equal(nIda, oOrg.nGetParentNodeIdCode("org.jon"));
            oOrg.UpdateChart(nJon, nRoot);
            Assert.Equal(new[] { nIda }, Ids(oOrg.getSubOrgChart(nIda)));

            DataRow drHr = oOrg.GetAllChartDetails(85, true, 2).Rows[0], dr = oOrg.GetAllChartDetails(85, false, 2).Rows[0];
            Assert.Equal(new object[] { "Ida2", "org.ida", "org-head2", DBNull.Value }, new[] { drHr["NODE_NAME"], drHr["USERNAME"], dr["NODE_NAME"], dr["USERNAME"] });
            Assert.Equal(new[] { nRoot, nIda }, Ids(oOrg.GetChartForActiveEmployees(85, false, 1)));

            oOrg.UpdateChart(nJon, nIda);
            oOrg.DeleteChartNode(nIda);
            Assert.Equal(new[] { nRoot }, Ids(oOrg.getOrgChart(8501)));
        }

        [Fact]
        public void Employees_signatures_and_position_deletion()
        {
            WorkflowUserTransactionsTests.Sql("INSERT INTO WFL_POSITIONS (ID, NAME) VALUES (8601, 'org-boss'), (8602, 'org-aide'), (8603, 'org-temp'); " +
                "UPDATE WFL_POSITIONS SET PARENT_ID = 8601 WHERE ID = 8602; INSERT INTO WFL_EMPLOYEES (ID, USERNAME, FULL_NAME) VALUES (8601, 'org.kim', 'Kim Org'); " +
                "INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID) VALUES (8601, 8602); INSERT INTO WFL_SIGNATURES (USERNAME, EMP_ID) VALUES ('org.kim', '8601')");
            Assert.Equal("org.kim", oOrg.GetEmployeeByID(8601).Rows[0]["USERNAME"]);
            Assert.Equal("org-aide", oOrg.GetEmployeeInfo("org.kim").Rows[0]["POSITION_NAME"]);
            Assert.Equal("org.kim", oOrg.GetSignature("8601").Rows[0]["USERNAME"]);
            Assert.Equal("POSITION", oOrg.ValidatePositionDeletion(8601).Rows[0]["TYPE"]);
            Assert.Equal("EMPLOYEE", oOrg.ValidatePositionDeletion(8602).Rows[0]["TYPE"]);
            Assert.Equal(0, oOrg.ValidatePositionDeletion(8603).Rows.Count);
            oOrg.DeletePositionByID(8603);
            Assert.Equal(1, new Mibera.WorkFlow.DAL.DBHelper().dtFill("SELECT ID FROM WFL_POSITIONS WHERE ID IN (8601, 8603)").Rows.Count);
        }

        // a hand-over moves the pending tasks (all, or the listed documents') and a restore gives back what the replacement still holds
        [Fact]
        public void Hand_over_moves_pending_tasks_and_restore_gives_them_back()
        {
            var oTrans = new Mibera.WorkFlow.BLL.UserSide.WorkflowUserTransactions();
            int[] nDocs = new int[3];
            for (int i = 0; i < 3; i++)
            {
                oTrans.AddTransaction("wf-org-" + i, "org-x", "org.lee", St.Sent, null, null);
                nDocs[i] = Convert.ToInt32(oTrans.GetWorkflowDocuments("wf-org-" + i).Rows[0]["DOCUMENT_ID"]);
                WorkflowUserTransactionsTests.Sql("INSERT INTO WFL_ACTIVITIES (ID, DOCUMENT_ID, ACTIVITY_NAME, STATUS) VALUES (:A, :D, 'Act', 'Executing'); " +
                    "INSERT INTO WFL_TRANSACTIONS (DOCUMENT_ID, ACTIVITY_ID, FORM_ID, TO_USER, STATUS) VALUES (:D, :A, :F, 'org.max', :S)",
                    "A", 8700 + i, "D", nDocs[i], "F", i == 2 ? 2 : 1, "S", i == 1 ? 2 : 0);
            }
            Assert.Equal(new[] { nDocs[0], nDocs[2] }, Ids(oOrg.GetNeedsActionDocuemntByUserName("org.max", null, DateTime.Today, DateTime.Today, "")));
            Assert.Equal(1, oOrg.GetNeedsActionTasksByUserName("org.max", "2", null, null).Rows.Count);
            Assert.Equal(0, oOrg.GetNeedsActionTasksByUserName("org.max", null, DateTime.Today.AddDays(1), null).Rows.Count);

            Assert.True(oOrg.vUpdateWFLEmpSubOnAllProcesses("Max", "org.max", "Ned", "org.ned", "Admin", "org.adm", "", "", null, null, nDocs[0] + "," + nDocs[1]));
            Assert.True(oTrans.AuthorizeTaskForUser("org.ned", "wf-org-0", "Executing", false, "Act"));
            Assert.False(oTrans.AuthorizeTaskForUser("org.max", "wf-org-0", "Executing", false, "Act"));
            Assert.True(oTrans.AuthorizeTaskForUser("org.max", "wf-org-2", "Executing", false, "Act"));
            Assert.True(oOrg.vUpdateWFLEmpSubOnAllProcesses("Max", "org.max", "Ned", "org.ned", "Admin", "org.adm", "2", "F2", DateTime.Today, DateTime.Today, null));
            Assert.Equal(0, oOrg.GetNeedsActionTasksByUserName("org.max", null, null, null).Rows.Count);

            DataRow drH = oOrg.dtGetAllProcessTransactions().AsEnumerable().First(r => (string)r["REP_USERNAME"] == "org.ned");
            int nH = Convert.ToInt32(drH["ID"]);
            Assert.Equal("2", drH["FORM_CODE"]);
            Assert.Equal(1, oOrg.dtGetTransactionDetails(nH, "Ned").Rows.Count);
            Assert.Equal(0, oOrg.dtGetTransactionDetails(nH, "Other").Rows.Count);
            Assert.True(oOrg.vUpdate_WFLRestoreTransaction(nH, "Admin", "org.adm", ""));
            Assert.False(oOrg.vUpdate_WFLRestoreTransaction(nH, "Admin", "org.adm", ""));
            Assert.Equal(new[] { nDocs[2] }, Ids(oOrg.GetNeedsActionDocuemntByUserName("org.max", null, null, null, null)));
            Assert.Equal(1, oOrg.GetNeedsActionTasksByUserName("org.ned", null, null, null).Rows.Count);
        }
    }
}
