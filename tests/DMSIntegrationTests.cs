/*
 * Covers the DMS integration layer. Applications and folders are seeded with raw SQL, then an
 * application-to-folder mapping is added, refused when it already exists, updated, read back
 * joined with its folder path and deleted. A second test builds a one-sheet xlsx by hand and reads
 * it into a DataTable.
 */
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
        /// <summary>
        /// Runs an INSERT ... RETURNING and converts the returned key to int, so each seeded row's
        /// generated ID is known.
        /// </summary>
        private static int nNew(string sSQL) => Convert.ToInt32(new DBHelper().oScalar(sSQL));

        [Fact]
        public void Mappings_of_an_application_to_a_folder_are_added_updated_and_deleted()
        {
            int nApp = nNew("INSERT INTO WDM_INTEGRATION_APPS (NAME) VALUES ('HR Payroll') RETURNING ID");
            int nFolder = nNew("INSERT INTO WDM_FOLDERS (FOLDER_PATH) VALUES ('/dms') RETURNING FOLDER_NO");
            Assert.Contains(oDMS.dtGet_All_Applications().AsEnumerable(), r => (string)r["NAME"] == "HR Payroll");
            Assert.Equal("/dms", oDMS.sGet_Folder_Path(nFolder));
            Assert.True(oDMS.bAdd_DMS_Integraation_Mapping(7, nApp, nFolder, "/in", 1, null, "Pay"));
            // Adding again with the same ID, application and folder returns false.
            Assert.False(oDMS.bAdd_DMS_Integraation_Mapping(7, nApp, nFolder, "/x", 1, null, "x"));
            // The update is keyed by 7 and leaves the row under ID 8, which the read and the
            // delete below then use.
            Assert.True(oDMS.bUpdate_DMS_Integraation_Mapping(7, nApp, nFolder, "/in/m", 2, new DateTime(2026, 1, 1), 8, "M"));
            DataRow dr = oDMS.dtGet_Application_Data(nApp).Rows[0];
            Assert.Equal(new object[] { 8, "/in/m", new DateTime(2026, 1, 1), "/dms" },
                new[] { dr["ID"], dr["PHYSICAL_PATH"], dr["FREQUENCY_START_DATE"], dr["FOLDER_PATH"] });
            oDMS.vDelete_DMS_Integration_Mapping(8, nApp);
            Assert.Equal(0, oDMS.dtGet_Application_Data(nApp).Rows.Count);
        }

        [Fact]
        public void Applications_are_read_from_an_uploaded_xlsx()
        {
            // Writes a small package: a workbook listing one sheet, the relationship that points
            // it at xl/s.xml, and the sheet itself with two rows of inline cell values.
            string sPath = Path.GetTempFileName(), X = "http://schemas.openxmlformats.org/", M = " xmlns='" + X + "spreadsheetml/2006/main'";
            using (ZipArchive zip = ZipFile.Open(sPath, ZipArchiveMode.Update))
                foreach (string[] p in new[] {
                    new[] { "xl/workbook.xml", "<workbook" + M + " xmlns:r='" + X + "officeDocument/2006/relationships'>" +
                        "<sheets><sheet sheetId='1' r:id='r'/></sheets></workbook>" },
                    new[] { "xl/_rels/workbook.xml.rels", "<Relationships xmlns='" + X + "package/2006/relationships'><Relationship Id='r' Target='s.xml'/></Relationships>" },
                    new[] { "xl/s.xml", "<worksheet" + M + "><sheetData>" +
                        "<row><c><v>NAME</v></c></row><row><c><v>Payroll</v></c></row></sheetData></worksheet>" } })
                    using (StreamWriter sw = new StreamWriter(zip.CreateEntry(p[0]).Open()))
                        sw.Write(p[1]);
            // The first sheet row becomes the column names, so only the Payroll row comes back as
            // data.
            DataTable dt = oDMS.dtGet_Application_From_Excel(".xlsx", sPath);
            Assert.Equal(new object[] { "NAME", "Payroll" }, new[] { dt.Columns[0].ColumnName, dt.Rows.Cast<DataRow>().Single()[0] });
        }
    }
}
