/*
 * Business-layer wrapper over the OrganizationalCharts HRSystem data class for employees,
 * positions, signatures, absences and replacements. Each instance creates its own DAL object in
 * the constructor, and every method calls through it. Apart from GetReplacementEmployeeID, methods
 * pass their arguments to the DAL method of the same or a near name and return its result
 * unchanged. GetReplacementEmployeeID combines the DAL's IsAbsent and GetReplacementEmployeeID and
 * recurses along the chain of replacements. It stops at an employee who is not absent, or at a
 * replacement already met along the way.
 */
#region

using System;
using System.Collections;
using System.Data;
using HrSystem_DAL=Mibera.WorkFlow.DAL.OrganizationalCharts.HRSystem;

#endregion

namespace Mibera.WorkFlow.BLL.OrganizationalCharts
{
    public class HRSystem
    {
        /// <summary>
        /// Created once per HRSystem instance; the class keeps no other state.
        /// </summary>
        private HrSystem_DAL hr;

        public HRSystem()
        {
            hr = new HrSystem_DAL();
        }

        /// <summary>
        /// The DAL count is returned as is; this layer does not turn it into a yes/no answer.
        /// </summary>
        public int CheckUserName(string sUserName)
        {
            int nCount = hr.CheckUserName(sUserName);
            return nCount;
        }

        public void AddEmpPosition(string nEmployeeID, DateTime START_DATE, int nDeptID,
                                   int nPositionID, string sDESCRIPTION, int nAccessLevel, string sCreatedBy,string managerUsername)
        {
            hr.AddEmpPosition(nEmployeeID, START_DATE, nDeptID, nPositionID, sDESCRIPTION, nAccessLevel, sCreatedBy,managerUsername);
        }

        public void AddSignature(string sUserName, string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            hr.AddSignature(sUserName, sEmpID, sSigImgeName, sAccessLevel);
        }

        public void UpdateEmpPosition(string EmployeeID, int DeptID, int Position, int AccessLevel)
        {
            hr.UpdateEmpPosition(EmployeeID, DeptID, Position, AccessLevel);
        }

        public void UpdateSignature(string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            hr.UpdateSignature(sEmpID, sSigImgeName, sAccessLevel);
        }

        public DataRow GetEmployee(int ID)
        {
            return hr.GetEmployee(ID);
        }

        public void AddPosition(string sPosName, string sPosName2)
        {
            hr.AddPosition(sPosName, sPosName2);
        }

        public void AddPosition(string sPosName, string sPosName2, string sParentPosID)
        {
            hr.AddPosition(sPosName, sPosName2, sParentPosID);
        }

        public void UpdatePosition(string sPosName, string sPosName2, string sPosID)
        {
            hr.UpdatePosition(sPosName, sPosName2, sPosID);
        }

        public void UpdatePosition(string sPosName, string sPosName2, string sParentPosID, string sPosID)
        {
            hr.UpdatePosition(sPosName, sPosName2, sParentPosID, sPosID);
        }

        /// <summary>
        /// Department id and search text go to the DAL unchanged, so any handling of an empty
        /// search string happens there.
        /// </summary>
        public DataTable GetAllEmp(int nDeptID, string sSearchName)
        {
            return hr.GetAllEmp(nDeptID, sSearchName);
        }

        public DataTable GetAllEmpUserManagement(int nDeptID, string sSearchName)
        {
            return hr.GetAllEmpUserManagement(nDeptID, sSearchName);
        }

        /// <summary>
        /// Access level and decimal quota are passed unchanged; the first argument is named as an
        /// employee id or user name and is not checked here.
        /// </summary>
        public void UpdateUserAccessLevelWithQuota(string sEmpIdUserName, int nAccessLevel, decimal dQuota)
        {
            hr.UpdateUserAccessLevelWithQuota(sEmpIdUserName, nAccessLevel, dQuota);
        }

        public DataTable GetAbsentEmployeesToday(DateTime dateToday)
        {
            return hr.GetAbsentEmployeesToday(dateToday);
        }


        //To count number of times that a user register as absent
        public int GetEmployeeAbsentDays(string sUserName)
        {
            return hr.GetEmployeeAbsentDays(sUserName);
        }

        public void DeleteEmpAbsentDays(int nID)
        {
            hr.DeleteEmpAbsentDays(nID);
        }

        /// <summary>
        /// The absence dates arrive as strings and are passed on without parsing, so their format
        /// is whatever the caller supplies.
        /// </summary>
        public void SetEmployeeAbsent(string sUserName, string sUserNameRep, string fromDate, string toDate)
        {
            hr.SetEmployeeAbsent(sUserName, sUserNameRep, fromDate, toDate);
        }

        public DataTable GetReplacementEmployee(string sEmpId)
        {
            return hr.GetReplacementEmployee(sEmpId);
        }


        // alPassed: the employees already met on the way, so that a round of replacements ends
        public string GetReplacementEmployeeID(string sUserName, ArrayList alPassed = null)
        {
            // Ends as the user himself when not absent, otherwise as the end of the replacement
            // chain. Traces: A absent and replaced by B, with B present, gives B. A replaced by B
            // and B replaced by C, with C present, gives C. A and B both absent and replacing each
            // other gives A, because at B the replacement A is already in alPassed. An absent
            // employee listed as his own replacement gives himself. alPassed is created at the
            // first absent step, and the same list is passed down every recursive call.
            string replacedENP = "";
            //Check whether the employee is absent or not
            if (hr.IsAbsent(sUserName))
            {
                //Get the replacement employee
                replacedENP = hr.GetReplacementEmployeeID(sUserName);
                (alPassed = alPassed ?? new ArrayList()).Add(sUserName);

                //If the replacement will not replace himself or one met on the way, get him replacement employee 
                if (!alPassed.Contains(replacedENP))
                {
                    //return the replacement employee's replacement recursively
                    replacedENP = GetReplacementEmployeeID(hr.GetReplacementEmployeeID(sUserName), alPassed);
                }
                else //If the replacement also replaced by him
                {
                    // Loop end: the replacement is already in alPassed, so it is returned without
                    // checking whether that employee is absent.
                    return replacedENP;
                }
            }
            else
                replacedENP = sUserName;
            // Either sUserName for a present employee or the value returned by the recursive call.
            return replacedENP;
        }

        public void DeleteEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            hr.DeleteEmployeeReplacment(sEmpId, sEmpRep);
        }

        public void SetEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            hr.SetEmployeeReplacment(sEmpId, sEmpRep);
        }

        public void UpdateEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            hr.UpdateEmployeeReplacment(sEmpId, sEmpRep);
        }

        public DataTable GetAllEmployeesExcludeOne(string empId)
        {
            return hr.GetAllEmployeesExcludeOne(empId);
        }

        public int GetDuplicate(string sEmpId)
        {
            return hr.GetDuplicate(sEmpId);
        }

        public void RemoveEmployeeAbsence(int nAbsentRecordID)
        {
            hr.RemoveEmployeeAbsence(nAbsentRecordID);
        }

        public DataTable GetEmployeeInfo(string userName)
        {
            return hr.GetEmployeeInfo(userName);
        }

        public DataTable GetEmployeeInfo(int employeeID)
        {
            return hr.GetEmployeeInfo(employeeID);

        }

        public DataTable GetEmployeeInfo_By_Username(string employeeName)
        {
            return hr.GetEmployeeInfo_By_Username(employeeName);

        }

        public DataTable GetPositionByID(int PosID)
        {
            return hr.GetPositionByID(PosID);
        }

        public DataTable GetEmpPositioin(string hrs_emp_id)
        {
            return hr.GetEmpPositioin(hrs_emp_id);
        }

        public DataTable GetAllPositions()
        {
            return hr.GetAllPositions();
        }

        /// <summary>
        /// The int overload and the string overload below each forward to the matching DAL
        /// overload; neither converts to the other here.
        /// </summary>
        public DataTable IsPositionRoot(int positionID)
        {
            return hr.IsPositionRoot(positionID);
        }

        public DataTable IsPositionRoot(string positionID)
        {
            return hr.IsPositionRoot(positionID);
        }

        public bool CHECK_POSITION_EXISTS(string Description)
        {
            return hr.CHECK_POSITION_EXISTS(Description);
        }

        public DataTable GetPositionByName(string Position_Desc)
        {
            return hr.GetPositionByName(Position_Desc);
        }

        public string GetManagerFromTable(string username)
        {
            return hr.GetManagerFromTable(username);
        }

        public bool usernameExist(string username)
        {
            return hr.usernameExist(username);
        }

        /// <summary>
        /// Forwards to the DAL's lowercase positionsExists.
        /// </summary>
        public bool PositionsExists(string position)
        {
            return hr.positionsExists(position);
        }

        public void DeleteAllPositionForEMP(string employeeID)
        {
            hr.DeleteAllPositionForEMP(employeeID);
        }

        public bool DeletePosition(int nPositionID)
        {
            return hr.DeletePosition(nPositionID);
        }

        public string sGetEmployeeFullName(string sUserName)
        {
            return hr.sGetEmployeeFullName(sUserName);
        }

        public DataTable GetAllReplacedEmployees(int nHrsEmpID)
        {
            return hr.GetAllReplacedEmployees(nHrsEmpID);
        }

        /// <summary>
        /// Null from or to dates are passed through as null; this layer applies no default range.
        /// </summary>
        public DataTable GetAbsentEmployees(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            return hr.GetAbsentEmployees(sUserName, dtiFrom, dtiTo);
        }

        /// <summary>
        /// The nullable nID is passed as given, together with the user name and the date range.
        /// </summary>
        public bool bAbsentRecordExist(int? nID, string sEmpUserName, DateTime FromDate, DateTime ToDate)
        {
            return hr.bAbsentRecordExist(nID, sEmpUserName, FromDate, ToDate);
        }

        public string sDomainUserFromHR(string sADUserName)
        {
            return hr.sDomainUserFromHR(sADUserName);
        }

        public DataTable GetAbsentEmployeesCore(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            return hr.GetAbsentEmployeesCore(sUserName, dtiFrom, dtiTo);
        }

        public DataTable GetPositionEmployees(int nPositionID)
        {
            return hr.GetPositionEmployees(nPositionID);
        }

        public void vUnlinkEmployeePostion(int nHR_PositionID)
        {
            hr.vUnlinkEmployeePostion(nHR_PositionID);
        }


        /// <summary>
        /// This function was done for the last modifications in users management
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllEmpForNewAutoComplete()
        {
            return hr.GetAllEmpForNewAutoComplete();
        }


        public DataTable GetSelectedEmpoyeesAutoComplete(string p_username)
        {
            return hr.GetSelectedEmpoyeesAutoComplete(p_username);
        }

        public DataTable GetEmployeesPositionByHRStructure(int nID, int nIsPositionTitle)
        {
            return hr.GetEmployeesPositionByHRStructure(nID, nIsPositionTitle);
        }

        public void DeleteUserDepartments(string username)
        {
            hr.DeleteUserDepartments(username);

        }



         // Get HR cloud manager, used to get the manager in editprofile PM
        public string GetCloudHRManager(int companyID)
        {
            return hr.GetCloudHRManager(companyID);

        }
    }
}
