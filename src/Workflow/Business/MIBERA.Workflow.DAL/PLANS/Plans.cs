using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.PLANS
{
    // A plan schedules forms that the employees of a position send on a date; the plan log records each sending.
    public class Plans
    {
        private readonly DBHelper oDB = new DBHelper();
        private const string sDetails = "SELECT PD.*, P.NAME AS PLAN_NAME, F.NAME AS FORM_NAME, F.NAME2 AS FORM_NAME2, F.URL, POS.NAME AS POSITION_NAME " +
            "FROM WFL_PLAN_DETAILS PD JOIN WFL_PLANS P ON P.ID = PD.PLAN_ID LEFT JOIN WFL_FORMS F ON F.ID = PD.FORM_ID " +
            "LEFT JOIN WFL_POSITIONS POS ON POS.ID = PD.POSITION_ID ";
        private const string sUserPositions = "PD.POSITION_ID IN (SELECT EP.POSITION_ID FROM WFL_EMP_POSITIONS EP " +
            "JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID WHERE E.USERNAME = :USERNAME)";

        #region Plans

        public DataTable GetPlans()
        {
            return oDB.dtFill("SELECT * FROM WFL_PLANS ORDER BY ID");
        }

        public DataTable GetPlan(int PlanID)
        {
            return oDB.dtFill("SELECT * FROM WFL_PLANS WHERE ID = :ID", "ID", PlanID);
        }

        // a null filter matches all
        public DataTable SearchPlan(string planName, string planDescription, DateTime? startDate, DateTime? endDate)
        {
            return oDB.dtFill("SELECT * FROM WFL_PLANS WHERE (CAST(:NAME AS VARCHAR) IS NULL OR NAME LIKE '%' || :NAME || '%') " +
                "AND (CAST(:DESCRIPTION AS VARCHAR) IS NULL OR DESCRIPTION LIKE '%' || :DESCRIPTION || '%') " +
                "AND (CAST(:START_DATE AS DATE) IS NULL OR START_DATE >= :START_DATE) " +
                "AND (CAST(:END_DATE AS DATE) IS NULL OR END_DATE <= :END_DATE) ORDER BY ID",
                "NAME", planName, "DESCRIPTION", planDescription, "START_DATE", startDate, "END_DATE", endDate);
        }

        public void InsertPlan(string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            oDB.nExecute("INSERT INTO WFL_PLANS (NAME, DESCRIPTION, START_DATE, END_DATE) VALUES (:NAME, :DESCRIPTION, :START_DATE, :END_DATE)",
                "NAME", planName, "DESCRIPTION", planDescription, "START_DATE", startDate, "END_DATE", endDate);
        }

        public void UpdatePlan(string ID, string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            oDB.nExecute("UPDATE WFL_PLANS SET NAME = :NAME, DESCRIPTION = :DESCRIPTION, START_DATE = :START_DATE, END_DATE = :END_DATE " +
                "WHERE ID = CAST(:ID AS INTEGER)", "ID", ID, "NAME", planName, "DESCRIPTION", planDescription, "START_DATE", startDate, "END_DATE", endDate);
        }

        public void DeletePlan(int PlanID)
        {
            oDB.nExecute("DELETE FROM WFL_PLANS WHERE ID = :ID", "ID", PlanID);
        }

        // a plan of that name whose dates (dd-MM-yyyy) overlap
        public Int32 CheckExistPlans(String PlaneName, String StartDate, String EndDate)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLANS WHERE NAME = :NAME " +
                "AND START_DATE <= to_date(:END_DATE, 'DD-MM-YYYY') AND END_DATE >= to_date(:START_DATE, 'DD-MM-YYYY')",
                "NAME", PlaneName, "START_DATE", StartDate, "END_DATE", EndDate));
        }

        #endregion

        #region Plan details

        public void InsertPlanDetails(int planID, int formID, int positionId, DateTime Date)
        {
            oDB.nExecute("INSERT INTO WFL_PLAN_DETAILS (PLAN_ID, FORM_ID, POSITION_ID, PLAN_DATE) VALUES (:PLAN_ID, :FORM_ID, :POSITION_ID, :PLAN_DATE)",
                "PLAN_ID", planID, "FORM_ID", formID, "POSITION_ID", positionId, "PLAN_DATE", Date);
        }

        public void DeletePlanDetails(int PlanDetailID)
        {
            oDB.nExecute("DELETE FROM WFL_PLAN_DETAILS WHERE ID = :ID", "ID", PlanDetailID);
        }

        public void DeletePlanDetailsByPlanID(int PlanID)
        {
            oDB.nExecute("DELETE FROM WFL_PLAN_DETAILS WHERE PLAN_ID = :PLAN_ID", "PLAN_ID", PlanID);
        }

        public DataTable GetPlanDetails(int PlanID)
        {
            return oDB.dtFill(sDetails + "WHERE PD.PLAN_ID = :PLAN_ID ORDER BY PD.PLAN_DATE, PD.ID", "PLAN_ID", PlanID);
        }

        public DataTable GetPlansDetailsByPositionId(int nPositionId)
        {
            return oDB.dtFill(sDetails + "WHERE PD.POSITION_ID = :POSITION_ID ORDER BY PD.PLAN_DATE, PD.ID", "POSITION_ID", nPositionId);
        }

        public DataTable GetPlansDetailsByFormId(int nFormId)
        {
            return oDB.dtFill(sDetails + "WHERE PD.FORM_ID = :FORM_ID ORDER BY PD.PLAN_DATE, PD.ID", "FORM_ID", nFormId);
        }

        public DataTable GetPlanDetailsByDate(DateTime PlanDate, Int32? nPositionID)
        {
            return oDB.dtFill(sDetails + "WHERE PD.PLAN_DATE = CAST(:PLAN_DATE AS DATE) " +
                "AND (CAST(:POSITION_ID AS INTEGER) IS NULL OR PD.POSITION_ID = :POSITION_ID) ORDER BY PD.ID",
                "PLAN_DATE", PlanDate, "POSITION_ID", nPositionID);
        }

        public Int32 CheckPlansDetails(int planID, int formID, int positionId, string Date)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLAN_DETAILS WHERE PLAN_ID = :PLAN_ID AND FORM_ID = :FORM_ID " +
                "AND POSITION_ID = :POSITION_ID AND PLAN_DATE = to_date(:PLAN_DATE, 'DD-MM-YYYY')",
                "PLAN_ID", planID, "FORM_ID", formID, "POSITION_ID", positionId, "PLAN_DATE", Date));
        }

        // the plan's tasks by form name, position name and date (dd-MM-yyyy); an empty filter matches all
        public DataTable DBP_GET_PLAN_TASK(string formName, string position, string eventDate, int plan_id)
        {
            return oDB.dtFill(sDetails + "WHERE PD.PLAN_ID = :PLAN_ID AND (COALESCE(:FORM_NAME, '') = '' OR F.NAME LIKE '%' || :FORM_NAME || '%') " +
                "AND (COALESCE(:POSITION, '') = '' OR POS.NAME LIKE '%' || :POSITION || '%') " +
                "AND (COALESCE(:EVENT_DATE, '') = '' OR PD.PLAN_DATE = to_date(:EVENT_DATE, 'DD-MM-YYYY')) ORDER BY PD.PLAN_DATE, PD.ID",
                "PLAN_ID", plan_id, "FORM_NAME", formName, "POSITION", position, "EVENT_DATE", eventDate);
        }

        #endregion

        #region Users' planned forms and log

        public DataTable dtGetPlanFormsByUser(string sUsername, DateTime dtmPlanDate)
        {
            return oDB.dtFill(sDetails + "WHERE PD.PLAN_DATE = CAST(:PLAN_DATE AS DATE) AND " + sUserPositions + " ORDER BY PD.ID",
                "USERNAME", sUsername, "PLAN_DATE", dtmPlanDate);
        }

        // the forms planned for the user's positions, with their next date not yet past
        public DataTable PlanForms(string username)
        {
            return oDB.dtFill("SELECT F.ID, F.NAME, F.NAME2, F.URL, MIN(PD.PLAN_DATE) AS PLAN_DATE FROM WFL_PLAN_DETAILS PD " +
                "JOIN WFL_FORMS F ON F.ID = PD.FORM_ID WHERE PD.PLAN_DATE >= CURRENT_DATE AND " + sUserPositions +
                " GROUP BY F.ID, F.NAME, F.NAME2, F.URL ORDER BY 5, 1", "USERNAME", username);
        }

        public void InsertPlanLog(int formID, string username, string workflowID)
        {
            oDB.nExecute("INSERT INTO WFL_PLAN_LOG (FORM_ID, USERNAME, WORKFLOW_ID) VALUES (:FORM_ID, :USERNAME, :WORKFLOW_ID)",
                "FORM_ID", formID, "USERNAME", username, "WORKFLOW_ID", workflowID);
        }

        public Boolean PlanSent(String FormID, DateTime SendingDate)
        {
            return Convert.ToBoolean(oDB.oScalar("SELECT EXISTS (SELECT 1 FROM WFL_PLAN_LOG WHERE FORM_ID = CAST(:FORM_ID AS INTEGER) " +
                "AND CAST(SENDING_DATE AS DATE) = CAST(:SENDING_DATE AS DATE))", "FORM_ID", FormID, "SENDING_DATE", SendingDate));
        }

        public Int32 CheckSubmitForms(Int32 nFormID, string sSendingDate, string sUsername)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLAN_LOG WHERE FORM_ID = :FORM_ID AND USERNAME = :USERNAME " +
                "AND CAST(SENDING_DATE AS DATE) = to_date(:SENDING_DATE, 'DD-MM-YYYY')",
                "FORM_ID", nFormID, "SENDING_DATE", sSendingDate, "USERNAME", sUsername));
        }

        // the employees of the detail's position (or only the given user), with whether each sent the form that day
        public DataTable GetPlanEmployees(int nPlan_Det_ID, string sUsername)
        {
            return oDB.dtFill("SELECT E.*, EXISTS (SELECT 1 FROM WFL_PLAN_LOG L WHERE L.FORM_ID = PD.FORM_ID AND L.USERNAME = E.USERNAME " +
                "AND CAST(L.SENDING_DATE AS DATE) = PD.PLAN_DATE) AS IS_SENT FROM WFL_PLAN_DETAILS PD " +
                "JOIN WFL_EMP_POSITIONS EP ON EP.POSITION_ID = PD.POSITION_ID JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID " +
                "WHERE PD.ID = :ID AND (COALESCE(:USERNAME, '') = '' OR E.USERNAME = :USERNAME) ORDER BY E.ID",
                "ID", nPlan_Det_ID, "USERNAME", sUsername);
        }

        #endregion
    }
}
