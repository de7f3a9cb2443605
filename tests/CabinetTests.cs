/*
 * Exercises the DMS Cabinet and Archives classes end to end. Each test builds cabinets and folders
 * as real directories under a fresh temp root, writes rows with raw SQL where no business method
 * is used, and checks both the rows read back and the file system. nTree gives most tests a
 * cabinet holding folder A with B inside it, and returns the three IDs in that order. The Has
 * helpers compare a column against expected values in order, so passing no values asserts an empty
 * result.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;
using static Mibera.Workflow.Tests.MenuFormsTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class CabinetTests : IDisposable
    {
        readonly Cabinet c = new Cabinet();
        readonly Archives ar = new Archives();
        readonly DateTime D = DateTime.Now;
        /// <summary>
        /// A GUID-named directory per instance keeps one test's cabinet directories from meeting
        /// another's; Dispose removes it recursively.
        /// </summary>
        readonly string sRoot = Directory.CreateDirectory(Path.GetTempPath() + Guid.NewGuid()).FullName;

        public void Dispose() => Directory.Delete(sRoot, true);

        string P(params string[] s) => Path.Combine(sRoot, Path.Combine(s));
        /// <summary>
        /// Runs a scalar SQL statement and converts the result to int, mostly for RETURNING ID
        /// inserts.
        /// </summary>
        static int Sql(string s) => Convert.ToInt32(new Mibera.WorkFlow.DAL.DBHelper().oScalar(s));
        static void Has(DataTable d, string sCol, params int[] n) => Assert.Equal(n, Ids(d, sCol));
        static void Has(DataTable d, params int[] n) => Has(d, "ID", n);

        int[] nTree(string sCab)
        {
            int nCab = c.CreateCabinet(P(sCab), sCab, null);
            c.CreateFolder("A", P(sCab, "A"), nCab + "", null, null, null, out int nA);
            // B's parent is given as A's ID in text, and B gets the second name B-2.
            c.CreateFolder("B", P(sCab, "A", "B"), nCab + "", nA + "", null, "B-2", out int nB);
            return new[] { nCab, nA, nB };
        }

        [Fact]
        public void Cabinets_are_kept_grouped_and_deleted()
        {
            int nCab = c.CreateCabinet(P("C7"), "C7", null), g = Sql("INSERT INTO WFL_GROUPS DEFAULT VALUES RETURNING ID");
            c.vUpdateCabinetName(nCab, "C7", "Seventh");
            // Array elements are evaluated in order, so this second create runs after the rename;
            // creating a cabinet at an existing path gives -1.
            Assert.Equal(new object[] { -1, "Seventh" }, new[] { c.CreateCabinet(P("C7"), "C7", null), dt(d => c.GetCabinetDetails(d, nCab + "")).Rows[0]["NAME"] });
            Sql("INSERT INTO WFL_USER_GROUPS VALUES (" + g + ", 'cabuser')");
            c.AddCabinetToMenu(nCab, g);
            // "venth" matches part of the new name Seventh, and the cabinet is reached through
            // cabuser's membership in g, the group it was linked to.
            Has(c.SearchedCabinets("venth", "cabuser"), nCab);
            Has(c.GetCabinetGroups("cabuser", nCab), g);
            c.EmptyCabinetGroups(g);
            Has(c.GetCabinets("cabuser"));
            // && stops at the first false, so the path lookup runs only after DeleteCabinet
            // returned true and then must give null.
            Assert.True(c.Get_Cab_Next_Seq() > nCab && c.DeleteCabinet(P("C7"), nCab + "") && c.GetCabinetPath(nCab + "") == null);
        }

        [Fact]
        public void Folders_are_kept_listed_grouped_and_measured()
        {
            int[] n = nTree("F7");
            File.WriteAllText(P("F7", "A", "B", "x"), "hello");
            // The five-byte file in B counts toward A, giving one file and 5 bytes as "1;5", while
            // the cabinet has one direct child, A.
            Assert.Equal(new object[] { n[2], 1, "B-2", "1;5" }, new[] { c.GetFolderNo("B", n[0]), c.GetNoOfChilds(n[0] + ""),
                c.GetFolderDetails(n[2]).Rows[0]["NAME2"], c.GetNoOfFilesAndFolderSize(n[1] + "") });
            Has(c.GetSubFolders(n[1]), "FOLDER_NO", n[2]);
            Has(dt(d => c.GetSubFolders(d, n[1] + "")), "FOLDER_NO", n[2]);
            Has(dt(d => c.FillCabinetTree(d, n[0] + "")), "FOLDER_NO", n[1], n[2]);
            Has(c.GetNextLevelCabinet(n[0]), "CHILDS", 1);
            Has(c.GetParentFolder(n[0], "A"), "FOLDER_NO", n[1]);
            int g = Sql("INSERT INTO WFL_GROUPS DEFAULT VALUES RETURNING ID");
            c.InsertFolderGroups(n[1], new[] { g });
            Has(c.GetFolderGroups(n[1]), g);
            c.DeleteFolderGroup(n[1], g);
            Has(c.GetFolderGroups(n[1]));
        }

        [Fact]
        public void Moves_carry_sub_folders_and_deletes_take_the_tree()
        {
            int[] n = nTree("M7");
            // Renaming A to a path inside its own subfolder B is refused with a message instead of
            // "Good".
            Assert.StartsWith("A file", c.UpdateFolder(n[1] + "", "A1", P("M7", "A"), P("M7", "A", "B"), null));
            Assert.Equal(new[] { "Good", "Good" }, new[] { c.UpdateFolder(n[1] + "", "A1", P("M7", "A"), P("M7", "A1"), "A1-2"),
                c.UpdateCabinet(n[0] + "", P("M7"), P("M7b"), "M7b", "M7b") });
            Assert.True(Directory.Exists(P("M7b", "A1", "B")));
            // Renaming the cabinet moved the directory and also updated the stored path of B, two
            // levels down.
            Assert.Equal(P("M7b", "A1", "B"), c.GetFolderPath(n[2]));
            c.CreateFolder("C", P("M7b", "C"), n[0] + "", null, null, "C-2", out int nC);
            c.MoveFolder(nC, P("M7b", "A1", "C"), n[0], n[1]);
            Has(c.GetSubFolders(n[1]), "FOLDER_NO", n[2], nC);
            Assert.True(c.DeleteFolder(P("M7b", "A1"), n[1] + ""));
            // Deleting A1 took B and the moved C with it, so the cabinet tree has no folders left.
            Has(dt(d => c.FillCabinetTree(d, n[0] + "")));
        }

        [Fact]
        public void Archives_and_their_mails_are_kept_and_listed_by_place_and_access()
        {
            int[] n = nTree("A7");
            int nDoc = Sql("INSERT INTO WFL_DOCUMENTS DEFAULT VALUES RETURNING ID");
            int a1 = ar.AddArchive("R1", "p1", D, "One", 1, "k", "cabarc", n[0], n[1]);
            int a2 = ar.AddArchive("R2", "p2", D, "Two", 5, "k", "cabother", n[0], n[2], nDoc);
            int a3 = ar.AddArchiveIntegration("R3", "p3", D, "Three", 1, "k", "cabarc", n[0], n[2], 1);
            // Listing by A also includes the archives stored in its subfolder B.
            Has(ar.getAllArchives(n[1]), a1, a2, a3);
            Has(ar.getAllDocumentsByCabinet(n[0] + ""), a1, a2, a3);
            Has(ar.getArchive(a3 + ""), "IS_INTEGRATED", 1);
            Has(ar.GetArchiveDocumentID(a2), "WFL_DOCUMENTS_ID", nDoc);
            Has(ar.CheckDocumentDMS(nDoc), a2);
            c.SetIsDMSLinked(nDoc, 1);
            // The number of files in the cabinet comes back as a string.
            Assert.Equal(new object[] { a2, 1, "3" }, new object[] { c.GetArchiveIdByDocumentID(nDoc), c.GetIsDMSLinked(nDoc), c.GetNoOfFilesinCabinet(n[0] + "") });
            ar.UpdateArchive("R1", "p1", D, "Zed", 1, "k", "cabarc", a1);
            // This overload moves a1 into folder B of the cabinet.
            ar.UpdateArchive("p1b", "cabarc", n[2], n[0], a1);
            // For cabarc, folder B lists a1 and a3; a2, added by cabother with 5 where the others
            // have 1, is not among them.
            Has(c.FillDocumentsByFolder(n[0], n[2], 1, "cabarc"), a1, a3);
            Has(c.FillDocumentsByCabinet(n[0], 0, "cabother"), a2);
            Has(dt(d => c.GetOrderedDocuments(d, new ArrayList { a1, a2, a3 }, "TITLE", "desc")), a1, a2, a3);
            int nEmp = Sql("INSERT INTO WFL_EMPLOYEES (USERNAME, ACCESS_LEVEL) VALUES ('cabmail', 3) RETURNING ID");
            Func<string, int, int> mail = (s, a) => Sql("INSERT INTO WDM_MAILS (MAIL_TYPE, MAIL_DATE, SUBJECT, MAIL_FROM, ARCHIVE_NO, ARCHIVE_ID) VALUES (1, '" +
                s + "', 'cab mail', 'Ann', 'S-2026/1', " + a + ") RETURNING MAIL_NO");
            int m1 = mail("2026-03-05", a1), m2 = mail("2026-04-05", a3), m3 = mail("2026-03-05", a2); // a2 above the user's level
            // The day-month-year range takes in m1's day but not m2's later one, and the sender
            // filter "ann" still matches the stored Ann.
            Has(dt(d => c.GetMails(d, Mibera.WorkFlow.DAL.DMS.MailObject.MailTypeEnum.Inward, "cab mail", "ann", null, "01-03-2026", "05-03-2026", "", "", null, "2026/1", "cabmail")), "MAIL_NO", m1);
            // Sorted by date descending, the later m2 comes before m1, and m3 stays out for
            // cabmail, whose level is 3.
            Has(dt(d => c.GetMailsOrderBy(d, new ArrayList { m1, m2, m3 }, nEmp, "MAIL_DATE", "DESC")), "MAIL_NO", m2, m1);
            Has(ar.GetArchiveByMailNoAndFolderNo(m1, n[2]), a1);
        }

        [Fact]
        public void Deleted_archives_wait_for_restore_or_purge()
        {
            int a = ar.AddArchive("R", "p", D, "Gone", 1, "k", "cabdel", -7, -7);
            ar.DeleteArcive(a, "x");
            Has(ar.getDocumentsByFolder(-7));
            // A deleted archive leaves its folder listing and appears among deleted documents for
            // its user; RestoreArcive reverses both.
            Has(c.GetDeletedDocuments(-1, "cabdel"), a);
            ar.RestoreArcive(a, "x");
            Has(ar.getDocumentsByFolder(-7), a);
            Has(c.GetDeletedDocuments(-1, "cabdel"));
            ar.DeleteArchivePermanently(a);
            Has(ar.getArchive(a + ""));
        }

        [Fact]
        public void Menus_are_mirrored_once_and_follow_a_rename()
        {
            string s = Guid.NewGuid().ToString().Substring(0, 8), sR = Path.Combine(MIBERA.Workflow.Configuration.DmsConfig.IntegrationCabinetPath, "R" + s);
            Func<string, int, int> menu = (sName, nParent) => Sql("INSERT INTO WFL_MENUS (NAME, WFL_MNU_ID) VALUES ('" + sName + s + "', " + nParent + ") RETURNING ID");
            int nRoot = menu("R", -1), nMid = menu("M", nRoot), nLeaf = menu("L", nMid);
            c.vAddMenuBuilderIntegration(nLeaf, nMid, "L" + s);
            c.vAddMenuBuilderIntegration(nLeaf, nMid, "L" + s);
            // Adding the same leaf twice leaves one folder, hung under the middle menu's folder.
            Has(c.GetIntegrationFolderByMenuId(nLeaf), "PARENT_FOLDER_NO", Ids(c.GetIntegrationFolderByMenuId(nMid), "FOLDER_NO"));
            // Three folders carry the suffix: root, middle and leaf, so adding the leaf also
            // created its parents' folders.
            Assert.Equal(3, c.GetAllFoldersIntegration().AsEnumerable().Count(r => r["NAME"].ToString().EndsWith(s)));
            Has(dt(d => c.GetCabinetDetails(d, "-99")), -99);
            c.vUpdateMenuBuilderIntegration(nMid, nRoot, "N" + s);
            string sLeaf = Path.Combine(sR, "N" + s, "L" + s);
            Directory.CreateDirectory(sLeaf + "Q"); // renamed onto a folder that is there: the menus' folders stay
            Directory.CreateDirectory(sR + "Q");
            c.vUpdateMenuBuilderIntegration(nLeaf, nMid, "L" + s + "Q");
            c.vUpdateMenuBuilderIntegration(nRoot, -1, "R" + s + "Q");
            Assert.Equal(new[] { sLeaf, sR }, new[] { c.GetFolderPathByMenuID(nLeaf), c.GetFolderPathByMenuID(nRoot) });
            // Array elements are evaluated left to right, so the existence and path checks see the
            // state before UpdateFolderByMenuID renames the leaf's folder to its K path.
            Assert.Equal(new object[] { true, sLeaf, "Good" }, new object[] { Directory.Exists(sLeaf), c.GetFolderPathByMenuID(nLeaf), c.UpdateFolderByMenuID(nLeaf + "", "K" + s, sLeaf, sLeaf + "K") });
            Assert.Equal(sLeaf + "K", c.GetFolderPath(int.Parse(c.GetFolderByMenuID(nLeaf))));
            // The new root H sits beside R inside the integration cabinet path.
            string sH = Path.Combine(sR, "..", "H" + s);
            int nH = menu("H", -1); // the leaf moved under another root stays when the old branch is deleted
            c.vAddMenuBuilderIntegration(nH, -1, "H" + s);
            c.vUpdateMenuBuilderIntegration(nLeaf, nH, "L" + s);
            // && makes the directory check run only after deleting R's branch returned true.
            Assert.True(c.DeleteFolderbyMenuID(sR, nRoot + "") && Directory.Exists(Path.Combine(sH, "L" + s)));
            Has(c.GetIntegrationFolderByMenuId(nLeaf), "PARENT_FOLDER_NO", Ids(c.GetIntegrationFolderByMenuId(nH), "FOLDER_NO"));
            // Deleting H's branch also removes the leaf's integration folder record.
            Assert.True(c.DeleteFolderbyMenuID(sH, nH + ""));
            Has(c.GetIntegrationFolderByMenuId(nLeaf));
        }
    }
}
