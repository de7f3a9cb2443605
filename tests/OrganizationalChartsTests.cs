/*
 * Tests the HR side of the organizational charts. It covers positions and their tree, and employee
 * positions, signatures and departments. It also covers employee lookups and quotas, absences and
 * the replacement chain they drive, standing replacements, and chart numbering. Employee import
 * from CSV and xlsx uploads reports errors per row. Names prefixed HR4 or hr4 keep these rows
 * apart from other tests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Mibera.WorkFlow.BLL.OrganizationalCharts;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class OrganizationalChartsTests
    {
        private readonly HRSystem hr = new HRSystem();
        /// <summary>
        /// Today's date as dd/MM/yyyy, the string form the absence calls take.
        /// </summary>
        private static readonly string sToday = DateTime.Today.ToString("dd/MM/yyyy");

        /// <summary>
        /// Inserts an employee whose full name is 'N ' plus the username and whose domain user is
        /// AD\ plus the username, and returns the new ID; the CAST lets the department parameter be
        /// null.
        /// </summary>
        private static int nEmp(string sUser, int? nDept = null) => Convert.ToInt32(new DBHelper().oScalar("INSERT INTO WFL_EMPLOYEES (USERNAME, " +
            "FULL_NAME, DEPARTMENT_ID, DOMAIN_USER) VALUES (:U, 'N ' || :U, CAST(:D AS INTEGER), 'AD\\' || :U) RETURNING ID", "U", sUser, "D", nDept));

        private static int[] ids(DataTable dt, string sCol = "ID") => dt.AsEnumerable().Select(r => Convert.ToInt32(r[sCol])).ToArray();

        /// <summary>
        /// Adds a position whose second name is its name plus 2, then reads back its ID by name,
        /// which must be unique.
        /// </summary>
        private int nPos(string sName, string sParent = null)
        {
            hr.AddPosition(sName, sName + "2", sParent);
            return ids(hr.GetPositionByName(sName)).Single();
        }

        [Fact]
        public void Positions_are_added_updated_found_and_deleted_when_free()
        {
            int nRoot = nPos("HR4 Head"), nSub = nPos("HR4 Clerk", nRoot.ToString());
            // Renames position nRoot to HR4 Chief, as the lookup by ID confirms.
            hr.UpdatePosition("HR4 Chief", "Mudir", nRoot.ToString());
            Assert.Equal("HR4 Chief", hr.GetPositionByID(nRoot).Rows[0]["NAME"]);
            Assert.Empty(hr.IsPositionRoot(nSub).Rows);
            // The root still has a child, so it can't be deleted.
            Assert.False(hr.DeletePosition(nRoot));
            // An empty parent makes the clerk a root, with second name Katib, which
            // CHECK_POSITION_EXISTS finds below; with no child left the old root then deletes.
            hr.UpdatePosition("HR4 Clerk", "Katib", "", nSub.ToString());
            Assert.Single(hr.IsPositionRoot(nSub.ToString()).Rows);
            Assert.Contains(nSub, ids(hr.GetAllPositions()));
            Assert.True(hr.CHECK_POSITION_EXISTS("Katib") && hr.DeletePosition(nRoot));
        }

        [Fact]
        public void Employee_positions_signatures_and_departments()
        {
            int nAli = nEmp("hr4ali"), nP = nPos("HR4 Analyst"), nP2 = nPos("HR4 Auditor");
            string sAli = nAli.ToString();
            nEmp("hr4boss");
            // Ali gets structure 4201, position nP and access level 2, with hr4boss as manager.
            hr.AddEmpPosition(sAli, DateTime.Today, 4201, nP, "", 2, "admin", "hr4boss");
            Assert.Equal("hr4boss", hr.GetManagerFromTable("hr4ali"));
            // A held position can't be deleted.
            Assert.True(hr.PositionsExists(nP.ToString()) && !hr.DeletePosition(nP));
            Assert.Equal(new[] { nAli, nAli }, ids(hr.GetPositionEmployees(nP)).Concat(ids(hr.GetEmployeesPositionByHRStructure(4201, 0))));
            hr.UpdateEmpPosition(sAli, 4202, nP2, 3);
            // With 0 the first argument is matched as a structure ID, and with 1 as a position ID,
            // as these two calls use it.
            Assert.Equal(new[] { nAli }, ids(hr.GetEmployeesPositionByHRStructure(nP2, 1)));
            hr.AddSignature("hr4ali", sAli, "a.png", "1");
            hr.UpdateSignature(sAli, "b.png", "2");
            DataRow dr = hr.GetEmployeeInfo("hr4ali").Rows[0];
            Assert.Equal(new object[] { "b.png", "HR4 Auditor", 3 }, new[] { dr["SIGNATURE_IMAGE"], dr["POSITION_NAME"], dr["ACCESS_LEVEL"] });
            // The lookup named for usernames is given the full name N hr4ali.
            Assert.Equal(new[] { nAli, nAli }, ids(hr.GetEmployeeInfo(nAli)).Concat(ids(hr.GetEmployeeInfo_By_Username("N hr4ali"))));
            hr.DeleteUserDepartments("hr4ali");
            Assert.Equal(DBNull.Value, hr.GetEmployee(nAli)["DEPARTMENT_ID"]);
            // Unlinking nP2 leaves Ali with no position, so after the new assignment only nP is
            // listed.
            hr.vUnlinkEmployeePostion(nP2);
            hr.AddEmpPosition(sAli, DateTime.Today, 4203, nP, "", 1, "admin", null);
            Assert.Equal(new[] { nP }, ids(hr.GetEmpPositioin(sAli), "POSITION_ID"));
            hr.DeleteAllPositionForEMP(sAli);
            Assert.Empty(hr.GetEmpPositioin(sAli).Rows);
        }

        [Fact]
        public void Employee_lists_lookups_access_and_hr_manager()
        {
            int nSara = nEmp("hr4sara", 4301), nOmar = nEmp("hr4omar");
            // The search text R4OMA finds hr4omar regardless of case and inside the name.
            Assert.Equal(new[] { nSara, nOmar }, ids(hr.GetAllEmp(4301, "")).Concat(ids(hr.GetAllEmp(0, "R4OMA"))));
            hr.UpdateUserAccessLevelWithQuota("hr4sara", 5, 12.5m);
            Assert.Equal(12.5m, hr.GetAllEmpUserManagement(4301, "").Rows[0]["QUOTA"]);
            // Username checks ignore case.
            Assert.True(hr.CheckUserName("HR4SARA") == 1 && hr.usernameExist("hr4sara"));
            Assert.Equal("N hr4sara", hr.sGetEmployeeFullName("hr4sara"));
            // The domain user is matched without regard to case and mapped to the username.
            Assert.Equal("hr4sara", hr.sDomainUserFromHR(@"ad\HR4SARA"));
            Assert.Contains(nOmar, ids(hr.GetAllEmpForNewAutoComplete()));
            // Results come back omar first, not in the order asked.
            Assert.Equal(new[] { nOmar, nSara }, ids(hr.GetSelectedEmpoyeesAutoComplete("hr4sara,hr4omar")));
            new DBHelper().nExecute("INSERT INTO HRS_COMPANIES (ID, HR_MANAGER_ID) VALUES (4301, :M)", "M", nSara);
            Assert.Equal("hr4sara", hr.GetCloudHRManager(4301));
        }

        [Fact]
        public void Absences_are_set_found_removed_and_deleted()
        {
            DateTime d5 = new DateTime(2020, 3, 5), d12 = d5.AddDays(7);
            // The end date string may carry a time part.
            hr.SetEmployeeAbsent("hr4abs", "", "01/03/2020", "10/03/2020 00:00:00");
            hr.SetEmployeeAbsent("hr4abs", "hr4boss", sToday, sToday);
            int[] n = ids(hr.GetAbsentEmployees("hr4abs", null, null));
            // n[0] is the March 2020 absence and n[1] today's.
            Assert.Equal(2, hr.GetEmployeeAbsentDays("hr4abs"));
            Assert.Contains(n[1], ids(hr.GetAbsentEmployeesToday(DateTime.Today)));
            // A range from 10 to 12 March overlaps 1 to 10 March, and so does an open start ending
            // 5 March.
            Assert.Equal(new[] { n[0], n[0] }, ids(hr.GetAbsentEmployees("hr4abs", d12.AddDays(-2), d12)).Concat(ids(hr.GetAbsentEmployeesCore("hr4abs", null, d5))));
            // The overlap check finds the March record unless its own ID is passed to be skipped.
            Assert.True(hr.bAbsentRecordExist(null, "hr4abs", d5, d12) && !hr.bAbsentRecordExist(n[0], "hr4abs", d5, d12));
            hr.RemoveEmployeeAbsence(n[0]);
            hr.DeleteEmpAbsentDays(n[1]);
            Assert.Empty(hr.GetAbsentEmployees("hr4abs", null, null).Rows);
            // The listing is empty after both calls, yet the count still gives 1.
            Assert.Equal(1, hr.GetEmployeeAbsentDays("hr4abs"));
        }

        [Fact]
        public void Replacements_are_set_updated_found_and_deleted()
        {
            int nA = nEmp("hr4repa"), nC = nEmp("hr4repc");
            string sA = nA.ToString();
            hr.SetEmployeeReplacment(sA, nEmp("hr4repb").ToString());
            // One replacement row exists for A, and none after the delete below.
            Assert.Equal(1, hr.GetDuplicate(sA));
            hr.UpdateEmployeeReplacment(sA, nC.ToString());
            Assert.Equal("hr4repc", hr.GetReplacementEmployee(sA).Rows[0]["USERNAME"]);
            // Replaced employees are listed by their replacement's ID.
            Assert.Equal(new[] { nA }, ids(hr.GetAllReplacedEmployees(nC), "EMP_ID"));
            Assert.DoesNotContain(nA, ids(hr.GetAllEmployeesExcludeOne(sA)));
            hr.DeleteEmployeeReplacment(sA, nC.ToString());
            Assert.Equal(0, hr.GetDuplicate(sA));
        }

        // a (absent today) names b, absent for years, who names c, absent only in 2020;
        // d, absent naming no one, falls to the standing replacement e
        [Fact]
        public void Replacement_follows_the_chain_of_absent_employees()
        {
            hr.SetEmployeeAbsent("hr4cha", "hr4chb", sToday, sToday);
            hr.SetEmployeeAbsent("hr4chb", "hr4chc", "01/01/2020", "31/12/2099");
            hr.SetEmployeeAbsent("hr4chc", "hr4chx", "01/01/2020", "31/12/2020");
            hr.SetEmployeeAbsent("hr4chd", "", sToday, sToday);
            hr.SetEmployeeReplacment(nEmp("hr4chd").ToString(), nEmp("hr4che").ToString());
            // The chain stops at the first person who is not absent today.
            Assert.Equal("hr4chc", hr.GetReplacementEmployeeID("hr4cha"));
            Assert.Equal("hr4che", hr.GetReplacementEmployeeID("hr4chd"));
            hr.SetEmployeeAbsent("hr4cyx", "hr4cyy", sToday, sToday); // two absent, each the other's replacement
            hr.SetEmployeeAbsent("hr4cyy", "hr4cyx", sToday, sToday);
            // The cycle ends back at hr4cyx instead of looping.
            Assert.Equal("hr4cyx", hr.GetReplacementEmployeeID("hr4cyx"));
        }

        [Fact]
        public void Charts_are_added_and_listed()
        {
            PopupAddChart oChart = new PopupAddChart();
            // 0 takes one more than the highest chart number, as the second 0 gives n + 2 after n
            // + 1 was given explicitly.
            oChart.AddNewChart(0, "HR4 Chart", "", 1, DateTime.Today);
            int n = ids(oChart.GetCharts()).Max();
            oChart.AddNewChart(n + 1, "HR4 Chart B", "", 2, DateTime.Today);
            oChart.AddNewChart(0, "HR4 Chart C", "", 2, DateTime.Today);
            Assert.Equal(new[] { n, n + 1, n + 2 }, ids(oChart.GetCharts()).Where(i => i >= n));
        }

        [Fact]
        public void Csv_import_gives_8_columns_and_reports_empty_fields_and_bad_emails_by_row()
        {
            // The header line is skipped and quoted fields lose their comma. Error row numbers
            // count the header as row 1, so the second data row is row 3.
            DataTable dt = UploadHost.Import("HR4.CSV", Encoding.ASCII.GetBytes("header\r\nLi,Ha,\"Ha, Li\",lha,boss,\"Clerk, Sr\",Staff,li@mibera.com\r\n" +
                "Ra,Fa,Ra Fa,rfa,boss,Clerk,,r@mibera.com\r\n,Od,Nu Od,nod,boss,Clerk,Staff,nu@mibera\r\n"), out string sError);
            Assert.Equal(new object[] { "Li", "Ha", "Ha Li", "lha", "boss", "Clerk Sr", "Staff", "li@mibera.com" }, dt.Rows[0].ItemArray);
            // Rows with errors are still returned, an empty group as an empty string.
            Assert.Equal(new object[] { 3, "" }, new[] { dt.Rows.Count, dt.Rows[1]["GROUPNAME"] });
            // The message is asserted exactly, spacing included.
            Assert.Equal("The Following Field(s) cannot be empty :\r\n Group Name in  Row No  (3).\r\n" +
                "First Name in Row No (4).\r\nEmail in  Row No  (4) is not valid email.\r\n", sError);
        }

        // Employees.xlsx: 8 columns, 4 rows: every row is read, not Length / 11 of them
        [Fact]
        public void Excel_import_reads_every_row_of_the_sheet()
        {
            // Employees.xlsx is read from the test output directory.
            DataTable dt = UploadHost.Import("Employees.xlsx", File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Employees.xlsx")), out string sError);
            Assert.Equal("Manager in  Row No  (3) Cannot be Empty.\r\n", sError);
            // Username and manager username are joined per row; ykent has no manager yet still
            // comes back as a row.
            Assert.Equal(new[] { "xloweboss4", "ykent", "zmossboss4", "oreedboss4" }, dt.AsEnumerable().Select(r => r["USERNAME"] + "" + r["MANAGERUSERNAME"]));
        }
    }
}
