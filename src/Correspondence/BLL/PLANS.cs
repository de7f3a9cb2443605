/*
 * Business-layer wrapper for plans, their per-form and per-position details, and plan send logs.
 * Each method creates its own data-access Plans object, calls one method on it and returns that
 * result. SearchPlan is the only one that transforms its input: it turns blank text into null and
 * parses "dd-mm-yyyy" strings into dates before the query. The Check* methods pass dates as
 * strings without parsing them, so their format is left to the caller and the data layer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Mibera.WorkFlow.DAL.PLANS;

namespace Mibera.WorkFlow.BLL.PLANS
{
    public class Plans
    {
        /// <summary>
        /// A fresh data-layer object per call means no state is kept between calls on this wrapper.
        /// </summary>
        public DataTable GetPlans()
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans ();
            DataTable dt = plan.GetPlans();
            return dt;
        }

        public DataTable GetPlansDetailsByPositionId(int nPositionId)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlansDetailsByPositionId(nPositionId);
            return dt;
        }

        public DataTable GetPlansDetailsByFormId(int nFormId)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlansDetailsByFormId(nFormId);
            return dt;
        }

        /// <summary>
        /// Returns a table rather than a single record, so callers must handle zero or several
        /// rows.
        /// </summary>
        public DataTable GetPlan(int PlanID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlan(PlanID);
            return dt;
        }


        public DataTable SearchPlan(string planName, string planDescription, string startDate, string endDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();

            /**check for empty search fields. Stored procedure need null values for searching types..**/
            planName = (planName.Trim() == string.Empty) ? null : planName;
            // Trim is used only for the blank test, so a non-blank value is passed on untrimmed ("
            // abc " stays " abc "). A null argument throws on Trim here, as planName does on the
            // line above.
            planDescription = (planDescription.Trim() == string.Empty) ? null : planDescription;
            // The placeholder text "dd-mm-yyyy" is treated like an empty field and becomes null.
            // Otherwise the trimmed text is split on '-', and parts [2], [1] and [0] become year,
            // month and day. Fewer than three parts throws IndexOutOfRangeException, non-numeric
            // parts throw FormatException, and an impossible day or month throws
            // ArgumentOutOfRangeException.
            DateTime? startDateTime = (string.IsNullOrEmpty(startDate.Trim()) || startDate.Trim() == "dd-mm-yyyy") ? (System.DateTime?)null : new DateTime(Convert.ToInt32(startDate.Trim().Split('-')[2]), Convert.ToInt32(startDate.Trim().Split('-')[1]), Convert.ToInt32(startDate.Trim().Split('-')[0]));
            // Parsed the same way as the start date and independently of it, so an end date
            // earlier than the start date is not rejected here.
            DateTime? endDateTime = (string.IsNullOrEmpty(endDate.Trim()) || endDate.Trim() == "dd-mm-yyyy") ? (System.DateTime?)null : new DateTime (Convert.ToInt32(endDate.Trim().Split('-')[2]), Convert.ToInt32(endDate.Trim().Split('-')[1]), Convert.ToInt32(endDate.Trim().Split('-')[0]));

            DataTable dt = plan.SearchPlan(planName, planDescription, startDateTime, endDateTime);
            return dt;
        }

        /// <summary>
        /// Unlike SearchPlan, this method takes real DateTime values, so no string parsing happens
        /// on insert.
        /// </summary>
        public void InsertPlan(string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.InsertPlan(planName, planDescription, startDate ,endDate);
        }

        /// <summary>
        /// The plan id arrives as a string here while DeletePlan and GetPlan take an int; it is
        /// forwarded without conversion.
        /// </summary>
        public void UpdatePlan(string ID, string planName, string planDescription, DateTime startDate, DateTime endDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.UpdatePlan(ID ,planName, planDescription, startDate, endDate);
        }

        /// <summary>
        /// This does not call DeletePlanDetailsByPlanID, so removing a plan together with its
        /// details needs both calls.
        /// </summary>
        public void DeletePlan(int PlanID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.DeletePlan(PlanID);
        }

        ///<summary>
        ///Delete plan details by plan ID, that's mean when we delete a plan 
        ///all it's details need to be deleted as well.
        ///</summary>
        public void DeletePlanDetailsByPlanID(int PlanID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.DeletePlanDetailsByPlanID(PlanID);
        }

        public void DeletePlanDetails(int PlanDetailID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.DeletePlanDetails(PlanDetailID);
        }

        /// <summary>
        /// Links one form and one position to a plan on a given date. CheckPlansDetails takes the
        /// same values, with the date as a string.
        /// </summary>
        public void InsertPlanDetails(int planID, int formID, int positionId, DateTime Date)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.InsertPlanDetails(planID, formID, positionId, Date);
        }

        /// <summary>
        /// To Get Plan Detail By Plan ID
        /// </summary>
        public DataTable GetPlanDetails(int PlanID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlanDetails(PlanID);
            return dt;
        }

        /// <summary>
        /// Get All planed task for all user
        /// </summary>
        public DataTable GetPlanDetailsByDate(DateTime PlanDate, Int32?  nPositionID)
        {
            // A null nPositionID is forwarded as null rather than replaced with a default.
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlanDetailsByDate(PlanDate,nPositionID);
            return dt;
        }

        /// <summary>
        /// Query get all planed task by user name
        /// </summary>
        public System.Data.DataTable dtPlanFormsByUser(string sUsername, DateTime dtmPlanDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.dtGetPlanFormsByUser(sUsername, dtmPlanDate);
            return dt;
        }

        public DataTable PlanForms(string username)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.PlanForms(username);
            return dt;
        }

        /// <summary>
        /// workflowID is kept as a string and passed straight to the log insert.
        /// </summary>
        public void InsertPlanLog(int formID, string username, string workflowID)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            plan.InsertPlanLog(formID, username, workflowID);
        }

        /// <summary>
        /// FormID is a string here, unlike the int form ids elsewhere in this class; the Boolean is
        /// the data layer's answer.
        /// </summary>
        public Boolean PlanSent(String FormID, DateTime SendingDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            return plan.PlanSent(FormID, SendingDate);
        }

        public DataTable GetPlanEmployees(int nPlan_Det_ID, string sUsername)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            DataTable dt = plan.GetPlanEmployees(nPlan_Det_ID, sUsername);
            return dt;
        }

        /// <summary>
        /// Dates arrive as strings and are not parsed, unlike SearchPlan, so their format must
        /// match what the data layer expects.
        /// </summary>
        public Int32 CheckExistPlans(String PlaneName, String StartDate, String EndDate)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            return plan.CheckExistPlans(PlaneName, StartDate, EndDate);
        }

        public Int32 CheckPlansDetails(int planID, int formID, int positionId, string Date)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            return plan.CheckPlansDetails(planID, formID, positionId, Date);
        }

        /// <summary>
        /// The sending date is again a raw string; the returned Int32 comes straight from the data
        /// layer.
        /// </summary>
        public Int32 CheckSubmitForms(Int32 nFormID, string sSendingDate, string sUsername)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            return plan.CheckSubmitForms(nFormID, sSendingDate, sUsername);
        }

        /// <summary>
        /// Forwards form name, position and event date as strings plus the plan id, and returns the
        /// data layer's table.
        /// </summary>
        public DataTable DBP_GET_PLAN_TASK(string formName, string position, string eventDate, int plan_id)
        {
            Mibera.WorkFlow.DAL.PLANS.Plans plan = new Mibera.WorkFlow.DAL.PLANS.Plans();
            return plan.DBP_GET_PLAN_TASK(formName, position, eventDate, plan_id);

        }
    }
}
