/*
 * Reads and edits organization chart nodes in WFL_CHART_NODES, builds chart views joined to
 * positions and employees, and hands an employee's pending workflow tasks to a replacement and
 * back. Queries are built from constant SQL fragments for node lists, subtrees, display names and
 * task filters. A handover inserts a WFL_HANDOVERS row and tags each moved transaction with its
 * ID; restoring uses that ID to return only the tasks the replacement still holds.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.OrganizationStructure
{
    public class OrganizationStructure
    {
        private readonly DBHelper oDB = new DBHelper();
        /// <summary>
        /// Ends with WHERE so callers append a condition; LEFT joins keep nodes lacking a position
        /// or employee, and C adds no columns, only a name for conditions.
        /// </summary>
        private const string sNodes = "SELECT N.*, P.NAME AS POSITION_NAME, E.FULL_NAME FROM WFL_CHART_NODES N " +
            "LEFT JOIN HRS_CHARTS C ON C.ID = N.CHART_ID LEFT JOIN WFL_POSITIONS P ON P.ID = N.POSITION_ID LEFT JOIN WFL_EMPLOYEES E ON E.ID = N.EMP_ID WHERE ";
        // the node :ID and all under it
        private const string sSubTree = "WITH RECURSIVE S AS (SELECT ID FROM WFL_CHART_NODES WHERE ID = :ID " +
            "UNION ALL SELECT N.ID FROM WFL_CHART_NODES N JOIN S ON N.PARENT_ID = S.ID) ";
        // language 2: second names; HR integrated: a position node shows its employee
        private const string sChartDetails = "SELECT N.*, CASE WHEN :L = 2 THEN COALESCE(E.FULL_NAME2, P.NAME2) ELSE COALESCE(E.FULL_NAME, P.NAME) END AS NODE_NAME, " +
            "E.USERNAME FROM WFL_CHART_NODES N JOIN HRS_CHARTS C ON C.ID = N.CHART_ID LEFT JOIN WFL_POSITIONS P ON P.ID = N.POSITION_ID LEFT JOIN WFL_EMPLOYEES E " +
            "ON E.ID = CASE WHEN :HR THEN COALESCE((SELECT MIN(EMP_ID) FROM WFL_EMP_POSITIONS WHERE POSITION_ID = N.POSITION_ID), N.EMP_ID) ELSE N.EMP_ID END " +
            "WHERE C.CHART_TYPE = :T ";
        private const string sTrans = "FROM WFL_TRANSACTIONS T JOIN WFL_DOCUMENTS D ON D.ID = T.DOCUMENT_ID ";
        /// <summary>
        /// A null or empty DOCS matches every transaction; otherwise "4,17" keeps transactions on
        /// documents 4 and 17, and a non-integer item makes the cast fail.
        /// </summary>
        private const string sDocs = "(COALESCE(:DOCS, '') = '' OR T.DOCUMENT_ID = ANY (CAST(string_to_array(:DOCS, ',') AS INTEGER[])))";
        // an employee's pending tasks of a form (code: ID), dates and documents; empty matches all
        private const string sPending = "T.TO_USER = :EMP AND T.STATUS = 0 AND (COALESCE(:FORM, '') = '' OR CAST(T.FORM_ID AS VARCHAR) = :FORM) " +
            "AND (CAST(:FROM AS TIMESTAMP) IS NULL OR T.TRANS_DATE >= :FROM) AND (CAST(:TO AS TIMESTAMP) IS NULL OR T.TRANS_DATE < CAST(:TO AS DATE) + 1) AND " + sDocs;

        public DataTable GetCharts()
        {
            return oDB.dtFill("SELECT * FROM HRS_CHARTS ORDER BY ID");
        }

        public DataTable GetTreeByType(Int32 ChartType)
        {
            // Nodes of every chart of that type, not of a single chart.
            return oDB.dtFill(sNodes + "C.CHART_TYPE = :T ORDER BY N.ID", "T", ChartType);
        }

        public DataTable getTree(Int32 nID)
        {
            return oDB.dtFill(sNodes + "N.CHART_ID = :ID ORDER BY N.ID", "ID", nID);
        }

        public DataTable getSubTree(Int32 nID)
        {
            return oDB.dtFill(sSubTree + sNodes + "N.ID IN (SELECT ID FROM S) ORDER BY N.ID", "ID", nID);
        }

        public DataTable GetPositionTree(int nodeID)
        {
            return oDB.dtFill(sSubTree + sNodes + "N.ID IN (SELECT ID FROM S) AND N.POSITION_ID IS NOT NULL ORDER BY N.ID", "ID", nodeID);
        }

        public DataTable GetTreeWithoutSub(int chartID, int NodeID)
        {
            // Everything in the chart outside the node's subtree, so the node cannot be placed
            // under itself or a descendant.
            return oDB.dtFill(sSubTree + sNodes + "N.CHART_ID = :C AND N.ID NOT IN (SELECT ID FROM S) ORDER BY N.ID", "C", chartID, "ID", NodeID);
        }

        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch, Int32 nDept, Int32 nPosistion, string nEmpID)
        {
            // A null or empty employee string becomes 0, stored as NULL; a non-numeric one makes
            // Int32.Parse throw. The company is passed as 0.
            return addNode(nChartID, sNodeType, nParentID, nBranch, nDept, nPosistion, String.IsNullOrEmpty(nEmpID) ? 0 : Int32.Parse(nEmpID), 0);
        }

        // a zero ID is none
        public Int32 addNode(Int32 nChartID, string sNodeType, Int32 nParentID, Int32 nBranch, Int32 nDept, Int32 nPosistion, Int32 nEmpID, Int32 nCompany)
        {
            // NULLIF turns each zero into NULL, so 0 never stands for a real ID; the generated
            // node ID is returned.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_CHART_NODES (CHART_ID, NODE_TYPE, PARENT_ID, BRANCH_ID, DEPT_ID, POSITION_ID, EMP_ID, " +
                "COMPANY_ID) VALUES (:C, :T, NULLIF(:P, 0), NULLIF(:B, 0), NULLIF(:D, 0), NULLIF(:POS, 0), NULLIF(:E, 0), NULLIF(:CO, 0)) RETURNING ID",
                "C", nChartID, "T", sNodeType, "P", nParentID, "B", nBranch, "D", nDept, "POS", nPosistion, "E", nEmpID, "CO", nCompany));
        }

        // with its sub-tree
        public void DeleteChartNode(Int32 nodeID)
        {
            // The start node is in S, so the node and every descendant go in one statement.
            oDB.nExecute(sSubTree + "DELETE FROM WFL_CHART_NODES WHERE ID IN (SELECT ID FROM S)", "ID", nodeID);
        }

        public void UpdateChart(Int32 CurrentNodeID, Int32 ParentID)
        {
            // A ParentID of 0 makes the node a root.
            oDB.nExecute("UPDATE WFL_CHART_NODES SET PARENT_ID = NULLIF(:P, 0) WHERE ID = :ID", "ID", CurrentNodeID, "P", ParentID);
        }

        #region Additon to allow to query for specific Chart Type

        public DataTable GetAllChartDetails(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            // bLanguage 2 picks second names, any other value first names; with bHrIntegrated a
            // position node shows the lowest employee ID holding that position, else the node's
            // own EMP_ID.
            return oDB.dtFill(sChartDetails + "ORDER BY N.ID", "T", nChartType, "HR", bHrIntegrated, "L", bLanguage);
        }

        public DataTable GetChartForActiveEmployees(Int32 nChartType, Boolean bHrIntegrated, Int32 bLanguage)
        {
            // A node with no joined employee counts as active through COALESCE, so position-only
            // nodes stay.
            return oDB.dtFill(sChartDetails + "AND COALESCE(E.IS_ACTIVE, 1) = 1 ORDER BY N.ID", "T", nChartType, "HR", bHrIntegrated, "L", bLanguage);
        }

        #endregion

        public Int32 nGetParentNodeIdCode(String username)
        {
            // When the user sits on several nodes, the lowest node ID decides.
            return Convert.ToInt32(oDB.oScalar("SELECT N.PARENT_ID FROM WFL_CHART_NODES N JOIN WFL_EMPLOYEES E ON E.ID = N.EMP_ID WHERE E.USERNAME = :U " +
                "ORDER BY N.ID LIMIT 1", "U", username));
        }

        public DataTable GetEmployeeByID(Int32 ID)
        {
            return oDB.dtFill("SELECT * FROM WFL_EMPLOYEES WHERE ID = :ID", "ID", ID);
        }

        public DataTable GetEmployeeInfo(string userName)
        {
            // An employee with several positions yields one row per position; with none, one row
            // with null position columns.
            return oDB.dtFill("SELECT E.*, P.ID AS POSITION_ID, P.NAME AS POSITION_NAME FROM WFL_EMPLOYEES E LEFT JOIN WFL_EMP_POSITIONS EP " +
                "ON EP.EMP_ID = E.ID LEFT JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID WHERE E.USERNAME = :U", "U", userName);
        }

        public DataTable GetSignature(string EMPID)
        {
            return oDB.dtFill("SELECT * FROM HRS_SIGNATURES WHERE EMP_ID = CAST(:E AS INTEGER)", "E", EMPID);
        }

        // what keeps it from deletion
        public DataTable ValidatePositionDeletion(Int32 nPositionId)
        {
            // An empty result means nothing refers to the position; otherwise each row names an
            // employee holding it or a child position.
            return oDB.dtFill("SELECT 'EMPLOYEE' AS TYPE, EMP_ID AS ID FROM WFL_EMP_POSITIONS WHERE POSITION_ID = :ID " +
                "UNION ALL SELECT 'POSITION', ID FROM WFL_POSITIONS WHERE PARENT_ID = :ID", "ID", nPositionId);
        }

        public void DeletePositionByID(Int32 nPositionId)
        {
            // Runs no checks of its own; ValidatePositionDeletion lists what still refers to the
            // position.
            oDB.nExecute("DELETE FROM WFL_POSITIONS WHERE ID = :ID", "ID", nPositionId);
        }

        #region Change Employee WFL Subordinates

        // records it and moves the tasks; true when one moved
        public Boolean vUpdateWFLEmpSubOnAllProcesses(string sEmp_Name, string sEmp_UserName, string sRep_Name, string sRep_UserName,
            string sReplacedBy_Name, string sReplacedBy_UserName, string sFormCode, string sFormName, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            // H inserts the handover record, M moves every matching pending task to the
            // replacement and tags it with that record's ID, and the result tells whether M
            // touched a row. The handover row is written even when nothing moved, so false still
            // leaves a record.
            return Convert.ToBoolean(oDB.oScalar("WITH H AS (INSERT INTO WFL_HANDOVERS (EMP_NAME, EMP_USERNAME, REP_NAME, REP_USERNAME, BY_NAME, " +
                "BY_USERNAME, FORM_CODE, FORM_NAME, FROM_DATE, TO_DATE, DOCUMENT_IDS) VALUES (:EN, :EMP, :RN, :REP, :BN, :BU, :FORM, :FN, :FROM, :TO, :DOCS) " +
                "RETURNING ID), M AS (UPDATE WFL_TRANSACTIONS T SET TO_USER = :REP, HANDOVER_ID = (SELECT ID FROM H) WHERE " + sPending + " RETURNING 1) " +
                "SELECT COUNT(*) > 0 FROM M", "EN", sEmp_Name, "EMP", sEmp_UserName, "RN", sRep_Name, "REP", sRep_UserName, "BN", sReplacedBy_Name,
                "BU", sReplacedBy_UserName, "FORM", sFormCode, "FN", sFormName, "FROM", dtFromDate, "TO", dtToDate, "DOCS", sDocumentIDs));
        }

        public DataTable dtGetAllProcessTransactions()
        {
            return oDB.dtFill("SELECT * FROM WFL_HANDOVERS ORDER BY ID DESC");
        }

        public DataTable dtGetTransactionDetails(Int32 nTransID, String sRepName)
        {
            // nTransID is matched against the handover ID, and the handover's REP_NAME must equal
            // sRepName.
            return oDB.dtFill("SELECT T.*, D.WORKFLOW_ID, D.WORKFLOW_NAME " + sTrans + "JOIN WFL_HANDOVERS H ON H.ID = T.HANDOVER_ID " +
                "WHERE H.ID = :ID AND H.REP_NAME = :RN ORDER BY T.ID", "ID", nTransID, "RN", sRepName);
        }

        // gives back the tasks the replacement still holds
        public Boolean vUpdate_WFLRestoreTransaction(int nID, String sModifiedBy_Name, String sModifiedBy_UserName, String sDocumentIDs)
        {
            // Only tasks tagged with this handover, still pending and still held by its
            // replacement return to the original employee, narrowed by DOCS. An unknown nID leaves
            // H empty, so nothing moves and false is returned.
            return Convert.ToBoolean(oDB.oScalar("WITH H AS (UPDATE WFL_HANDOVERS SET MODIFIED_BY_NAME = :N, MODIFIED_BY = :U, MODIFICATION_DATE = now() " +
                "WHERE ID = :ID RETURNING EMP_USERNAME, REP_USERNAME), M AS (UPDATE WFL_TRANSACTIONS T SET TO_USER = H.EMP_USERNAME FROM H " +
                "WHERE T.HANDOVER_ID = :ID AND T.TO_USER = H.REP_USERNAME AND T.STATUS = 0 AND " + sDocs + " RETURNING 1) SELECT COUNT(*) > 0 FROM M",
                "ID", nID, "N", sModifiedBy_Name, "U", sModifiedBy_UserName, "DOCS", sDocumentIDs));
        }

        public DataTable GetNeedsActionDocuemntByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            // DISTINCT lists each document once even when it has several pending tasks.
            return dtPending("DISTINCT D.*", sEmpUserName, sFormCode, dtFromDate, dtToDate, sDocumentIDs);
        }

        public DataTable GetNeedsActionTasksByUserName(String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate)
        {
            return dtPending("T.*, D.WORKFLOW_ID", sEmpUserName, sFormCode, dtFromDate, dtToDate, null);
        }

        private DataTable dtPending(string sColumns, String sEmpUserName, String sFormCode, DateTime? dtFromDate, DateTime? dtToDate, String sDocumentIDs)
        {
            // The From bound includes its time; the To bound covers that whole day, since
            // TRANS_DATE must fall before the next day's start.
            return oDB.dtFill("SELECT " + sColumns + " " + sTrans + "WHERE " + sPending + " ORDER BY 1",
                "EMP", sEmpUserName, "FORM", sFormCode, "FROM", dtFromDate, "TO", dtToDate, "DOCS", sDocumentIDs);
        }

        #endregion
    }
}
