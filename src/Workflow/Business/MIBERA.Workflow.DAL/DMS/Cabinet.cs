/*
 * Reads and writes the DMS tables of cabinets, folders, their group links, archives and archived
 * mails, building each SQL text from a few shared fragments and running it through one DBHelper.
 * sDocs lists non-deleted archives and takes a condition after it, sUserAccess and sLevelAccess
 * limit rows to an access level or their creator, sTree walks a folder sub-tree, and sLike, sDate
 * and sOrder add optional filters and a sort. A path change to a cabinet or folder rewrites the
 * path of every folder below it by swapping the old path prefix for the new one. The helper is
 * built without keeping its connection open, so each call opens and closes a connection of its own
 * and calls share no state.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mibera.WorkFlow.DAL.DMS
{
    // Cabinets and folders of the DMS (cabinet -99 holds the menu integration folders), their groups,
    // and the archives (documents) and archived mails listed through them.
    public class Cabinet
    {
        /// <summary>
        /// Built with keepConnectionOpen false, so every query below runs on a fresh connection
        /// that is closed when it returns; statements joined by semicolons in one call run as one
        /// command.
        /// </summary>
        private readonly DBHelper oDB = new DBHelper();
        /// <summary>
        /// Ends with AND, so every caller must append a condition; rows whose IS_DELETED is not 0
        /// never appear.
        /// </summary>
        private const string sDocs = "SELECT A.* FROM WDM_ARCHIVES A WHERE A.IS_DELETED = 0 AND ";
        /// <summary>
        /// A row shows when its level is at most the employee's level or the user created it; a
        /// user with no employee row counts as level 0.
        /// </summary>
        private const string sUserAccess = "(A.ACCESS_LEVEL <= COALESCE((SELECT ACCESS_LEVEL FROM WFL_EMPLOYEES WHERE USERNAME = :U), 0) OR A.CREATED_BY = :U)";
        /// <summary>
        /// Same rule, but the level is passed in as :AL instead of being read from WFL_EMPLOYEES.
        /// </summary>
        private const string sLevelAccess = "(A.ACCESS_LEVEL <= :AL OR A.CREATED_BY = :U)";
        /// <summary>
        /// CHILDS counts each row's direct sub-folders; the caller appends the condition and the
        /// order.
        /// </summary>
        private const string sNextLevel = "SELECT F.*, (SELECT COUNT(*) FROM WDM_FOLDERS S WHERE S.PARENT_FOLDER_NO = F.FOLDER_NO) CHILDS FROM WDM_FOLDERS F WHERE ";

        // a folder and all its sub-folders as T (FOLDER_NO, P = the path of the root folder)
        internal static string sTree(string sRoot)
        {
            // The anchor picks the roots by sRoot, which names its own bind variable; each
            // recursive step adds the children of rows already found and copies the root's path P
            // unchanged, so every row of T knows which prefix to replace. Example: root R\A with
            // child R\A\B gives the rows (root, R\A) and (child, R\A).
            return "WITH RECURSIVE T AS (SELECT FOLDER_NO, FOLDER_PATH P FROM WDM_FOLDERS WHERE " + sRoot +
                " UNION ALL SELECT F.FOLDER_NO, T.P FROM WDM_FOLDERS F JOIN T ON F.PARENT_FOLDER_NO = T.FOLDER_NO) ";
        }

        /// <summary>
        /// Null or empty gives null, so the column gets NULL; any other text must be an integer or
        /// int.Parse throws FormatException.
        /// </summary>
        private static object oNo(string s) { return string.IsNullOrEmpty(s) ? null : (object)int.Parse(s); }
        /// <summary>
        /// Converts each element, string or number, with Convert.ToInt32 into the int array bound
        /// to ANY(:IDS); an empty list gives an empty array and so no rows.
        /// </summary>
        private static int[] nIDs(ArrayList arr) { return arr.Cast<object>().Select(Convert.ToInt32).ToArray(); }
        private static string sOrder(string sOrderBy, string sOrder)
        {
            // Removes every character that is not a letter, digit, underscore or dot from the
            // column, so "A.TITLE DESC" becomes A.TITLEDESC; only DESC, in any case and spacing,
            // sorts descending, anything else ascending. Example: ("A.ARCHIVE_DATE", " desc ")
            // gives ORDER BY A.ARCHIVE_DATE DESC.
            return " ORDER BY " + Regex.Replace(sOrderBy, @"[^\w.]", "") + (sOrder.Trim().ToUpper() == "DESC" ? " DESC" : " ASC");
        }
        /// <summary>
        /// An empty or null parameter matches every row; otherwise the column must hold the text
        /// anywhere, ignoring case, so S = ab matches Cabinet.
        /// </summary>
        private static string sLike(string sCol, string sName) { return "(COALESCE(:" + sName + ", '') = '' OR " + sCol + " ILIKE '%' || :" + sName + " || '%')"; }
        private static string sDate(string sCol, string sOp, string sName, string sPlus)
        {
            // Same empty-matches-all rule for a dd-MM-yyyy date; sPlus lets an upper bound add one
            // day, so with < a to-date of day D keeps everything before D + 1, which is the whole
            // of day D.
            return "(COALESCE(:" + sName + ", '') = '' OR " + sCol + sOp + "to_date(:" + sName + ", 'DD-MM-YYYY')" + sPlus + ")";
        }

        #region Cabinets

        public int InsertCabinet(string path, string enName, string arName)
        {
            // RETURNING hands back the generated ID, which oScalar reads as its result.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WDM_CABINETS (NAME, NAME2, CABINET_PATH) VALUES (:NAME, :NAME2, :PATH) RETURNING ID",
                "NAME", enName, "NAME2", arName, "PATH", path));
        }

        public void InsertIntegrationCabinet(string path, string enName, string arName, int CabID)
        {
            // The caller supplies the ID instead of letting the table's sequence choose it.
            oDB.nExecute("INSERT INTO WDM_CABINETS (ID, NAME, NAME2, CABINET_PATH) VALUES (:ID, :NAME, :NAME2, :PATH)",
                "ID", CabID, "NAME", enName, "NAME2", arName, "PATH", path);
        }

        // the folders of the cabinet follow its new path
        public void UpdateCabinet(string cabNo, string newPath, string newEnName, string newArName)
        {
            // The folder update must run first: it reads the cabinet's old CABINET_PATH to know
            // how many leading characters to cut, and the second statement then overwrites that
            // path. Example: old path R, folder R\F and new path S give S\F.
            oDB.nExecute("UPDATE WDM_FOLDERS F SET FOLDER_PATH = :PATH || SUBSTR(F.FOLDER_PATH, LENGTH(C.CABINET_PATH) + 1) FROM WDM_CABINETS C " +
                "WHERE C.ID = :ID AND F.CABINET_ID = C.ID; UPDATE WDM_CABINETS SET CABINET_PATH = :PATH, NAME = :NAME, NAME2 = :NAME2 WHERE ID = :ID",
                "ID", int.Parse(cabNo), "PATH", newPath, "NAME", newEnName, "NAME2", newArName);
        }

        public void vUpdateCabinetName(int nCabNo, string sOldCabinetName, string sNewCabinetName)
        {
            // Renames only while the stored name still equals sOldCabinetName; otherwise no row
            // changes and no error is raised.
            oDB.nExecute("UPDATE WDM_CABINETS SET NAME = :NEW WHERE ID = :ID AND NAME = :OLD", "ID", nCabNo, "OLD", sOldCabinetName, "NEW", sNewCabinetName);
        }

        public void DeleteCabinet(string cabNo)
        {
            // Deletes children before parents: folder group links first, while the folders still
            // exist for the sub-select to find, then the folders, the cabinet group links and the
            // cabinet.
            oDB.nExecute("DELETE FROM WDM_FOLDER_GROUPS WHERE FOLDER_NO IN (SELECT FOLDER_NO FROM WDM_FOLDERS WHERE CABINET_ID = :ID); " +
                "DELETE FROM WDM_FOLDERS WHERE CABINET_ID = :ID; DELETE FROM WDM_CABINET_GROUPS WHERE CABINET_ID = :ID; DELETE FROM WDM_CABINETS WHERE ID = :ID",
                "ID", int.Parse(cabNo));
        }

        public string GetCabinetPath(string capNo)
        {
            // Null when no cabinet has the ID, since oScalar turns a missing row into null.
            return (string)oDB.oScalar("SELECT CABINET_PATH FROM WDM_CABINETS WHERE ID = :ID", "ID", int.Parse(capNo));
        }

        public void GetCabinetDetails(DataTable dt, string cabNo)
        {
            // Adds the rows to the caller's table instead of replacing it, as every method here
            // that takes a DataTable does.
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_CABINETS WHERE ID = :ID", "ID", int.Parse(cabNo)));
        }

        public void FillCabinetTree(DataTable dt, string cabNo)
        {
            // Top folders, whose parent is NULL, come first, then the rest by folder number.
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE CABINET_ID = :ID ORDER BY PARENT_FOLDER_NO NULLS FIRST, FOLDER_NO", "ID", int.Parse(cabNo)));
        }

        // the folders at the top of the cabinet
        public int GetNoOfChilds(string cabNo)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WDM_FOLDERS WHERE CABINET_ID = :ID AND PARENT_FOLDER_NO IS NULL", "ID", int.Parse(cabNo)));
        }

        public string GetNoOfFilesinCabinet(string CabID)
        {
            // COUNT always returns a row, so ToString never sees null; CabID must parse as an
            // integer.
            return oDB.oScalar("SELECT COUNT(*) FROM WDM_ARCHIVES WHERE CAB_NO = :ID AND IS_DELETED = 0", "ID", int.Parse(CabID)).ToString();
        }

        // the cabinets of the user's groups whose name holds the text (all when empty)
        public DataTable SearchedCabinets(string searchText, string username)
        {
            // A cabinet qualifies when one of its groups in WDM_CABINET_GROUPS is a group of the
            // user and either of its two names holds the text.
            return oDB.dtFill("SELECT C.* FROM WDM_CABINETS C WHERE C.ID IN (SELECT CG.CABINET_ID FROM WDM_CABINET_GROUPS CG JOIN WFL_USER_GROUPS UG " +
                "ON UG.GROUP_ID = CG.GROUP_ID WHERE UG.USERNAME = :U) AND (" + sLike("C.NAME", "S") + " OR " + sLike("C.NAME2", "S") + ") ORDER BY C.ID",
                "U", username, "S", searchText);
        }

        public DataTable GetCabinets(string username)
        {
            // A null search text makes both sLike tests true, so all the user's cabinets come
            // back.
            return SearchedCabinets(null, username);
        }

        public int Get_Cab_Next_Seq()
        {
            // Each call takes a new value from the sequence behind WDM_CABINETS.ID, whether or not
            // it is used.
            return Convert.ToInt32(oDB.oScalar("SELECT nextval(pg_get_serial_sequence('wdm_cabinets', 'id'))"));
        }

        public void AddCabinetToMenu(int cabinetID, int GroupID)
        {
            oDB.nExecute("INSERT INTO WDM_CABINET_GROUPS (CABINET_ID, GROUP_ID) VALUES (:CAB, :GRP)", "CAB", cabinetID, "GRP", GroupID);
        }

        public void EmptyCabinetGroups(int GroupID)
        {
            oDB.nExecute("DELETE FROM WDM_CABINET_GROUPS WHERE GROUP_ID = :GRP", "GRP", GroupID);
        }

        // the cabinet's groups that the user is in (all of them when no user is given)
        public DataTable GetCabinetGroups(string username, int cabID)
        {
            // An empty or null username skips the group-membership test.
            return oDB.dtFill("SELECT G.* FROM WFL_GROUPS G JOIN WDM_CABINET_GROUPS CG ON CG.GROUP_ID = G.ID WHERE CG.CABINET_ID = :CAB AND " +
                "(COALESCE(:U, '') = '' OR G.ID IN (SELECT GROUP_ID FROM WFL_USER_GROUPS WHERE USERNAME = :U)) ORDER BY G.ID", "CAB", cabID, "U", username);
        }

        #endregion

        #region Folders

        public void InsertFolder(string folderName, string newPath, string cabNo, string folderNo2, string folderName2, out int nInsertedFolderId)
        {
            // An empty folderNo2 becomes a NULL parent, making a top folder; the new FOLDER_NO
            // comes back through RETURNING into the out parameter.
            nInsertedFolderId = Convert.ToInt32(oDB.oScalar("INSERT INTO WDM_FOLDERS (NAME, NAME2, FOLDER_PATH, CABINET_ID, PARENT_FOLDER_NO) " +
                "VALUES (:NAME, :NAME2, :PATH, :CAB, CAST(:PARENT AS INTEGER)) RETURNING FOLDER_NO",
                "NAME", folderName, "NAME2", folderName2, "PATH", newPath, "CAB", int.Parse(cabNo), "PARENT", oNo(folderNo2)));
        }

        public void InsertIntegrationFolder(string folderName, string newPath, string cabNo, string folderNo2, int menuID)
        {
            // The one name fills both NAME and NAME2, and WFL_MNU_ID links the folder to the menu.
            oDB.nExecute("INSERT INTO WDM_FOLDERS (NAME, NAME2, FOLDER_PATH, CABINET_ID, PARENT_FOLDER_NO, WFL_MNU_ID) " +
                "VALUES (:NAME, :NAME, :PATH, :CAB, CAST(:PARENT AS INTEGER), :MNU)",
                "NAME", folderName, "PATH", newPath, "CAB", int.Parse(cabNo), "PARENT", oNo(folderNo2), "MNU", menuID);
        }

        // the folder and its sub-folders take the new path (and cabinet, when given); sSet then updates the folder itself
        private void vSetFolder(object oFolderNo, string sPath, object oCabID, string sSet, params object[] oParams)
        {
            // The first statement rewrites the path of the folder and of every sub-folder by
            // cutting the old root path P and putting sPath in front, and moves them all to oCabID
            // when it is not null; the second applies sSet to the folder alone. Binds go NO, PATH,
            // CAB, then the caller's name, value pairs. Example: root R\A renamed to S\X turns
            // R\A\B into S\X\B.
            oDB.nExecute(sTree("FOLDER_NO = CAST(:NO AS INTEGER)") + "UPDATE WDM_FOLDERS F SET FOLDER_PATH = :PATH || SUBSTR(F.FOLDER_PATH, LENGTH(T.P) + 1), " +
                "CABINET_ID = COALESCE(CAST(:CAB AS INTEGER), F.CABINET_ID) FROM T WHERE F.FOLDER_NO = T.FOLDER_NO; " +
                "UPDATE WDM_FOLDERS SET " + sSet + " WHERE FOLDER_NO = CAST(:NO AS INTEGER)",
                new object[] { "NO", oFolderNo, "PATH", sPath, "CAB", oCabID }.Concat(oParams).ToArray());
        }

        // a null second name or parent keeps the one the folder has
        public void UpdateFolder(string sFolderName, string sFolderPath, string sFolderNo, string sFolderName2, string sParentFolderNo)
        {
            // NAME is always replaced; an empty sFolderNo gives a null folder number, which
            // matches no row.
            vSetFolder(oNo(sFolderNo), sFolderPath, null, "NAME = :NAME, NAME2 = COALESCE(CAST(:NAME2 AS VARCHAR), NAME2), " +
                "PARENT_FOLDER_NO = COALESCE(CAST(:PARENT AS INTEGER), PARENT_FOLDER_NO)", "NAME", sFolderName, "NAME2", sFolderName2, "PARENT", oNo(sParentFolderNo));
        }

        public void UpdateFolder(string folderNo, string newFolderName, string newPath, string sFolderName2)
        {
            // Passes a null parent, so the folder keeps its place.
            UpdateFolder(newFolderName, newPath, folderNo, sFolderName2, null);
        }

        public void UpdateFolderByMenuID(string menuID, string newFolderName, string newPath)
        {
            // GetFolderByMenuID gives the lowest folder number for the menu, or an empty string
            // when there is none, which leaves nothing updated; menuID must parse as an integer.
            UpdateFolder(newFolderName, newPath, GetFolderByMenuID(int.Parse(menuID)), null, null);
        }

        // a parent of 0 or less puts the folder at the top of the cabinet
        public void MoveFolder(int folderID, string path, int CabID, int ParentFolder)
        {
            // CabID is always passed, so the whole sub-tree takes that cabinet; a parent of 0 or
            // less is sent as NULL.
            vSetFolder(folderID, path, CabID, "PARENT_FOLDER_NO = CAST(:PARENT AS INTEGER)", "PARENT", ParentFolder > 0 ? (object)ParentFolder : null);
        }

        private void vDeleteTree(string sRoot, int nID)
        {
            // T gathers the roots chosen by sRoot and all their sub-folders, and the CTE G deletes
            // their group links in the same statement that deletes the folders; sRoot must use
            // :ID, the only bound parameter.
            oDB.nExecute(sTree(sRoot) + ", G AS (DELETE FROM WDM_FOLDER_GROUPS WHERE FOLDER_NO IN (SELECT FOLDER_NO FROM T)) " +
                "DELETE FROM WDM_FOLDERS WHERE FOLDER_NO IN (SELECT FOLDER_NO FROM T)", "ID", nID);
        }

        public void DeleteFolder(string folderNo)
        {
            vDeleteTree("FOLDER_NO = :ID", int.Parse(folderNo));
        }

        public void DeleteFolderbyMenuID(string menuID)
        {
            // Every folder linked to the menu is a root, so each of their trees is deleted.
            vDeleteTree("WFL_MNU_ID = :ID", int.Parse(menuID));
        }

        public string GetFolderPath(int folderNo)
        {
            return (string)oDB.oScalar("SELECT FOLDER_PATH FROM WDM_FOLDERS WHERE FOLDER_NO = :NO", "NO", folderNo);
        }

        public int GetCabinetIDByFolderID(int folderNo)
        {
            // With no folder the scalar is null, which Convert.ToInt32 turns into 0.
            return Convert.ToInt32(oDB.oScalar("SELECT CABINET_ID FROM WDM_FOLDERS WHERE FOLDER_NO = :NO", "NO", folderNo));
        }

        public DataTable GetFolderDetails(int folderID)
        {
            // LEFT JOIN keeps the folder row when its cabinet is missing, with CABINET_NAME and
            // CABINET_PATH null.
            return oDB.dtFill("SELECT F.*, C.NAME CABINET_NAME, C.CABINET_PATH FROM WDM_FOLDERS F LEFT JOIN WDM_CABINETS C ON C.ID = F.CABINET_ID " +
                "WHERE F.FOLDER_NO = :NO", "NO", folderID);
        }

        public void GetSubFolders(DataTable dt, string folderNo)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE PARENT_FOLDER_NO = :NO ORDER BY FOLDER_NO", "NO", int.Parse(folderNo)));
        }

        // the top folders of the cabinet, or the one of them with the name
        public DataTable GetParentFolder(int CabidID, string Foldername = null)
        {
            // A null Foldername returns every top folder of the cabinet; a name keeps only top
            // folders with exactly that name.
            return oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE CABINET_ID = :CAB AND PARENT_FOLDER_NO IS NULL AND (CAST(:NAME AS VARCHAR) IS NULL OR NAME = :NAME) " +
                "ORDER BY FOLDER_NO", "CAB", CabidID, "NAME", Foldername);
        }

        public DataTable GetNextLevelCabinet(int cabID)
        {
            return oDB.dtFill(sNextLevel + "F.CABINET_ID = :ID AND F.PARENT_FOLDER_NO IS NULL ORDER BY F.FOLDER_NO", "ID", cabID);
        }

        public DataTable GetNextLevelFolder(int cabID)
        {
            // cabID is compared with PARENT_FOLDER_NO, so the rows are the direct sub-folders of
            // that folder.
            return oDB.dtFill(sNextLevel + "F.PARENT_FOLDER_NO = :ID ORDER BY F.FOLDER_NO", "ID", cabID);
        }

        public DataTable GetNextLevelFolderForIntegration(int parentFolder)
        {
            // Like GetNextLevelFolder, but only sub-folders in cabinet -99.
            return oDB.dtFill(sNextLevel + "F.CABINET_ID = -99 AND F.PARENT_FOLDER_NO = :ID ORDER BY F.FOLDER_NO", "ID", parentFolder);
        }

        // files on disk under the folder's directory: "count;bytes"
        public string GetNoOfFilesAndFolderSize(string folderNo)
        {
            // Reads the disk, not the database: every file in the folder's directory and in all
            // directories below it.
            FileInfo[] files = new DirectoryInfo(GetFolderPath(int.Parse(folderNo))).GetFiles("*", SearchOption.AllDirectories);
            // Example: three files of 10, 20 and 30 bytes give "3;60"; an empty directory gives
            // "0;0".
            return files.Length + ";" + files.Sum(f => f.Length);
        }

        public void GetFolderNo(string FolderName, int? CabinetNo, out int? fldno)
        {
            // MIN picks the lowest number when several folders share the name; a null CabinetNo
            // searches every cabinet.
            object o = oDB.oScalar("SELECT MIN(FOLDER_NO) FROM WDM_FOLDERS WHERE NAME = :NAME AND (CAST(:CAB AS INTEGER) IS NULL OR CABINET_ID = :CAB)",
                "NAME", FolderName, "CAB", CabinetNo);
            // No match leaves MIN NULL, which oScalar returns as null, so fldno is null.
            fldno = o == null ? (int?)null : Convert.ToInt32(o);
        }

        public DataTable GetFolderIdByName(string FolderName, int ParentFolder)
        {
            // Top folders have a NULL parent, which never equals the given number, so only
            // sub-folders are found.
            return oDB.dtFill("SELECT FOLDER_NO FROM WDM_FOLDERS WHERE NAME = :NAME AND PARENT_FOLDER_NO = :PARENT", "NAME", FolderName, "PARENT", ParentFolder);
        }

        public DataTable GetFolderGroups(int nFolderNo)
        {
            return oDB.dtFill("SELECT G.* FROM WFL_GROUPS G JOIN WDM_FOLDER_GROUPS FG ON FG.GROUP_ID = G.ID WHERE FG.FOLDER_NO = :NO ORDER BY G.ID", "NO", nFolderNo);
        }

        public void InsertFolderGroups(int nFolderNo, int[] nArrGroupsIDs)
        {
            // UNNEST turns the array into one row per group ID, all for the same folder; an empty
            // array inserts nothing.
            oDB.nExecute("INSERT INTO WDM_FOLDER_GROUPS (FOLDER_NO, GROUP_ID) SELECT :NO, UNNEST(:GRPS)", "NO", nFolderNo, "GRPS", nArrGroupsIDs);
        }

        public void DeleteFolderGroup(int nFolderNo, int nGroupId)
        {
            oDB.nExecute("DELETE FROM WDM_FOLDER_GROUPS WHERE FOLDER_NO = :NO AND GROUP_ID = :GRP", "NO", nFolderNo, "GRP", nGroupId);
        }

        public void ClearFolderGroups(int nFolderNo)
        {
            oDB.nExecute("DELETE FROM WDM_FOLDER_GROUPS WHERE FOLDER_NO = :NO", "NO", nFolderNo);
        }

        public DataTable GetSuportedExtension()
        {
            return oDB.dtFill("SELECT * FROM WDM_SUPPORTED_EXTENSIONS ORDER BY ID");
        }

        #endregion

        #region Menu integration folders

        // the menu and its parent menus, the menu first, with the integration folder mapped to each
        public DataTable GetMenusFoldersByMenuId(int nMenuId)
        {
            // The recursion starts at the menu with LVL 0 and follows WFL_MNU_ID up to each
            // parent, adding 1 per level, until a menu has no parent row. A parent reference not
            // above 0 shows as -1, and a menu without a folder in cabinet -99 shows FOLDER_NO -1
            // and an empty path. Example: menu 7 under menu 3 gives row 7 (LVL 0), then row 3 (LVL
            // 1).
            return oDB.dtFill("WITH RECURSIVE M AS (SELECT ID, NAME, WFL_MNU_ID, 0 LVL FROM WFL_MENUS WHERE ID = :ID UNION ALL " +
                "SELECT P.ID, P.NAME, P.WFL_MNU_ID, M.LVL + 1 FROM WFL_MENUS P JOIN M ON P.ID = M.WFL_MNU_ID) " +
                "SELECT M.ID, M.NAME, CASE WHEN M.WFL_MNU_ID > 0 THEN M.WFL_MNU_ID ELSE -1 END WFL_MNU_ID, COALESCE(F.FOLDER_NO, -1) FOLDER_NO, " +
                "COALESCE(F.FOLDER_PATH, '') FOLDER_PATH FROM M LEFT JOIN WDM_FOLDERS F ON F.WFL_MNU_ID = M.ID AND F.CABINET_ID = -99 ORDER BY M.LVL", "ID", nMenuId);
        }

        public int GetParentFolderNoByMenuId(int nMenuId)
        {
            // The lowest such folder number, or -1 when the menu has none.
            return Convert.ToInt32(oDB.oScalar("SELECT MIN(FOLDER_NO) FROM WDM_FOLDERS WHERE WFL_MNU_ID = :ID AND CABINET_ID = -99", "ID", nMenuId) ?? -1);
        }

        public DataTable GetFolderInfoByMenuId(int nMenuId)
        {
            // Folders of any cabinet linked to the menu, while the next method keeps cabinet -99
            // only.
            return oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE WFL_MNU_ID = :ID ORDER BY FOLDER_NO", "ID", nMenuId);
        }

        public DataTable GetIntegrationFolderByMenuId(int nMenuId)
        {
            return oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE WFL_MNU_ID = :ID AND CABINET_ID = -99 ORDER BY FOLDER_NO", "ID", nMenuId);
        }

        public string GetFolderPathByMenuID(int MenuID)
        {
            // The path of the lowest-numbered folder for the menu in any cabinet, or null when
            // there is none.
            return (string)oDB.oScalar("SELECT FOLDER_PATH FROM WDM_FOLDERS WHERE WFL_MNU_ID = :ID ORDER BY FOLDER_NO LIMIT 1", "ID", MenuID);
        }

        public string GetFolderByMenuID(int MenuID)
        {
            // Convert.ToString turns a null result into an empty string, never null.
            return Convert.ToString(oDB.oScalar("SELECT MIN(FOLDER_NO) FROM WDM_FOLDERS WHERE WFL_MNU_ID = :ID", "ID", MenuID));
        }

        public DataTable GetAllFoldersIntegration()
        {
            return oDB.dtFill("SELECT * FROM WDM_FOLDERS WHERE CABINET_ID = -99 ORDER BY PARENT_FOLDER_NO NULLS FIRST, FOLDER_NO");
        }

        public DataTable GetFormParent(string formID)
        {
            // The menu that the form points to through its WFL_MNU_ID.
            return oDB.dtFill("SELECT M.* FROM WFL_MENUS M JOIN WFL_FORMS F ON F.WFL_MNU_ID = M.ID WHERE F.ID = :ID", "ID", int.Parse(formID));
        }

        #endregion

        #region Documents

        public void GetDocuments(DataTable dt, ArrayList arr)
        {
            // The archives whose ID is in the list, ordered by ID.
            dt.Merge(oDB.dtFill(sDocs + "A.ID = ANY(:IDS) ORDER BY A.ID", "IDS", nIDs(arr)));
        }

        public void GetDocumentsByCabinet(DataTable dt, ArrayList arr)
        {
            dt.Merge(oDB.dtFill(sDocs + "A.CAB_NO = ANY(:IDS) ORDER BY A.ID", "IDS", nIDs(arr)));
        }

        public void GetDocumentsByFolder(DataTable dt, ArrayList arr)
        {
            dt.Merge(oDB.dtFill(sDocs + "A.FOLDER_NO = ANY(:IDS) ORDER BY A.ID", "IDS", nIDs(arr)));
        }

        public void GetOrderedDocuments(DataTable dt, ArrayList arr, string OrderBy, string Order)
        {
            // Same lookup as GetDocuments, sorted by the caller's column and direction through
            // sOrder.
            dt.Merge(oDB.dtFill(sDocs + "A.ID = ANY(:IDS)" + sOrder(OrderBy, Order), "IDS", nIDs(arr)));
        }

        public DataTable FillDocumentsByFolder(int rootnodeID, int nodeID, int accesslevel, string username)
        {
            // rootnodeID is matched against the cabinet and nodeID against the folder, and the
            // caller's access level decides which rows show.
            return oDB.dtFill(sDocs + "A.CAB_NO = :CAB AND A.FOLDER_NO = :NO AND " + sLevelAccess + " ORDER BY A.ID",
                "CAB", rootnodeID, "NO", nodeID, "AL", accesslevel, "U", username);
        }

        public DataTable FillDocumentsByCabinet(int CabidID, int accesslevel, string username)
        {
            return oDB.dtFill(sDocs + "A.CAB_NO = :CAB AND " + sLevelAccess + " ORDER BY A.ID", "CAB", CabidID, "AL", accesslevel, "U", username);
        }

        public DataTable GetDeletedDocuments(int accesslevel, string username)
        {
            // Only deleted archives, newest deletion first, under the same level-or-creator rule.
            return oDB.dtFill("SELECT A.* FROM WDM_ARCHIVES A WHERE A.IS_DELETED = 1 AND " + sLevelAccess + " ORDER BY A.DELETION_DATE DESC",
                "AL", accesslevel, "U", username);
        }

        public string GetDocumentFolderPath(int documentID)
        {
            // Null when the archive or its folder is missing.
            return (string)oDB.oScalar("SELECT F.FOLDER_PATH FROM WDM_ARCHIVES A JOIN WDM_FOLDERS F ON F.FOLDER_NO = A.FOLDER_NO WHERE A.ID = :ID", "ID", documentID);
        }

        public string GetAccessLevel(string username)
        {
            // An empty string when the user has no employee row or no level.
            return Convert.ToString(oDB.oScalar("SELECT ACCESS_LEVEL FROM WFL_EMPLOYEES WHERE USERNAME = :U", "U", username));
        }

        public int GetArchiveIdByDocumentID(int oldDocumentID)
        {
            // MAX gives the newest archive made from the workflow document; -1 when there is none.
            return Convert.ToInt32(oDB.oScalar("SELECT MAX(ID) FROM WDM_ARCHIVES WHERE WFL_DOCUMENTS_ID = :ID", "ID", oldDocumentID) ?? -1);
        }

        public void DeleteArcive(int nArchID, string sUserName)
        {
            new Archives().DeleteArcive(nArchID, sUserName);
        }

        public int GetIsDMSLinked(int nDocId)
        {
            // 0 when there is no such document or its flag is NULL.
            return Convert.ToInt32(oDB.oScalar("SELECT IS_DMS_LINKED FROM WFL_DOCUMENTS WHERE ID = :ID", "ID", nDocId) ?? 0);
        }

        public void SetIsDMSLinked(int nDocId, int nValue)
        {
            oDB.nExecute("UPDATE WFL_DOCUMENTS SET IS_DMS_LINKED = :V WHERE ID = :ID", "ID", nDocId, "V", nValue);
        }

        #endregion

        #region Mails

        // archived mails the user may see; empty filters match all, dates as dd-MM-yyyy
        public void GetMails(DataTable dt, MailObject.MailTypeEnum mailType, string outSub, string sender, string recipent, string mailFromDate, string mailToDate,
            string archivedFromDate, string archivedToDate, string details, string segmentNo, string userName)
        {
            // Each text filter and date bound is skipped when empty, so with all of them empty
            // only the mail type and the user's access limit the rows. Date ranges include both
            // end days: from-dates use >= and to-dates use < the day after. mailType is bound as
            // its number, so Outward is 2.
            dt.Merge(oDB.dtFill("SELECT M.*, A.TITLE, A.ARCHIVE_DATE, A.CAB_NO, A.FOLDER_NO FROM WDM_MAILS M JOIN WDM_ARCHIVES A ON A.ID = M.ARCHIVE_ID " +
                "WHERE A.IS_DELETED = 0 AND M.MAIL_TYPE = :TYPE AND " + sLike("M.SUBJECT", "SUB") + " AND " + sLike("M.MAIL_FROM", "SND") + " AND " +
                sLike("M.SENT_TO", "RCP") + " AND " + sLike("M.MAIL_DETAILS", "DET") + " AND " + sLike("M.ARCHIVE_NO", "SEG") + " AND " +
                sDate("M.MAIL_DATE", " >= ", "MF", "") + " AND " + sDate("M.MAIL_DATE", " < ", "MT", " + 1") + " AND " +
                sDate("A.ARCHIVE_DATE", " >= ", "AF", "") + " AND " + sDate("A.ARCHIVE_DATE", " < ", "AT", " + 1") + " AND " + sUserAccess + " ORDER BY M.MAIL_NO",
                "TYPE", (int)mailType, "SUB", outSub, "SND", sender, "RCP", recipent, "DET", details, "SEG", segmentNo,
                "MF", mailFromDate, "MT", mailToDate, "AF", archivedFromDate, "AT", archivedToDate, "U", userName));
        }

        // the listed archived mails that the employee may see, in the order asked
        public void GetMailsOrderBy(DataTable dt, ArrayList arr, int userID, string OrderBy, string Order)
        {
            // The username is looked up from the employee ID on its own connection before the main
            // query runs; an unknown ID binds null, so only archives of level 0 or lower pass
            // sUserAccess.
            dt.Merge(oDB.dtFill("SELECT M.*, A.TITLE, A.ARCHIVE_DATE, A.CAB_NO, A.FOLDER_NO FROM WDM_MAILS M JOIN WDM_ARCHIVES A ON A.ID = M.ARCHIVE_ID " +
                "WHERE A.IS_DELETED = 0 AND M.MAIL_NO = ANY(:IDS) AND " + sUserAccess + sOrder(OrderBy, Order),
                "IDS", nIDs(arr), "U", oDB.oScalar("SELECT USERNAME FROM WFL_EMPLOYEES WHERE ID = :ID", "ID", userID)));
        }

        #endregion

        // the DMS folder of an integration mapping (WDM_INTEGRATION_MAPPINGS)
        public DataTable GetMappedFolderID(int mapID, int AppID)
        {
            // LEFT JOIN keeps the mapping row when its folder is missing, with the folder columns
            // null; there is no row when the ID and the application do not match.
            return oDB.dtFill("SELECT IM.DMS_FOLDER_ID, F.* FROM WDM_INTEGRATION_MAPPINGS IM LEFT JOIN WDM_FOLDERS F ON F.FOLDER_NO = IM.DMS_FOLDER_ID " +
                "WHERE IM.ID = :ID AND IM.CAM_APP_ID = :APP", "ID", mapID, "APP", AppID);
        }
    }
}
