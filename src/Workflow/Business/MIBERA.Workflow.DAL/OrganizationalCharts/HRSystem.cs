/*
 * Reads and writes HR data (employees, positions, signatures, absences and standing replacements)
 * with parameterised SQL run through one DBHelper, passing each parameter as a name followed by
 * its value. Shared SQL fragments are glued together: the SELECT heads end in "WHERE " and take a
 * condition, while the filter fragments end in ORDER BY and must come last. The absence queries
 * decide who is away on a day, and GetReplacementEmployeeID combines that with the replacement
 * table to pick who acts for a user. Several writes change two tables in one statement through a
 * WITH clause.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.OrganizationalCharts
{
    // Employee IDs that the BLL passes as text are cast to the ID column's type.
    public class HRSystem
    {
        private readonly DBHelper oDB = new DBHelper();

        /// <summary>
        /// Appended after "WHERE " and must stay last, since it ends with ORDER BY. The name is
        /// matched ignoring case against the user name and both full names joined by spaces, so
        /// "ann" finds the user name "ANNA01" or the full name "Joanne Smith". A null name becomes
        /// the pattern "%%", which every row matches.
        /// </summary>
        private const string sEmpFilter = "(:DEPT_ID = 0 OR E.DEPARTMENT_ID = :DEPT_ID) AND " +
            "UPPER(CONCAT_WS(' ', E.USERNAME, E.FULL_NAME, E.FULL_NAME2)) LIKE '%' || UPPER(COALESCE(:NAME, '')) || '%' ORDER BY E.FULL_NAME";
        /// <summary>
        /// A condition must be appended. Every join is a LEFT JOIN, so an employee with no
        /// position, manager or signature still comes back, with nulls in those columns, and an
        /// employee holding several positions comes back once per position.
        /// </summary>
        private const string sEmpInfo = "SELECT E.*, P.ID AS POSITION_ID, P.NAME AS POSITION_NAME, P.NAME2 AS POSITION_NAME2, " +
            "M.USERNAME AS MANAGER_USERNAME, S.SIGNATURE_IMAGE FROM WFL_EMPLOYEES E LEFT JOIN WFL_EMP_POSITIONS EP ON EP.EMP_ID = E.ID " +
            "LEFT JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID LEFT JOIN WFL_EMPLOYEES M ON M.ID = E.MANAGER_ID " +
            "LEFT JOIN HRS_SIGNATURES S ON S.EMP_ID = E.ID WHERE ";
        /// <summary>
        /// Keeps active absences that overlap the range. For example, an absence from the 10th to
        /// the 15th is returned for a range from the 12th to the 20th: its end (15) is not before
        /// 12 and its start (10) is not after 20. A null bound drops its side of the test. It ends
        /// with ORDER BY, so it goes last.
        /// </summary>
        private const string sAbsenceFilter = "A.IS_ACTIVE = 1 AND (COALESCE(:USERNAME, '') = '' OR A.USERNAME = :USERNAME) " +
            "AND (CAST(:FROM_DATE AS DATE) IS NULL OR A.TO_DATE >= CAST(:FROM_DATE AS DATE)) " +
            "AND (CAST(:TO_DATE AS DATE) IS NULL OR A.FROM_DATE <= CAST(:TO_DATE AS DATE)) ORDER BY A.FROM_DATE, A.ID";
        /// <summary>
        /// Names are joined by user name, and the LEFT JOINs keep an absence that has no
        /// replacement.
        /// </summary>
        private const string sAbsences = "SELECT A.*, E.FULL_NAME, E.FULL_NAME2, R.FULL_NAME AS REP_FULL_NAME FROM HRS_ABSENCES A " +
            "LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = A.USERNAME LEFT JOIN WFL_EMPLOYEES R ON R.USERNAME = A.REP_USERNAME WHERE ";
        /// <summary>
        /// Starts at FROM so each caller puts its own SELECT list in front: a count in IsAbsent,
        /// the replacement's user name in GetReplacementEmployeeID. Both the first day and the last
        /// day count as absent.
        /// </summary>
        private const string sAbsentNow = "FROM HRS_ABSENCES WHERE USERNAME = :USERNAME AND IS_ACTIVE = 1 AND CURRENT_DATE BETWEEN FROM_DATE AND TO_DATE";

        /// <summary>
        /// Puts a count in front of the given FROM/WHERE text and reports whether at least one row
        /// matched.
        /// </summary>
        private bool bAny(string sFromWhere, params object[] oParams)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) " + sFromWhere, oParams)) > 0;
        }

        #region Employees and positions

        /// <summary>
        /// Compares user names ignoring case, so "JDoe" and "jdoe" clash; usernameExist compares
        /// exactly.
        /// </summary>
        public int CheckUserName(string sUserName)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_EMPLOYEES WHERE UPPER(USERNAME) = UPPER(:USERNAME)", "USERNAME", sUserName));
        }

        /// <summary>
        /// Inserts the position link and updates the employee row in one statement. MANAGER_ID
        /// becomes the ID of the employee with the manager user name, or null when no employee has
        /// that name.
        /// </summary>
        public void AddEmpPosition(string nEmployeeID, DateTime START_DATE, int nDeptID, int nPositionID, string sDESCRIPTION,
            int nAccessLevel, string sCreatedBy, string managerUsername)
        {
            oDB.nExecute("WITH P AS (INSERT INTO WFL_EMP_POSITIONS (EMP_ID, POSITION_ID, DEPT_ID, START_DATE, DESCRIPTION, CREATED_BY) " +
                "VALUES (CAST(:EMP_ID AS INTEGER), :POSITION_ID, :DEPT_ID, :START_DATE, :DESCRIPTION, :CREATED_BY)) " +
                "UPDATE WFL_EMPLOYEES SET DEPARTMENT_ID = :DEPT_ID, ACCESS_LEVEL = :ACCESS_LEVEL, " +
                "MANAGER_ID = (SELECT M.ID FROM WFL_EMPLOYEES M WHERE M.USERNAME = :MANAGER) WHERE ID = CAST(:EMP_ID AS INTEGER)",
                "EMP_ID", nEmployeeID, "POSITION_ID", nPositionID, "DEPT_ID", nDeptID, "START_DATE", START_DATE, "DESCRIPTION", sDESCRIPTION,
                "CREATED_BY", sCreatedBy, "ACCESS_LEVEL", nAccessLevel, "MANAGER", managerUsername);
        }

        /// <summary>
        /// Every position link of the employee gets the new department and position, not just one
        /// chosen link.
        /// </summary>
        public void UpdateEmpPosition(string EmployeeID, int DeptID, int Position, int AccessLevel)
        {
            oDB.nExecute("WITH P AS (UPDATE WFL_EMP_POSITIONS SET DEPT_ID = :DEPT_ID, POSITION_ID = :POSITION_ID WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)) " +
                "UPDATE WFL_EMPLOYEES SET DEPARTMENT_ID = :DEPT_ID, ACCESS_LEVEL = :ACCESS_LEVEL WHERE ID = CAST(:EMP_ID AS INTEGER)",
                "EMP_ID", EmployeeID, "DEPT_ID", DeptID, "POSITION_ID", Position, "ACCESS_LEVEL", AccessLevel);
        }

        public void AddSignature(string sUserName, string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            oDB.nExecute("INSERT INTO HRS_SIGNATURES (USERNAME, EMP_ID, SIGNATURE_IMAGE, ACCESS_LEVEL) VALUES (:USERNAME, CAST(:EMP_ID AS INTEGER), :IMAGE, :ACCESS_LEVEL)",
                "USERNAME", sUserName, "EMP_ID", sEmpID, "IMAGE", sSigImgeName, "ACCESS_LEVEL", sAccessLevel);
        }

        /// <summary>
        /// Finds the row by employee ID; the user name stored by AddSignature is left as it was.
        /// </summary>
        public void UpdateSignature(string sEmpID, string sSigImgeName, string sAccessLevel)
        {
            oDB.nExecute("UPDATE HRS_SIGNATURES SET SIGNATURE_IMAGE = :IMAGE, ACCESS_LEVEL = :ACCESS_LEVEL WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)",
                "EMP_ID", sEmpID, "IMAGE", sSigImgeName, "ACCESS_LEVEL", sAccessLevel);
        }

        // null when there is no such employee
        public DataRow GetEmployee(int ID)
        {
            DataTable dt = oDB.dtFill("SELECT * FROM WFL_EMPLOYEES WHERE ID = :ID", "ID", ID);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        // without a parent (null or empty) the position is a root
        public void AddPosition(string sPosName, string sPosName2, string sParentPosID = null)
        {
            oDB.nExecute("INSERT INTO WFL_POSITIONS (NAME, NAME2, PARENT_ID) VALUES (:NAME, :NAME2, CAST(NULLIF(:PARENT_ID, '') AS INTEGER))",
                "NAME", sPosName, "NAME2", sPosName2, "PARENT_ID", sParentPosID);
        }

        public void UpdatePosition(string sPosName, string sPosName2, string sPosID)
        {
            oDB.nExecute("UPDATE WFL_POSITIONS SET NAME = :NAME, NAME2 = :NAME2 WHERE ID = CAST(:ID AS INTEGER)",
                "NAME", sPosName, "NAME2", sPosName2, "ID", sPosID);
        }

        /// <summary>
        /// A null or empty parent makes the position a root, as in AddPosition; the three-argument
        /// overload leaves the parent as it was.
        /// </summary>
        public void UpdatePosition(string sPosName, string sPosName2, string sParentPosID, string sPosID)
        {
            oDB.nExecute("UPDATE WFL_POSITIONS SET NAME = :NAME, NAME2 = :NAME2, PARENT_ID = CAST(NULLIF(:PARENT_ID, '') AS INTEGER) " +
                "WHERE ID = CAST(:ID AS INTEGER)", "NAME", sPosName, "NAME2", sPosName2, "PARENT_ID", sParentPosID, "ID", sPosID);
        }

        // department 0 and an empty name match all
        public DataTable GetAllEmp(int nDeptID, string sSearchName)
        {
            return oDB.dtFill("SELECT E.* FROM WFL_EMPLOYEES E WHERE " + sEmpFilter, "DEPT_ID", nDeptID, "NAME", sSearchName);
        }

        public DataTable GetAllEmpUserManagement(int nDeptID, string sSearchName)
        {
            // Uses the same filter and order as GetAllEmp. It adds the manager's user name and a
            // POSITIONS column listing the names of the positions held, sorted and separated by ",
            // ", which is null for an employee holding none.
            return oDB.dtFill("SELECT E.ID, E.USERNAME, E.FULL_NAME, E.FULL_NAME2, E.EMAIL, E.DEPARTMENT_ID, E.ACCESS_LEVEL, E.QUOTA, E.IS_ACTIVE, " +
                "M.USERNAME AS MANAGER_USERNAME, (SELECT STRING_AGG(P.NAME, ', ' ORDER BY P.NAME) FROM WFL_EMP_POSITIONS EP " +
                "JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID WHERE EP.EMP_ID = E.ID) AS POSITIONS " +
                "FROM WFL_EMPLOYEES E LEFT JOIN WFL_EMPLOYEES M ON M.ID = E.MANAGER_ID WHERE " + sEmpFilter,
                "DEPT_ID", nDeptID, "NAME", sSearchName);
        }

        // the user is named by user name or by employee ID
        public void UpdateUserAccessLevelWithQuota(string sEmpIdUserName, int nAccessLevel, decimal dQuota)
        {
            // Because the ID is compared as text, "42" updates the employee with ID 42 and also
            // any employee whose user name is "42".
            oDB.nExecute("UPDATE WFL_EMPLOYEES SET ACCESS_LEVEL = :ACCESS_LEVEL, QUOTA = :QUOTA WHERE USERNAME = :USER OR CAST(ID AS VARCHAR) = :USER",
                "ACCESS_LEVEL", nAccessLevel, "QUOTA", dQuota, "USER", sEmpIdUserName);
        }

        public DataTable GetEmployeeInfo(string userName)
        {
            return oDB.dtFill(sEmpInfo + "E.USERNAME = :USERNAME", "USERNAME", userName);
        }

        public DataTable GetEmployeeInfo(int employeeID)
        {
            return oDB.dtFill(sEmpInfo + "E.ID = :ID", "ID", employeeID);
        }

        public DataTable GetEmployeeInfo_By_Username(string employeeName)
        {
            return oDB.dtFill(sEmpInfo + "(E.FULL_NAME = :NAME OR E.FULL_NAME2 = :NAME)", "NAME", employeeName);
        }

        public DataTable GetPositionByID(int PosID)
        {
            return oDB.dtFill("SELECT * FROM WFL_POSITIONS WHERE ID = :ID", "ID", PosID);
        }

        public DataTable GetEmpPositioin(string hrs_emp_id)
        {
            // Returns one row per position held, oldest link first, with the position's names and
            // parent.
            return oDB.dtFill("SELECT EP.*, P.NAME, P.NAME2, P.PARENT_ID FROM WFL_EMP_POSITIONS EP JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID " +
                "WHERE EP.EMP_ID = CAST(:EMP_ID AS INTEGER) ORDER BY EP.ID", "EMP_ID", hrs_emp_id);
        }

        public DataTable GetAllPositions()
        {
            return oDB.dtFill("SELECT * FROM WFL_POSITIONS ORDER BY ID");
        }

        // the position's row when it has no parent, else no row
        public DataTable IsPositionRoot(int positionID)
        {
            return oDB.dtFill("SELECT * FROM WFL_POSITIONS WHERE ID = :ID AND PARENT_ID IS NULL", "ID", positionID);
        }

        /// <summary>
        /// Convert.ToInt32 turns null into 0 and throws on text that is not a whole number.
        /// </summary>
        public DataTable IsPositionRoot(string positionID)
        {
            return IsPositionRoot(Convert.ToInt32(positionID));
        }

        public bool CHECK_POSITION_EXISTS(string Description)
        {
            return bAny("FROM WFL_POSITIONS WHERE NAME = :NAME OR NAME2 = :NAME", "NAME", Description);
        }

        public DataTable GetPositionByName(string Position_Desc)
        {
            return oDB.dtFill("SELECT * FROM WFL_POSITIONS WHERE NAME = :NAME OR NAME2 = :NAME ORDER BY ID", "NAME", Position_Desc);
        }

        public string GetManagerFromTable(string username)
        {
            // Follows MANAGER_ID to the manager's user name; the result is null when the user has
            // no manager or is not found.
            return oDB.oScalar("SELECT M.USERNAME FROM WFL_EMPLOYEES E JOIN WFL_EMPLOYEES M ON M.ID = E.MANAGER_ID WHERE E.USERNAME = :USERNAME",
                "USERNAME", username) as string;
        }

        public bool usernameExist(string username)
        {
            return bAny("FROM WFL_EMPLOYEES WHERE USERNAME = :USERNAME", "USERNAME", username);
        }

        // whether any employee holds the position (its ID as text)
        public bool positionsExists(string position)
        {
            return bAny("FROM WFL_EMP_POSITIONS WHERE POSITION_ID = CAST(:ID AS INTEGER)", "ID", position);
        }

        public void DeleteAllPositionForEMP(string employeeID)
        {
            oDB.nExecute("DELETE FROM WFL_EMP_POSITIONS WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)", "EMP_ID", employeeID);
        }

        // a position with sub-positions or employees stays: false
        public bool DeletePosition(int nPositionID)
        {
            // Both NOT EXISTS tests sit inside the DELETE, so the check and the delete are one
            // statement. The method returns true only when nExecute reports a count above zero; an
            // ID that does not exist also gives false.
            return oDB.nExecute("DELETE FROM WFL_POSITIONS P WHERE ID = :ID AND NOT EXISTS (SELECT 1 FROM WFL_POSITIONS C WHERE C.PARENT_ID = P.ID) " +
                "AND NOT EXISTS (SELECT 1 FROM WFL_EMP_POSITIONS EP WHERE EP.POSITION_ID = P.ID)", "ID", nPositionID) > 0;
        }

        public string sGetEmployeeFullName(string sUserName)
        {
            return oDB.oScalar("SELECT FULL_NAME FROM WFL_EMPLOYEES WHERE USERNAME = :USERNAME", "USERNAME", sUserName) as string;
        }

        // the HR user name of a domain (AD) login
        public string sDomainUserFromHR(string sADUserName)
        {
            // Compares ignoring case; the result is null when no employee has that domain login.
            return oDB.oScalar("SELECT USERNAME FROM WFL_EMPLOYEES WHERE UPPER(DOMAIN_USER) = UPPER(:AD_USER)", "AD_USER", sADUserName) as string;
        }

        public DataTable GetPositionEmployees(int nPositionID)
        {
            return oDB.dtFill("SELECT E.*, EP.POSITION_ID FROM WFL_EMP_POSITIONS EP JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID " +
                "WHERE EP.POSITION_ID = :ID ORDER BY E.FULL_NAME", "ID", nPositionID);
        }

        public void vUnlinkEmployeePostion(int nHR_PositionID)
        {
            // Removes every employee's link to the position; the position and the employees
            // themselves stay.
            oDB.nExecute("DELETE FROM WFL_EMP_POSITIONS WHERE POSITION_ID = :ID", "ID", nHR_PositionID);
        }

        public DataTable GetAllEmpForNewAutoComplete()
        {
            return oDB.dtFill("SELECT ID, USERNAME, FULL_NAME, FULL_NAME2, EMAIL FROM WFL_EMPLOYEES WHERE IS_ACTIVE = 1 ORDER BY FULL_NAME");
        }

        // p_username: user names separated by commas
        public DataTable GetSelectedEmpoyeesAutoComplete(string p_username)
        {
            // Spaces are stripped before the split, so "ann, bob" becomes the two names "ann" and
            // "bob", each then matched exactly.
            return oDB.dtFill("SELECT ID, USERNAME, FULL_NAME, FULL_NAME2, EMAIL FROM WFL_EMPLOYEES " +
                "WHERE USERNAME = ANY(STRING_TO_ARRAY(REPLACE(:USERNAMES, ' ', ''), ',')) ORDER BY FULL_NAME", "USERNAMES", p_username);
        }

        // nID is a position when nIsPositionTitle is 1, else a department
        public DataTable GetEmployeesPositionByHRStructure(int nID, int nIsPositionTitle)
        {
            // The department compared is DEPT_ID on the position link, not the employee's
            // DEPARTMENT_ID.
            return oDB.dtFill("SELECT E.*, EP.DEPT_ID, P.ID AS POSITION_ID, P.NAME AS POSITION_NAME, P.NAME2 AS POSITION_NAME2 " +
                "FROM WFL_EMP_POSITIONS EP JOIN WFL_EMPLOYEES E ON E.ID = EP.EMP_ID JOIN WFL_POSITIONS P ON P.ID = EP.POSITION_ID " +
                "WHERE (CASE WHEN :IS_POSITION = 1 THEN EP.POSITION_ID ELSE EP.DEPT_ID END) = :ID ORDER BY E.FULL_NAME",
                "ID", nID, "IS_POSITION", nIsPositionTitle);
        }

        // the user's department and the departments of the user's positions
        public void DeleteUserDepartments(string username)
        {
            // The first UPDATE returns the employee's ID, and the second uses it to clear DEPT_ID
            // on that employee's position links, all in one statement.
            oDB.nExecute("WITH E AS (UPDATE WFL_EMPLOYEES SET DEPARTMENT_ID = NULL WHERE USERNAME = :USERNAME RETURNING ID) " +
                "UPDATE WFL_EMP_POSITIONS SET DEPT_ID = NULL WHERE EMP_ID IN (SELECT ID FROM E)", "USERNAME", username);
        }

        public string GetCloudHRManager(int companyID)
        {
            // Goes from the company to its HR manager's ID and then to that employee's user name;
            // the result is null when either is missing.
            return oDB.oScalar("SELECT E.USERNAME FROM HRS_COMPANIES C JOIN WFL_EMPLOYEES E ON E.ID = C.HR_MANAGER_ID WHERE C.ID = :ID",
                "ID", companyID) as string;
        }

        #endregion

        #region Absences

        public DataTable GetAbsentEmployeesToday(DateTime dateToday)
        {
            // Uses the date passed in rather than the database's current date, so any day can be
            // checked. An absence covers its first and its last day.
            return oDB.dtFill(sAbsences + "A.IS_ACTIVE = 1 AND CAST(:DAY AS DATE) BETWEEN A.FROM_DATE AND A.TO_DATE ORDER BY A.ID", "DAY", dateToday);
        }

        // the number of absences recorded for the user
        public int GetEmployeeAbsentDays(string sUserName)
        {
            // Counts rows, inactive ones included, not days.
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM HRS_ABSENCES WHERE USERNAME = :USERNAME", "USERNAME", sUserName));
        }

        public void DeleteEmpAbsentDays(int nID)
        {
            oDB.nExecute("DELETE FROM HRS_ABSENCES WHERE ID = :ID", "ID", nID);
        }

        // dates as dd/MM/yyyy (a time after them is ignored)
        public void SetEmployeeAbsent(string sUserName, string sUserNameRep, string fromDate, string toDate)
        {
            // An empty replacement is stored as null, and GetReplacementEmployeeID skips null
            // replacements.
            oDB.nExecute("INSERT INTO HRS_ABSENCES (USERNAME, REP_USERNAME, FROM_DATE, TO_DATE) " +
                "VALUES (:USERNAME, NULLIF(:REP, ''), to_date(:FROM_DATE, 'DD/MM/YYYY'), to_date(:TO_DATE, 'DD/MM/YYYY'))",
                "USERNAME", sUserName, "REP", sUserNameRep, "FROM_DATE", fromDate, "TO_DATE", toDate);
        }

        public bool IsAbsent(string sUserName)
        {
            // True when an active absence of the user covers the database's current date.
            return bAny(sAbsentNow, "USERNAME", sUserName);
        }

        // the replacement of today's absence, else the standing replacement, else the user
        public string GetReplacementEmployeeID(string sUserName)
        {
            // When several absences cover today, the newest ID wins; among standing replacements,
            // the lowest ID wins. For example, a user away today with replacement "bob" gets "bob"
            // even if a standing replacement "carol" exists; the same user gets "carol" when not
            // away, and gets their own name when neither exists.
            return oDB.oScalar("SELECT COALESCE((SELECT REP_USERNAME " + sAbsentNow + " AND REP_USERNAME IS NOT NULL ORDER BY ID DESC LIMIT 1), " +
                "(SELECT R.USERNAME FROM WFL_EMPLOYEES E JOIN HRS_REPLACEMENTS H ON H.EMP_ID = E.ID JOIN WFL_EMPLOYEES R ON R.ID = H.REP_EMP_ID " +
                "WHERE E.USERNAME = :USERNAME ORDER BY H.ID LIMIT 1), :USERNAME)", "USERNAME", sUserName) as string;
        }

        // kept as a record, no longer in force
        public void RemoveEmployeeAbsence(int nAbsentRecordID)
        {
            // With IS_ACTIVE 0 the row drops out of IsAbsent, the replacement lookup, the absence
            // lists and the overlap check, but GetEmployeeAbsentDays still counts it.
            oDB.nExecute("UPDATE HRS_ABSENCES SET IS_ACTIVE = 0 WHERE ID = :ID", "ID", nAbsentRecordID);
        }

        // an empty user name and a missing date match all
        public DataTable GetAbsentEmployees(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            return oDB.dtFill(sAbsences + sAbsenceFilter, "USERNAME", sUserName, "FROM_DATE", dtiFrom, "TO_DATE", dtiTo);
        }

        public DataTable GetAbsentEmployeesCore(string sUserName, DateTime? dtiFrom, DateTime? dtiTo)
        {
            // Uses the same filter and order as GetAbsentEmployees but returns only the absence
            // columns, without the name joins.
            return oDB.dtFill("SELECT A.* FROM HRS_ABSENCES A WHERE " + sAbsenceFilter, "USERNAME", sUserName, "FROM_DATE", dtiFrom, "TO_DATE", dtiTo);
        }

        // another absence of the user (not nID) overlapping the dates
        public bool bAbsentRecordExist(int? nID, string sEmpUserName, DateTime FromDate, DateTime ToDate)
        {
            // Pass null for a new record; when editing, pass the record's ID so it does not clash
            // with itself. Two ranges overlap when each starts on or before the day the other
            // ends, so the 1st to the 5th and the 5th to the 9th overlap on the 5th.
            return bAny("FROM HRS_ABSENCES WHERE USERNAME = :USERNAME AND IS_ACTIVE = 1 AND (CAST(:ID AS INTEGER) IS NULL OR ID <> :ID) " +
                "AND FROM_DATE <= CAST(:TO_DATE AS DATE) AND TO_DATE >= CAST(:FROM_DATE AS DATE)",
                "USERNAME", sEmpUserName, "ID", nID, "FROM_DATE", FromDate, "TO_DATE", ToDate);
        }

        #endregion

        #region Replacements

        public DataTable GetReplacementEmployee(string sEmpId)
        {
            // Lists the employee's standing replacements, oldest row first, with each
            // replacement's user name and names.
            return oDB.dtFill("SELECT H.*, R.USERNAME, R.FULL_NAME, R.FULL_NAME2 FROM HRS_REPLACEMENTS H JOIN WFL_EMPLOYEES R ON R.ID = H.REP_EMP_ID " +
                "WHERE H.EMP_ID = CAST(:EMP_ID AS INTEGER) ORDER BY H.ID", "EMP_ID", sEmpId);
        }

        public void DeleteEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            oDB.nExecute("DELETE FROM HRS_REPLACEMENTS WHERE EMP_ID = CAST(:EMP_ID AS INTEGER) AND REP_EMP_ID = CAST(:REP_EMP_ID AS INTEGER)",
                "EMP_ID", sEmpId, "REP_EMP_ID", sEmpRep);
        }

        public void SetEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            oDB.nExecute("INSERT INTO HRS_REPLACEMENTS (EMP_ID, REP_EMP_ID) VALUES (CAST(:EMP_ID AS INTEGER), CAST(:REP_EMP_ID AS INTEGER))",
                "EMP_ID", sEmpId, "REP_EMP_ID", sEmpRep);
        }

        public void UpdateEmployeeReplacment(string sEmpId, string sEmpRep)
        {
            // Changes the replacement on every row of the employee, so an employee with several
            // replacements ends up with the same one on each row.
            oDB.nExecute("UPDATE HRS_REPLACEMENTS SET REP_EMP_ID = CAST(:REP_EMP_ID AS INTEGER) WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)",
                "EMP_ID", sEmpId, "REP_EMP_ID", sEmpRep);
        }

        public DataTable GetAllEmployeesExcludeOne(string empId)
        {
            return oDB.dtFill("SELECT * FROM WFL_EMPLOYEES WHERE ID <> CAST(:ID AS INTEGER) ORDER BY FULL_NAME", "ID", empId);
        }

        // the number of replacements recorded for the employee
        public int GetDuplicate(string sEmpId)
        {
            // Counts the employee's rows only; it does not look at which replacement they name.
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM HRS_REPLACEMENTS WHERE EMP_ID = CAST(:EMP_ID AS INTEGER)", "EMP_ID", sEmpId));
        }

        // the employees that this one replaces
        public DataTable GetAllReplacedEmployees(int nHrsEmpID)
        {
            // Looks from the other side: rows where nHrsEmpID is the replacement, with the names
            // of the employees being replaced.
            return oDB.dtFill("SELECT H.*, E.USERNAME, E.FULL_NAME, E.FULL_NAME2 FROM HRS_REPLACEMENTS H JOIN WFL_EMPLOYEES E ON E.ID = H.EMP_ID " +
                "WHERE H.REP_EMP_ID = :ID ORDER BY H.ID", "ID", nHrsEmpID);
        }

        #endregion
    }
}
