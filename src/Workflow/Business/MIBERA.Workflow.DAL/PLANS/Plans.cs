/*
 * Manages plans, their details and the log of sent forms. Detail queries share one SELECT head,
 * which adds the form and position names and ends in "WHERE ", and a user clause that limits
 * details to positions the user holds. The log is written by InsertPlanLog and read by PlanSent,
 * CheckSubmitForms and GetPlanEmployees, which each compare the day of SENDING_DATE with a date.
 * Dates passed as text must be in dd-MM-yyyy form.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.PLANS
{
    // a plan detail: a form that a position's employees send on a date; the log: each sending
    public class Plans
    {
        private readonly DBHelper oDB = new DBHelper();
        /// <summary>
        /// The LEFT JOINs keep a detail whose form or position is missing, with null names.
        /// </summary>
        private const string sDetails = "SELECT PD.*, F.NAME AS FORM_NAME, F.URL, P.NAME AS POSITION_NAME FROM WFL_PLAN_DETAILS PD " +
            "LEFT JOIN WFL_FORMS F ON F.ID = PD.FORM_ID LEFT JOIN WFL_POSITIONS P ON P.ID = PD.POSITION_ID WHERE ";
        /// <summary>
        /// Starts with AND, so it must follow a condition and come before any ORDER BY. It needs
        /// the parameter U, the user name.
        /// </summary>
        private const string sUserPositions = " AND PD.POSITION_ID IN (SELECT EP.POSITION_ID FROM WFL_EMP_POSITIONS EP " +
            "JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID WHERE E.USERNAME = :U)";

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
            // Name and description match as substrings, case as given. The dates keep plans lying
            // inside the range: starting on or after S and ending on or before E.
            return oDB.dtFill("SELECT * FROM WFL_PLANS WHERE (CAST(:N AS VARCHAR) IS NULL OR NAME LIKE '%' || :N || '%') " +
                "AND (CAST(:D AS VARCHAR) IS NULL OR DESCRIPTION LIKE '%' || :D || '%') AND (CAST(:S AS DATE) IS NULL OR START_DATE >= :S) " +
                "AND (CAST(:E AS DATE) IS NULL OR END_DATE <= :E) ORDER BY ID", "N", planName, "D", planDescription, "S", startDate, "E", endDate);
        }

        public void InsertPlan(string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            oDB.nExecute("INSERT INTO WFL_PLANS (NAME, DESCRIPTION, START_DATE, END_DATE) VALUES (:N, :D, :S, :E)",
                "N", planName, "D", planDescription, "S", startDate, "E", endDate);
        }

        public void UpdatePlan(string ID, string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            oDB.nExecute("UPDATE WFL_PLANS SET NAME = :N, DESCRIPTION = :D, START_DATE = :S, END_DATE = :E WHERE ID = CAST(:ID AS INTEGER)",
                "ID", ID, "N", planName, "D", planDescription, "S", startDate, "E", endDate);
        }

        public void DeletePlan(int PlanID)
        {
            oDB.nExecute("DELETE FROM WFL_PLANS WHERE ID = :ID", "ID", PlanID);
        }

        // same name, overlapping dates (dd-MM-yyyy)
        public Int32 CheckExistPlans(String PlaneName, String StartDate, String EndDate)
        {
            // Two plans clash when each starts on or before the day the other ends. For example,
            // an existing plan from the 1st to the 31st of a month clashes with a new one from the
            // 15th of that month to the 10th of the next.
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLANS WHERE NAME = :N AND START_DATE <= to_date(:E, 'DD-MM-YYYY') " +
                "AND END_DATE >= to_date(:S, 'DD-MM-YYYY')", "N", PlaneName, "S", StartDate, "E", EndDate));
        }

        public void InsertPlanDetails(int planID, int formID, int positionId, DateTime Date)
        {
            oDB.nExecute("INSERT INTO WFL_PLAN_DETAILS (PLAN_ID, FORM_ID, POSITION_ID, PLAN_DATE) VALUES (:P, :F, :POS, :D)",
                "P", planID, "F", formID, "POS", positionId, "D", Date);
        }

        public void DeletePlanDetails(int PlanDetailID)
        {
            oDB.nExecute("DELETE FROM WFL_PLAN_DETAILS WHERE ID = :ID", "ID", PlanDetailID);
        }

        public void DeletePlanDetailsByPlanID(int PlanID)
        {
            oDB.nExecute("DELETE FROM WFL_PLAN_DETAILS WHERE PLAN_ID = :P", "P", PlanID);
        }

        public DataTable GetPlanDetails(int PlanID)
        {
            return oDB.dtFill(sDetails + "PD.PLAN_ID = :P ORDER BY PD.ID", "P", PlanID);
        }

        public DataTable GetPlansDetailsByPositionId(int nPositionId)
        {
            return oDB.dtFill(sDetails + "PD.POSITION_ID = :POS ORDER BY PD.ID", "POS", nPositionId);
        }

        public DataTable GetPlansDetailsByFormId(int nFormId)
        {
            return oDB.dtFill(sDetails + "PD.FORM_ID = :F ORDER BY PD.ID", "F", nFormId);
        }

        public DataTable GetPlanDetailsByDate(DateTime PlanDate, Int32? nPositionID)
        {
            // A null position returns that day's details for every position.
            return oDB.dtFill(sDetails + "PD.PLAN_DATE = CAST(:D AS DATE) AND (CAST(:POS AS INTEGER) IS NULL OR PD.POSITION_ID = :POS) ORDER BY PD.ID",
                "D", PlanDate, "POS", nPositionID);
        }

        public Int32 CheckPlansDetails(int planID, int formID, int positionId, string Date)
        {
            // A count above zero means the same plan, form, position and day are already recorded.
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLAN_DETAILS WHERE PLAN_ID = :P AND FORM_ID = :F AND POSITION_ID = :POS " +
                "AND PLAN_DATE = to_date(:D, 'DD-MM-YYYY')", "P", planID, "F", formID, "POS", positionId, "D", Date));
        }

        // an empty filter matches all
        public DataTable DBP_GET_PLAN_TASK(string formName, string position, string eventDate, int plan_id)
        {
            // Rows whose form or position is missing drop out here, because a null name never
            // matches LIKE. An empty date keeps every date.
            return oDB.dtFill(sDetails + "PD.PLAN_ID = :P AND F.NAME LIKE '%' || COALESCE(:F, '') || '%' AND P.NAME LIKE '%' || COALESCE(:POS, '') || '%' " +
                "AND (COALESCE(:D, '') = '' OR PD.PLAN_DATE = to_date(:D, 'DD-MM-YYYY')) ORDER BY PD.ID", "P", plan_id, "F", formName, "POS", position, "D", eventDate);
        }

        public DataTable dtGetPlanFormsByUser(string sUsername, DateTime dtmPlanDate)
        {
            return oDB.dtFill(sDetails + "PD.PLAN_DATE = CAST(:D AS DATE)" + sUserPositions, "U", sUsername, "D", dtmPlanDate);
        }

        // from today on
        public DataTable PlanForms(string username)
        {
            // Sorted by plan date, earliest first.
            return oDB.dtFill(sDetails + "PD.PLAN_DATE >= CURRENT_DATE" + sUserPositions + " ORDER BY PD.PLAN_DATE", "U", username);
        }

        public void InsertPlanLog(int formID, string username, string workflowID)
        {
            // Only the form, user and workflow are written; SENDING_DATE is not set here.
            oDB.nExecute("INSERT INTO WFL_PLAN_LOG (FORM_ID, USERNAME, WORKFLOW_ID) VALUES (:F, :U, :WF)", "F", formID, "U", username, "WF", workflowID);
        }

        public Boolean PlanSent(String FormID, DateTime SendingDate)
        {
            // True when anyone logged the form on that day; CheckSubmitForms narrows this to one
            // user.
            return Convert.ToBoolean(oDB.oScalar("SELECT EXISTS (SELECT 1 FROM WFL_PLAN_LOG WHERE FORM_ID = CAST(:F AS INTEGER) " +
                "AND CAST(SENDING_DATE AS DATE) = CAST(:D AS DATE))", "F", FormID, "D", SendingDate));
        }

        public Int32 CheckSubmitForms(Int32 nFormID, string sSendingDate, string sUsername)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_PLAN_LOG WHERE FORM_ID = :F AND USERNAME = :U " +
                "AND CAST(SENDING_DATE AS DATE) = to_date(:D, 'DD-MM-YYYY')", "F", nFormID, "D", sSendingDate, "U", sUsername));
        }

        // the position's employees (or the user), and whether each sent it
        public DataTable GetPlanEmployees(int nPlan_Det_ID, string sUsername)
        {
            // Returns one row per employee linked to the detail's position. IS_SENT is true when
            // the log holds that form from that user on the plan date. A null or empty user name
            // becomes '%', which matches every employee.
            return oDB.dtFill("SELECT E.*, EXISTS (SELECT 1 FROM WFL_PLAN_LOG L WHERE L.FORM_ID = PD.FORM_ID AND L.USERNAME = E.USERNAME " +
                "AND CAST(L.SENDING_DATE AS DATE) = PD.PLAN_DATE) AS IS_SENT FROM WFL_PLAN_DETAILS PD JOIN WFL_EMP_POSITIONS EP ON " +
                "EP.POSITION_ID = PD.POSITION_ID JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID WHERE PD.ID = :ID AND E.USERNAME LIKE COALESCE(NULLIF(:U, ''), '%') " +
                "ORDER BY E.ID", "ID", nPlan_Det_ID, "U", sUsername);
        }
    }
}
