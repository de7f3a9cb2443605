using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class DMSIntegrationTests
    {
        private readonly BLL.DMSIntegration.DMSIntegration oDMS = new BLL.DMSIntegration.DMSIntegration();
        private static int nNew(string sSQL) => Convert.ToInt32(new DBHelper().oScalar(sSQL));

        [Fact]
        public void Mappings_of_an_application_to_a_folder_are_added_updated_and_deleted()
        {
            int nApp = nNew("INSERT INTO WDM_INTEGRATION_APPS (NAME) VALUES ('I9 Payroll') RETURNING ID");
            int nFolder = nNew("INSERT INTO WDM_FOLDERS (NAME, FOLDER_PATH) VALUES ('I9 Payslips', '/dms/i9') RETURNING FOLDER_NO");
            Assert.Contains(oDMS.dtGet_All_Applications().AsEnumerable(), r => (string)r["NAME"] == "I9 Payroll");
            Assert.Equal("/dms/i9", oDMS.sGet_Folder_Path(nFolder));

            Assert.True(oDMS.bAdd_DMS_Integraation_Mapping(7, nApp, nFolder, "/in/payslips", 1, null, "Payslips"));
            Assert.False(oDMS.bAdd_DMS_Integraation_Mapping(7, nApp, nFolder, "/in/other", 1, null, "Twice"));
            Assert.True(oDMS.bUpdate_DMS_Integraation_Mapping(7, nApp, nFolder, "/in/monthly", 2, new DateTime(2026, 1, 1), 8, "Monthly"));
            DataRow dr = oDMS.dtGet_Application_Data(nApp).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { 8, "/in/monthly", new DateTime(2026, 1, 1), "I9 Payroll", "/dms/i9" },
                new[] { dr["ID"], dr["PHYSICAL_PATH"], dr["FREQUENCY_START_DATE"], dr["APP_NAME"], dr["FOLDER_PATH"] });
            Assert.Contains(oDMS.dtGet_Application_Data(null).AsEnumerable(), r => (int)r["CAM_APP_ID"] == nApp);
            oDMS.vDelete_DMS_Integration_Mapping(8, nApp);
            Assert.Equal(0, oDMS.dtGet_Application_Data(nApp).Rows.Count);
        }

        [Fact]
        public void Applications_are_read_from_an_uploaded_xlsx()
        {
            string sPath = Path.Combine(Path.GetTempPath(), "i9-apps.xlsx"), X = "http://schemas.openxmlformats.org/";
            File.Delete(sPath);
            using (ZipArchive zip = ZipFile.Open(sPath, ZipArchiveMode.Create))
                foreach (string[] part in new[] {
                    new[] { "xl/workbook.xml", "<workbook xmlns='" + X + "spreadsheetml/2006/main' xmlns:r='" + X + "officeDocument/2006/relationships'>" +
                        "<sheets><sheet name='Apps' sheetId='1' r:id='rId1'/></sheets></workbook>" },
                    new[] { "xl/_rels/workbook.xml.rels", "<Relationships xmlns='" + X + "package/2006/relationships'><Relationship Id='rId1' " +
                        "Type='" + X + "officeDocument/2006/relationships/worksheet' Target='worksheets/sheet1.xml'/></Relationships>" },
                    new[] { "xl/worksheets/sheet1.xml", "<worksheet xmlns='" + X + "spreadsheetml/2006/main'><sheetData>" +
                        "<row r='1'><c r='A1' t='str'><v>NAME</v></c><c r='B1' t='str'><v>CODE</v></c></row>" +
                        "<row r='2'><c r='A2' t='str'><v>I9 Payroll</v></c><c r='B2' t='str'><v>PAY</v></c></row></sheetData></worksheet>" } })
                    using (StreamWriter sw = new StreamWriter(zip.CreateEntry(part[0]).Open()))
                        sw.Write(part[1]);
            DataTable dt = oDMS.dtGet_Application_From_Excel(".xlsx", sPath);
            Assert.Equal(new[] { "NAME", "CODE" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "I9 Payroll", "PAY" }, dt.Rows.Cast<DataRow>().Single().ItemArray);
        }
    }
}
