/*
 * Business-layer pass-through for organization chart, position, employee and workflow-substitution
 * data. Every method first creates a new data-access OrganizationStructure object and stores it in
 * the orgStructure field. It then forwards its arguments unchanged and returns the DataTable, id
 * or flag the data layer gives back. Nothing is validated, cached or reshaped here, so what
 * happens on null, unknown ids or failures is decided by the data layer. No call order is
 * required, because no method relies on an object built by an earlier call.
 */
using System;
using System.Data;
using System.Web;
using Mibera.WorkFlow.DAL;
using Mibera.WorkFlow.DAL.OrganizationStructure;

namespace Mibera.WorkFlow.BLL.OrganizationStructure
{
    public class OrganizationStructure
    {
        /// <summary>
        /// Reassigned at the start of every method, so it only ever holds the data-layer object of
        /// the latest call and no method reads anything an earlier call left in it.
        /// </summary>
        DAL.OrganizationStructure.OrganizationStructure orgStructure;

        public DataTable GetCharts()
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable dt = orgStructure.GetCharts();
            return dt;
        }
        public DataTable GetEmployeeByID(Int32 ID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable dt = orgStructure.GetEmployeeByID(ID);
            return dt;
        }

        /// <summary>
        /// Deletes directly without calling ValidatePositionDeletion, so a caller wanting that
        /// check must call it first with the same position id.
        /// </summary>
        public void DeletePositionByID(Int32 nPositionId)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            orgStructure.DeletePositionByID(nPositionId);
        }

        public DataTable GetTreeByType(Int32 ChartType)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable dt = orgStructure.GetTreeByType(ChartType);
            return dt;
        }

        /// <summary>
        /// nodeID is forwarded as given, and the returned table is exactly the one the data layer
        /// builds.
        /// </summary>
        public DataTable GetPositionTree(int nodeID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable Tree = orgStructure.GetPositionTree(nodeID);

            return Tree;
        }

        /// <summary>
        /// Both the chart id and the node id go to the data layer in this order, chart first.
        /// </summary>
        public DataTable GetTreeWithoutSub(int chartID,int NodeID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable dt = orgStructure.GetTreeWithoutSub(chartID,NodeID);
            return dt;
        }
        public DataTable GetSignature(string EMPID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            DataTable dt = orgStructure.GetSignature(EMPID);
            return dt;
        }
        /// <summary>
        /// Removes a node by id with no check here for child nodes; any such rule lives in the data
        /// layer.
        /// </summary>
        public void DeleteChartNode(Int32 nodeID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            orgStructure.DeleteChartNode(nodeID);
        }
        /// <summary>
        /// There is no check here that ParentID differs from CurrentNodeID or lies outside the
        /// node's own subtree; both ids reach the data layer as given.
        /// </summary>
        public void UpdateChart(Int32 CurrentNodeID, Int32 ParentID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();

            orgStructure.UpdateChart(CurrentNodeID, ParentID);
        }
        /// <summary>
        /// Returns the data layer's table for this position id, so callers can inspect it before
        /// calling DeletePositionByID.
        /// </summary>
        public DataTable ValidatePositionDeletion(Int32 nPositionId) {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.ValidatePositionDeletion(nPositionId);
        }

        /// <summary>
        /// Adds a new node to the chart.
        /// </summary>
        /// <param name="nChartID">Chart ID</param>
        /// <param name="sNodeType">Node Type</param>
        /// <param name="nParentID">Parent Node ID</param>
        /// <param name="nBranch">Branch ID</param>
        /// <param name="nDept">Department Id</param>
        /// <param name="nPosistion">Posistion id</param>
        /// <param name="nEmpID">Employee Id</param>
        /// <returns>Int32 New Node ID</returns>
        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch,
           Int32 nDept, Int32 nPosistion, string nEmpID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();
            // The 0 is always overwritten by the data layer's result before returning, so any 0
            // the caller sees comes from the data layer itself.
            Int32 nNewNodeID = 0;
            nNewNodeID = orgStructure.addNode(nChartID,sNodeType,nParentID,nBranch,nDept,
               nPosistion,nEmpID);
            return nNewNodeID;
        }

        /// <summary>
        /// This overload takes the employee id as Int32 and adds a company id, whereas the one
        /// above takes the employee id as a string. Both return the new node id reported by the
        /// data layer.
        /// </summary>
        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch,
         Int32 nDept, Int32 nPosistion, Int32 nEmpID, Int32 nCompany)
        {
            Int32 nNewNodeID = 0;
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();
            nNewNodeID = orgStructure.addNode(nChartID, sNodeType, nParentID, nBranch, nDept,
               nPosistion, nEmpID, nCompany);
            return nNewNodeID;
        }


        public DataTable getSubOrgChart(Int32 nID)
        {
            orgStructure = new DAL.OrganizationStructure.OrganizationStructure();
            // This empty table is replaced on the next line by getSubTree's result, so the caller
            // gets exactly the data layer's table.
            DataTable dtOrgStruc = new DataTable();
            dtOrgStruc=orgStructure.getSubTree(nID);
            return dtOrgStruc;
        }

        /// <summary>
        /// Same shape as getSubOrgChart, but it forwards to getTree instead of getSubTree.
        /// </summary>
        public DataTable getOrgChart(Int32 nID)
        {
                orgStructure = new DAL.OrganizationStructure.OrganizationStructure();
                DataTable dtOrgStruc = new DataTable();
                dtOrgStruc = orgStructure.getTree(nID);
                return dtOrgStruc;
        }


        #region Additon to allow to query for specific Chart Type

        /// <summary>
        /// bLanguage is an Int32, passed through unchanged together with the chart type and the
        /// HR-integration flag.
        /// </summary>
        public DataTable GetAllChartDetails(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            DataTable dt = orgStructure.GetAllChartDetails(nChartType, bHrIntegrated, bLanguage);
            return dt;
        }

        
        /// <summary>
        /// This function selects the chart based on active employees
        /// </summary>
        public DataTable GetChartForActiveEmployees(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            // Takes the same three arguments as GetAllChartDetails but calls a separate data-layer
            // query.
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            DataTable dt = orgStructure.GetChartForActiveEmployees(nChartType, bHrIntegrated, bLanguage);
            return dt;
        }

        #endregion Additon to allow to query for specific Chart Type

        #region Change Employee WFL Subordinates

        public Boolean vUpdateWFLEmpSubOnAllProcesses(
                                string sEmp_Name, string sEmp_UserName,
                                string sRep_Name, string sRep_UserName,
                                string sReplacedBy_Name, string sReplacedBy_UserName,
                                string sFormCode, string sFormName, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            // Passes three name/username pairs plus optional form and date filters. Null dates and
            // a null sDocumentIDs reach the data layer as null, and the Boolean returned is the
            // data layer's result.
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.vUpdateWFLEmpSubOnAllProcesses(sEmp_Name, sEmp_UserName,
                                                                sRep_Name, sRep_UserName,
                                                                sReplacedBy_Name, sReplacedBy_UserName,
                                                                sFormCode, sFormName, dtFromDate, dtToDate, sDocumentIDs);
        }

        public DataTable dtGetAllProcessTransactions()
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.dtGetAllProcessTransactions();
        }

        public Boolean vUpdate_WFLRestoreTransaction(int nID, String sModifiedBy_Name, String sModifiedBy_UserName , String sDocumentIDs)
        {
            // Forwards the transaction id, the modifying user's name and username, and the
            // document ids, then returns the data layer's Boolean unchanged.
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.vUpdate_WFLRestoreTransaction(nID, sModifiedBy_Name, sModifiedBy_UserName, sDocumentIDs);
        }
        #endregion

        public DataTable GetEmployeeInfo(string userName)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.GetEmployeeInfo(userName);
        }

        
        /// <summary>
        /// Takes the same username, form code, date range and document-id filters as
        /// vUpdateWFLEmpSubOnAllProcesses, without the name pairs.
        /// </summary>
        public DataTable GetNeedsActionDocuemntByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.GetNeedsActionDocuemntByUserName(sEmpUserName, sFormCode, dtFromDate, dtToDate, sDocumentIDs);
        }

        /// <summary>
        /// Like the method above, but it has no document-id filter and calls the task query instead
        /// of the document query.
        /// </summary>
        public DataTable GetNeedsActionTasksByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.GetNeedsActionTasksByUserName(sEmpUserName, sFormCode, dtFromDate, dtToDate);
        }

        /// <summary>
        /// Passes both the transaction id and sRepName, so the returned rows depend on both values.
        /// </summary>
        public DataTable dtGetTransactionDetails(Int32 nTransID, String sRepName)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.dtGetTransactionDetails(nTransID, sRepName);
        }

        /// <summary>
        /// Returns the data layer's Int32 for this username as is; what a user with no node yields
        /// is up to the data layer.
        /// </summary>
        public Int32 nGetParentNodeIdCode(String username)
        {
            orgStructure = new Mibera.WorkFlow.DAL.OrganizationStructure.OrganizationStructure();
            return orgStructure.nGetParentNodeIdCode(username);
        }
    }
}
