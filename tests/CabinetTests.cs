using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class CabinetTests : IDisposable
    {
        private readonly Cabinet oCab = new Cabinet();
        private readonly Archives oArc = new Archives();
        private readonly DateTime D = DateTime.Now;
        private readonly string sRoot = Directory.CreateDirectory(Path.GetTempPath() + "i7-" + Guid.NewGuid()).FullName;

        public void Dispose() { Directory.Delete(sRoot, true); }

        private string P(params string[] s) { return Path.Combine(new[] { sRoot }.Concat(s).ToArray()); }
        private static int Sql(string s) { return Convert.ToInt32(new Mibera.WorkFlow.DAL.DBHelper().oScalar(s)); }
        private static void Has(DataTable dt, string sCol, params int[] n) { Assert.Equal(n, dt.AsEnumerable().Select(r => Convert.ToInt32(r[sCol]))); }
        private static DataTable Fill(Action<DataTable> a) { DataTable dt = new DataTable(); a(dt); return dt; }

        // cabinet, folder A, sub-folder B
        private int[] nTree(string sCab)
        {
            int nCab = oCab.CreateCabinet(P(sCab), sCab, sCab + "-2"), nA;
            oCab.CreateFolder("A", P(sCab, "A"), nCab + "", null, null, "A-2", out nA);
            oCab.CreateFolder("B", P(sCab, "A", "B"), nCab + "", nA + "", null, "B-2", out int nB);
            return new[] { nCab, nA, nB };
        }

        [Fact]
        public void Cabinets_are_kept_moved_grouped_and_deleted()
        {
            int nCab = oCab.CreateCabinet(P("C7"), "C7", "C7-2");
            Assert.Equal(-1, oCab.CreateCabinet(P("C7"), "C7", "C7-2"));
            Assert.Equal("Good", oCab.UpdateCabinet(nCab + "", P("C7"), P("C7b"), "Seven", "C7-2"));
            oCab.vUpdateCabinetName(nCab, "Seven", "Seventh");
            Assert.Equal("Seventh", Fill(dt => oCab.GetCabinetDetails(dt, nCab + "")).Rows[0]["NAME"]);

            int nGrp = Sql("INSERT INTO WFL_GROUPS (NAME) VALUES ('i7') RETURNING ID");
            Sql("INSERT INTO WFL_USER_GROUPS VALUES (" + nGrp + ", 'i7user')");
            oCab.AddCabinetToMenu(nCab, nGrp);
            Has(oCab.GetCabinets("i7user"), "ID", nCab);
            Has(oCab.SearchedCabinets("venth", "i7user"), "ID", nCab);
            Has(oCab.GetCabinetGroups("i7user", nCab), "ID", nGrp);
            oCab.EmptyCabinetGroups(nGrp);
            Has(oCab.GetCabinets("i7user"), "ID");
            Assert.True(oCab.Get_Cab_Next_Seq() > nCab);
            Assert.True(oCab.DeleteCabinet(P("C7b"), nCab + ""));
            Assert.Null(oCab.GetCabinetPath(nCab + ""));
        }

        [Fact]
        public void Folders_are_kept_listed_grouped_and_measured()
        {
            int[] n = nTree("F7");
            Assert.Equal(n[2], oCab.GetFolderNo("B", n[0]));
            Has(oCab.GetSubFolders(n[1]), "FOLDER_NO", n[2]);
            Has(Fill(dt => oCab.GetSubFolders(dt, n[1] + "")), "FOLDER_NO", n[2]);
            Has(Fill(dt => oCab.FillCabinetTree(dt, n[0] + "")), "FOLDER_NO", n[1], n[2]);
            Has(oCab.GetNextLevelCabinet(n[0]), "CHILDS", 1);
            Has(oCab.GetParentFolder(n[0], "A"), "FOLDER_NO", n[1]);
            Assert.Equal(1, oCab.GetNoOfChilds(n[0] + ""));
            Assert.Equal("B-2", oCab.GetFolderDetails(n[2]).Rows[0]["NAME2"]);
            File.WriteAllText(P("F7", "A", "B", "x.txt"), "hello");
            Assert.Equal("1;5", oCab.GetNoOfFilesAndFolderSize(n[1] + ""));

            int g = Sql("INSERT INTO WFL_GROUPS (NAME) VALUES ('i7 f') RETURNING ID");
            oCab.InsertFolderGroups(n[1], new[] { g });
            Has(oCab.GetFolderGroups(n[1]), "ID", g);
            oCab.DeleteFolderGroup(n[1], g);
            Has(oCab.GetFolderGroups(n[1]), "ID");
        }

        [Fact]
        public void Moves_carry_sub_folders_and_deletes_take_the_tree()
        {
            int[] n = nTree("M7");
            Assert.Equal("Good", oCab.UpdateFolder(n[1] + "", "A1", P("M7", "A"), P("M7", "A1"), "A1-2"));
            Assert.StartsWith("A file", oCab.UpdateFolder(n[1] + "", "A1", P("M7", "A1"), P("M7", "A1", "B"), null));
            Assert.Equal("Good", oCab.UpdateCabinet(n[0] + "", P("M7"), P("M7b"), "M7b", "M7b"));
            Assert.True(Directory.Exists(P("M7b", "A1", "B")));
            Assert.Equal(P("M7b", "A1", "B"), oCab.GetFolderPath(n[2]));

            oCab.CreateFolder("C", P("M7b", "C"), n[0] + "", null, null, "C-2", out int nC);
            oCab.MoveFolder(nC, P("M7b", "A1", "C"), n[0], n[1]);
            Has(oCab.GetSubFolders(n[1]), "FOLDER_NO", n[2], nC);
            Assert.True(oCab.DeleteFolder(P("M7b", "A1"), n[1] + ""));
            Has(Fill(dt => oCab.FillCabinetTree(dt, n[0] + "")), "FOLDER_NO");
        }

        [Fact]
        public void Archives_are_kept_and_listed_by_place_and_access()
        {
            int[] n = nTree("A7");
            int nDoc = Sql("INSERT INTO WFL_DOCUMENTS (FORM_ID) VALUES (1) RETURNING ID");
            int a1 = oArc.AddArchive("R1", "p1", D, "One", 1, "k", "i7arc", n[0], n[1]);
            int a2 = oArc.AddArchive("R2", "p2", D, "Two", 5, "k", "i7other", n[0], n[2], nDoc);
            int a3 = oArc.AddArchiveIntegration("R3", "p3", D, "Three", 1, "k", "i7arc", n[0], n[2], 1);
            Has(oArc.getAllArchives(n[1]), "ID", a1, a2, a3);
            Has(oArc.getDocumentsByFolder(n[1]), "ID", a1);
            Has(oArc.getAllDocumentsByCabinet(n[0] + ""), "ID", a1, a2, a3);
            Has(oArc.getArchive(a3 + ""), "IS_INTEGRATED", 1);
            Has(oArc.GetArchiveDocumentID(a2), "WFL_DOCUMENTS_ID", nDoc);
            Has(oArc.CheckDocumentDMS(nDoc), "ID", a2);
            Assert.Equal(a2, oCab.GetArchiveIdByDocumentID(nDoc));
            oCab.SetIsDMSLinked(nDoc, 1);
            Assert.Equal(1, oCab.GetIsDMSLinked(nDoc));

            Assert.Equal(1, oArc.UpdateArchive("R1", "p1", D, "Four", 1, "k", "i7arc", a1));
            Assert.Equal(1, oArc.UpdateArchive("p1b", "i7arc", n[2], n[0], a1));
            Has(oCab.FillDocumentsByFolder(n[0], n[2], 1, "i7arc"), "ID", a1, a3);
            Has(oCab.FillDocumentsByCabinet(n[0], 0, "i7other"), "ID", a2);
            Assert.Equal("3", oCab.GetNoOfFilesinCabinet(n[0] + ""));
            Has(Fill(dt => oCab.GetDocuments(dt, new ArrayList { a1, a3 })), "ID", a1, a3);
            Has(Fill(dt => oCab.GetOrderedDocuments(dt, new ArrayList { a1, a2, a3 }, "TITLE", "desc")), "ID", a2, a3, a1);
        }

        [Fact]
        public void Deleted_archives_wait_for_restore_or_purge()
        {
            int a = oArc.AddArchive("R", "p", D, "Gone", 1, "k", "i7del", -7, -7);
            oArc.DeleteArcive(a, "i7del");
            Has(oArc.getDocumentsByFolder(-7), "ID");
            Has(oCab.GetDeletedDocuments(-1, "i7del"), "ID", a);
            oArc.RestoreArcive(a, "i7del");
            Has(oArc.getDocumentsByFolder(-7), "ID", a);
            Has(oCab.GetDeletedDocuments(-1, "i7del"), "ID");
            oCab.DeleteArcive(a, "i7del");
            oArc.DeleteArchivePermanently(a);
            Has(oArc.getArchive(a + ""), "ID");
        }

        [Fact]
        public void Archived_mails_are_searched_within_access()
        {
            int[] n = nTree("E7");
            int nEmp = Sql("INSERT INTO WFL_EMPLOYEES (USERNAME, ACCESS_LEVEL) VALUES ('i7mail', 3) RETURNING ID");
            Func<string, int, int> mail = (sDate, nLevel) => Sql("INSERT INTO WDM_MAILS (MAIL_TYPE, MAIL_DATE, SUBJECT, MAIL_FROM, ARCHIVE_NO, ARCHIVE_ID) VALUES (1, '" +
                sDate + "', 'i7 mail', 'Ann', 'S-2026/1', " + oArc.AddArchive("R", "p", D, "T", nLevel, "k", "x", n[0], n[1]) + ") RETURNING MAIL_NO");
            int m1 = mail("2026-03-05", 1), m2 = mail("2026-04-05", 2), m3 = mail("2026-03-05", 9); // m3 above the user's level
            Assert.Equal("3", oCab.GetAccessLevel("i7mail"));
            var t = Mibera.WorkFlow.DAL.DMS.MailObject.MailTypeEnum.Inward;
            Has(Fill(dt => oCab.GetMails(dt, t, "i7 mail", "ann", null, "01-03-2026", "05-03-2026", "", "", null, "2026/1", "i7mail")), "MAIL_NO", m1);
            Has(Fill(dt => oCab.GetMailsOrderBy(dt, new ArrayList { m1, m2, m3 }, nEmp, "MAIL_DATE", "DESC")), "MAIL_NO", m2, m1);
            Has(oArc.GetArchiveByMailNoAndFolderNo(m1, n[1]), "FOLDER_NO", n[1]);
        }

        [Fact]
        public void Menus_are_mirrored_once_and_follow_a_rename()
        {
            string s = Guid.NewGuid().ToString("N").Substring(0, 8), sInt = MIBERA.Workflow.Configuration.DmsConfig.IntegrationCabinetPath;
            Func<string, string, int> menu = (sName, sParent) => Sql("INSERT INTO WFL_MENUS (NAME, WFL_MNU_ID) VALUES ('" + sName + s + "', " + sParent + ") RETURNING ID");
            int nRoot = menu("R", "-1"), nMid = menu("M", nRoot + ""), nLeaf = menu("L", nMid + "");
            Func<int, DataRow> folder = nMenu => oCab.GetIntegrationFolderByMenuId(nMenu).Rows.Cast<DataRow>().Single();
            oCab.vAddMenuBuilderIntegration(nLeaf, nMid, "L" + s);
            oCab.vAddMenuBuilderIntegration(nLeaf, nMid, "L" + s);
            Assert.Equal(folder(nMid)["FOLDER_NO"], folder(nLeaf)["PARENT_FOLDER_NO"]);
            Assert.Equal(3, oCab.GetAllFoldersIntegration().AsEnumerable().Count(r => r["NAME"].ToString().EndsWith(s)));
            Assert.Single(Fill(d => oCab.GetCabinetDetails(d, "-99")).Rows.Cast<DataRow>());

            oCab.vUpdateMenuBuilderIntegration(nMid, nRoot, "N" + s);
            string sLeaf = Path.Combine(sInt, "R" + s, "N" + s, "L" + s);
            Assert.True(Directory.Exists(sLeaf));
            Assert.Equal(sLeaf, oCab.GetFolderPathByMenuID(nLeaf));
            Assert.Equal("Good", oCab.UpdateFolderByMenuID(nLeaf + "", "K" + s, sLeaf, sLeaf + "K"));
            Assert.Equal(sLeaf + "K", oCab.GetFolderPath(int.Parse(oCab.GetFolderByMenuID(nLeaf))));

            Assert.True(oCab.DeleteFolderbyMenuID(Path.Combine(sInt, "R" + s), nRoot + ""));
            Assert.Empty(oCab.GetIntegrationFolderByMenuId(nLeaf).Rows.Cast<DataRow>());
        }
    }
}
