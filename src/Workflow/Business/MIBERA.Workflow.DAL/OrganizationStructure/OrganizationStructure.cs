using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.OrganizationStructure
{
    // Chart nodes (branch, department, position or employee) under a parent node; hand-over of pending tasks.
    public class OrganizationStructure
    {
        private readonly DBHelper oDB = new DBHelper();
        private const string sNodes = "SELECT N.*, C.NAME AS CHART_NAME, C.CHART_TYPE, P.NAME AS POSITION_NAME, P.NAME2 AS POSITION_NAME2, " +
            "E.USERNAME, E.FULL_NAME, E.FULL_NAME2 FROM WFL_CHART_NODES N LEFT JOIN WFL_CHARTS C ON C.ID = N.CHART_ID " +
            "LEFT JOIN WFL_POSITIONS P ON P.ID = N.POSITION_ID LEFT JOIN WFL_EMPLOYEES E ON E.ID = N.EMP_ID ";
        // the node :ID and all nodes under it
        private const string sSubTree = "WITH RECURSIVE S AS (SELECT ID FROM WFL_CHART_NODES WHERE ID = :ID " +
            "UNION ALL SELECT N.ID FROM WFL_CHART_NODES N JOIN S ON N.PARENT_ID = S.ID) ";
        // language 2 reads the second names; with HR integrated a position node shows the position's employee
        private const string sChartDetails = "SELECT N.*, CASE WHEN :LANG = 2 THEN COALESCE(E.FULL_NAME2, P.NAME2) ELSE COALESCE(E.FULL_NAME, P.NAME) END AS NODE_NAME, " +
            "E.USERNAME, E.IS_ACTIVE FROM WFL_CHART_NODES N JOIN WFL_CHARTS C ON C.ID = N.CHART_ID LEFT JOIN WFL_POSITIONS P ON P.ID = N.POSITION_ID " +
            "LEFT JOIN WFL_EMPLOYEES E ON E.ID = CASE WHEN :HR AND N.POSITION_ID IS NOT NULL THEN " +
            "(SELECT MIN(EP.EMP_ID) FROM WFL_EMP_POSITIONS EP WHERE EP.POSITION_ID = N.POSITION_ID) ELSE N.EMP_ID END WHERE C.CHART_TYPE = :CHART_TYPE ";
        private const string sTrans = "FROM WFL_TRANSACTIONS T JOIN WFL_DOCUMENTS D ON D.ID = T.DOCUMENT_ID ";
        // an employee's pending tasks, of a form (code = form ID), a date range and listed document IDs; empty or null matches all
        private const string sPending = "T.TO_USER = :EMP_USERNAME AND T.STATUS = 0 AND (COALESCE(:FORM_CODE, '') = '' OR CAST(T.FORM_ID AS VARCHAR) = :FORM_CODE) " +
            "AND (CAST(:FROM_DATE AS TIMESTAMP) IS NULL OR T.TRANS_DATE >= :FROM_DATE) " +
            "AND (CAST(:TO_DATE AS TIMESTAMP) IS NULL OR T.TRANS_DATE < CAST(:TO_DATE AS DATE) + 1) AND " + sDocs;
        private const string sDocs = "(COALESCE(:DOCUMENT_IDS, '') = '' OR T.DOCUMENT_ID = ANY (CAST(string_to_array(:DOCUMENT_IDS, ',') AS INTEGER[])))";

        #region Charts and nodes

        public DataTable GetCharts()
        {
            return oDB.dtFill("SELECT * FROM WFL_CHARTS ORDER BY ID");
        }

        public DataTable GetTreeByType(Int32 ChartType)
        {
            return oDB.dtFill(sNodes + "WHERE C.CHART_TYPE = :CHART_TYPE ORDER BY N.ID", "CHART_TYPE", ChartType);
        }

        public DataTable getTree(Int32 nID)
        {
            return oDB.dtFill(sNodes + "WHERE N.CHART_ID = :CHART_ID ORDER BY N.ID", "CHART_ID", nID);
        }

        public DataTable getSubTree(Int32 nID)
        {
            return oDB.dtFill(sSubTree + sNodes + "WHERE N.ID IN (SELECT ID FROM S) ORDER BY N.ID", "ID", nID);
        }

        public DataTable GetPositionTree(int nodeID)
        {
            return oDB.dtFill(sSubTree + sNodes + "WHERE N.ID IN (SELECT ID FROM S) AND N.POSITION_ID IS NOT NULL ORDER BY N.ID", "ID", nodeID);
        }

        // the chart's nodes that a node may move under: all but the node's own sub-tree
        public DataTable GetTreeWithoutSub(int chartID, int NodeID)
        {
            return oDB.dtFill(sSubTree + sNodes + "WHERE N.CHART_ID = :CHART_ID AND N.ID NOT IN (SELECT ID FROM S) ORDER BY N.ID",
                "CHART_ID", chartID, "ID", NodeID);
        }

        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch, Int32 nDept, Int32 nPosistion, string nEmpID)
        {
            return addNode(nChartID, sNodeType, nParentID, nBranch, nDept, nPosistion, String.IsNullOrEmpty(nEmpID) ? 0 : Int32.Parse(nEmpID), 0);
        }

        // a zero ID is none
        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch, Int32 nDept, Int32 nPosistion, Int32 nEmpID, Int32 nCompany)
        {
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_CHART_NODES (CHART_ID, NODE_TYPE, PARENT_ID, BRANCH_ID, DEPT_ID, POSITION_ID, EMP_ID, COMPANY_ID) " +
                "VALUES (:CHART_ID, :NODE_TYPE, NULLIF(:PARENT_ID, 0), NULLIF(:BRANCH_ID, 0), NULLIF(:DEPT_ID, 0), NULLIF(:POSITION_ID, 0), " +
                "NULLIF(:EMP_ID, 0), NULLIF(:COMPANY_ID, 0)) RETURNING ID", "CHART_ID", nChartID, "NODE_TYPE", sNodeType, "PARENT_ID", nParentID,
                "BRANCH_ID", nBranch, "DEPT_ID", nDept, "POSITION_ID", nPosistion, "EMP_ID", nEmpID, "COMPANY_ID", nCompany));
        }

        // the node goes with its sub-tree
        public void DeleteChartNode(Int32 nodeID)
        {
            oDB.nExecute(sSubTree + "DELETE FROM WFL_CHART_NODES WHERE ID IN (SELECT ID FROM S)", "ID", nodeID);
        }

        public void UpdateChart(Int32 CurrentNodeID, Int32 ParentID)
        {
            oDB.nExecute("UPDATE WFL_CHART_NODES SET PARENT_ID = NULLIF(:PARENT_ID, 0) WHERE ID = :ID", "ID", CurrentNodeID, "PARENT_ID", ParentID);
        }

        public DataTable GetAllChartDetails(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            return oDB.dtFill(sChartDetails + "ORDER BY N.ID", "CHART_TYPE", nChartType, "HR", bHrIntegrated, "LANG", bLanguage);
        }

        // nodes of inactive employees are left out
        public DataTable GetChartForActiveEmployees(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            return oDB.dtFill(sChartDetails + "AND COALESCE(E.IS_ACTIVE, 1) = 1 ORDER BY N.ID", "CHART_TYPE", nChartType, "HR", bHrIntegrated, "LANG", bLanguage);
        }

        public Int32 nGetParentNodeIdCode(String username)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT N.PARENT_ID FROM WFL_CHART_NODES N JOIN WFL_EMPLOYEES E ON E.ID = N.EMP_ID " +
                "WHERE E.USERNAME = :USERNAME ORDER BY N.ID LIMIT 1", "USERNAME", username));
        }

        #endregion

        #region Employees and positions

        public DataTable GetEmployeeByID(Int32 ID)
        {
            return oDB.dtFill("SELECT * FROM WFL_EMPLOYEES WHERE ID = :ID", "ID", ID);
        }

        public DataTable GetEmployeeInfo(string userName)
        {
            return oDB.dtFill("SELECT E.*, P.ID AS POSITION_ID, P.NAME AS POSITION_NAME, P.NAME2 AS POSITION_NAME2 FROM WFL_EMPLOYEES E " +
                "LEFT JOIN WFL_EMP_POSITIONS EP ON EP.EMP_ID = E.ID LEFT JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID WHERE E.USERNAME = :USERNAME",
                "USERNAME", userName);
        }

        public DataTable GetSignature(string EMPID)
        {
            return oDB.dtFill("SELECT * FROM WFL_SIGNATURES WHERE CAST(EMP_ID AS VARCHAR) = :EMP_ID", "EMP_ID", EMPID);
        }

        // what keeps a position from being deleted: its employees and its sub-positions
        public DataTable ValidatePositionDeletion(Int32 nPositionId)
        {
            return oDB.dtFill("SELECT 'EMPLOYEE' AS TYPE, E.ID, E.FULL_NAME AS NAME FROM WFL_EMP_POSITIONS EP JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID " +
                "WHERE EP.POSITION_ID = :ID UNION ALL SELECT 'POSITION', ID, NAME FROM WFL_POSITIONS WHERE PARENT_ID = :ID", "ID", nPositionId);
        }

        public void DeletePositionByID(Int32 nPositionId)
        {
            oDB.nExecute("DELETE FROM WFL_POSITIONS WHERE ID = :ID", "ID", nPositionId);
        }

        #endregion

        #region Change Employee WFL Subordinates

        // moves the pending tasks to the replacement and records the hand-over; true when a task moved
        public Boolean vUpdateWFLEmpSubOnAllProcesses(string sEmp_Name, string sEmp_UserName, string sRep_Name, string sRep_UserName,
            string sReplacedBy_Name, string sReplacedBy_UserName, string sFormCode, string sFormName, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            return Convert.ToBoolean(oDB.oScalar("WITH H AS (INSERT INTO WFL_HANDOVERS (EMP_NAME, EMP_USERNAME, REP_NAME, REP_USERNAME, " +
                "REPLACED_BY_NAME, REPLACED_BY_USERNAME, FORM_CODE, FORM_NAME, FROM_DATE, TO_DATE, DOCUMENT_IDS) VALUES (:EMP_NAME, :EMP_USERNAME, " +
                ":REP_NAME, :REP_USERNAME, :BY_NAME, :BY_USERNAME, :FORM_CODE, :FORM_NAME, :FROM_DATE, :TO_DATE, :DOCUMENT_IDS) RETURNING ID), " +
                "M AS (UPDATE WFL_TRANSACTIONS T SET TO_USER = :REP_USERNAME, HANDOVER_ID = (SELECT ID FROM H) WHERE " + sPending + " RETURNING T.ID) " +
                "SELECT COUNT(*) > 0 FROM M", "EMP_NAME", sEmp_Name, "EMP_USERNAME", sEmp_UserName, "REP_NAME", sRep_Name, "REP_USERNAME", sRep_UserName,
                "BY_NAME", sReplacedBy_Name, "BY_USERNAME", sReplacedBy_UserName, "FORM_CODE", sFormCode, "FORM_NAME", sFormName,
                "FROM_DATE", dtFromDate, "TO_DATE", dtToDate, "DOCUMENT_IDS", sDocumentIDs));
        }

        public DataTable dtGetAllProcessTransactions()
        {
            return oDB.dtFill("SELECT * FROM WFL_HANDOVERS ORDER BY ID DESC");
        }

        // the tasks of a hand-over (of the named replacement; empty: any)
        public DataTable dtGetTransactionDetails(Int32 nTransID, String sRepName)
        {
            return oDB.dtFill("SELECT T.*, D.WORKFLOW_ID, D.WORKFLOW_NAME, H.REP_NAME, H.REP_USERNAME " + sTrans +
                "JOIN WFL_HANDOVERS H ON H.ID = T.HANDOVER_ID WHERE H.ID = :ID AND (COALESCE(:REP_NAME, '') = '' OR H.REP_NAME = :REP_NAME) ORDER BY T.ID",
                "ID", nTransID, "REP_NAME", sRepName);
        }

        // gives the hand-over's tasks (all or the listed documents') that the replacement still holds back to the employee
        public Boolean vUpdate_WFLRestoreTransaction(int nID, String sModifiedBy_Name, String sModifiedBy_UserName, String sDocumentIDs)
        {
            return Convert.ToBoolean(oDB.oScalar("WITH H AS (UPDATE WFL_HANDOVERS SET MODIFIED_BY_NAME = :NAME, MODIFIED_BY = :USERNAME, " +
                "MODIFICATION_DATE = now() WHERE ID = :ID RETURNING EMP_USERNAME, REP_USERNAME), M AS (UPDATE WFL_TRANSACTIONS T " +
                "SET TO_USER = H.EMP_USERNAME FROM H WHERE T.HANDOVER_ID = :ID AND T.TO_USER = H.REP_USERNAME AND T.STATUS = 0 AND " + sDocs +
                " RETURNING T.ID) SELECT COUNT(*) > 0 FROM M", "ID", nID, "NAME", sModifiedBy_Name, "USERNAME", sModifiedBy_UserName, "DOCUMENT_IDS", sDocumentIDs));
        }

        public DataTable GetNeedsActionDocuemntByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            return dtPending("DISTINCT D.*", sEmpUserName, sFormCode, dtFromDate, dtToDate, sDocumentIDs);
        }

        public DataTable GetNeedsActionTasksByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate)
        {
            return dtPending("T.*, D.WORKFLOW_ID, D.WORKFLOW_NAME", sEmpUserName, sFormCode, dtFromDate, dtToDate, null);
        }

        private DataTable dtPending(string sColumns, String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            return oDB.dtFill("SELECT " + sColumns + ", F.NAME AS FORM_NAME " + sTrans + "LEFT JOIN WFL_FORMS F ON F.ID = T.FORM_ID WHERE " + sPending + " ORDER BY 1",
                "EMP_USERNAME", sEmpUserName, "FORM_CODE", sFormCode, "FROM_DATE", dtFromDate, "TO_DATE", dtToDate, "DOCUMENT_IDS", sDocumentIDs);
        }

        #endregion
    }
}
