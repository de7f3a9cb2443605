/*
 * Reads and edits the menu tree in WFL_MENUS, the forms hung on menus in WFL_FORMS, and which
 * groups may see each through WFL_MENU_GROUPS and WFL_FORM_GROUPS. Queries are assembled from
 * shared SQL fragments: sMenuOf and sFormOf filter by user, sMenusForms merges menus and forms
 * into one list tagged TYPE 'M' or 'F', and sSubMenus collects every descendant of a menu. Most
 * calls run on oDB; the methods with a keepConnectionOpen flag, when it is true, and the two
 * group-clearing methods run on oKeep, which only CloseConnection closes.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.MenuBuilder
{
    // Root menus have WFL_MNU_ID = -1; a form off every menu has WFL_MNU_ID NULL.
    // A user sees a menu (form) when one of his WFL_USER_GROUPS is allowed on it; a NULL user sees all.
    public class MenuForms
    {
        private readonly DBHelper oDB = new DBHelper();
        private readonly DBHelper oKeep = new DBHelper(true);

        /// <summary>
        /// The cast types :USERNAME so a null name can be tested; with null the condition is true
        /// and nothing is filtered. A user in several groups allowed on one menu still gets it
        /// once, since IN only tests membership.
        /// </summary>
        private const string sMenuOf = " AND (CAST(:USERNAME AS VARCHAR) IS NULL OR M.ID IN (SELECT G.MENU_ID FROM WFL_MENU_GROUPS G " +
            "JOIN WFL_USER_GROUPS U ON U.GROUP_ID = G.GROUP_ID WHERE U.USERNAME = :USERNAME))";
        /// <summary>
        /// Same rule for forms; a form with no WFL_FORM_GROUPS rows is hidden from every named
        /// user.
        /// </summary>
        private const string sFormOf = " AND (CAST(:USERNAME AS VARCHAR) IS NULL OR F.ID IN (SELECT G.FORM_ID FROM WFL_FORM_GROUPS G " +
            "JOIN WFL_USER_GROUPS U ON U.GROUP_ID = G.GROUP_ID WHERE U.USERNAME = :USERNAME))";
        /// <summary>
        /// Menus get a null URL and forms a null PRIORITY so both halves of UNION ALL have the same
        /// columns; forms with no menu are left out. Wrapping it as X lets callers append WHERE and
        /// ORDER BY over the combined columns.
        /// </summary>
        private const string sMenusForms = "SELECT * FROM (SELECT M.ID, M.NAME, M.NAME2, M.WFL_MNU_ID, M.ICON_PATH, CAST(NULL AS VARCHAR) AS URL, " +
            "M.PRIORITY, 'M' AS TYPE FROM WFL_MENUS M WHERE TRUE" + sMenuOf + " UNION ALL SELECT F.ID, F.NAME, F.NAME2, F.WFL_MNU_ID, " +
            "F.ICON_PATH, F.URL, NULL, 'F' FROM WFL_FORMS F WHERE F.WFL_MNU_ID IS NOT NULL" + sFormOf + ") X";
        /// <summary>
        /// Starts at the direct children of :ID, so the menu itself is not in S; UNION drops
        /// repeated rows, so a cycle in WFL_MNU_ID ends the recursion instead of looping.
        /// </summary>
        private const string sSubMenus = "WITH RECURSIVE S AS (SELECT ID FROM WFL_MENUS WHERE WFL_MNU_ID = :ID " +
            "UNION SELECT M.ID FROM WFL_MENUS M JOIN S ON M.WFL_MNU_ID = S.ID) ";

        private DBHelper DB(bool bKeepConnectionOpen)
        {
            return bKeepConnectionOpen ? oKeep : oDB;
        }

        private DataTable dtMenus(string sWhere, string sUserName)
        {
            // sWhere is pasted into the SQL text; each caller here passes a fixed condition.
            // Siblings are grouped by parent, then ordered by PRIORITY and ID.
            return oDB.dtFill("SELECT * FROM WFL_MENUS M WHERE " + sWhere + sMenuOf + " ORDER BY WFL_MNU_ID, PRIORITY, ID", "USERNAME", sUserName);
        }

        #region Menus and forms

        public void GetMenusForms(DataTable dt, string userName)
        {
            dt.Merge(GetAllMenusForms(userName));
        }

        public void GetAllMenusForms(DataTable dt)
        {
            // The cast picks the string overload; a bare null would be ambiguous with the
            // DataTable overload.
            dt.Merge(GetAllMenusForms((string)null));
        }

        public DataTable GetAllMenusForms(string userName)
        {
            // TYPE DESC puts menus ('M') before forms ('F'); forms, whose PRIORITY is null, fall
            // back to ID order within a parent.
            return oDB.dtFill(sMenusForms + " ORDER BY TYPE DESC, WFL_MNU_ID, PRIORITY, ID", "USERNAME", userName);
        }

        public void GetUserMenusForms(DataTable dt, string username)
        {
            // Both filters apply, so a form shows only when the user may see its menu and the
            // form; forms with no menu drop out of the inner join.
            dt.Merge(oDB.dtFill("SELECT F.*, F.ID AS CODE, M.NAME AS MENU_NAME, M.NAME2 AS MENU_NAME2 FROM WFL_FORMS F " +
                "JOIN WFL_MENUS M ON M.ID = F.WFL_MNU_ID WHERE TRUE" + sMenuOf + sFormOf + " ORDER BY M.PRIORITY, F.NAME", "USERNAME", username));
        }

        public DataTable GetMenuFormbySearch(string key)
        {
            // USERNAME is null, so the search ignores group rights. The key matches anywhere in
            // NAME or NAME2 regardless of case; an empty key matches everything and a null key
            // matches nothing.
            return oDB.dtFill(sMenusForms + " WHERE UPPER(NAME) LIKE '%' || UPPER(:KEY) || '%' OR UPPER(NAME2) LIKE '%' || UPPER(:KEY) || '%' " +
                "ORDER BY TYPE DESC, NAME", "USERNAME", null, "KEY", key);
        }

        #endregion

        #region Menus

        public void GetParentMenu(DataTable dt, string userName)
        {
            dt.Merge(dtMenus("WFL_MNU_ID = -1", userName));
        }

        public void GetALLParentMenu(DataTable dt)
        {
            dt.Merge(dtMenus("WFL_MNU_ID = -1", null));
        }

        public void GetChildMenu(DataTable dt, string userName)
        {
            dt.Merge(dtMenus("WFL_MNU_ID <> -1", userName));
        }

        public void GetAllChildMenu(DataTable dt)
        {
            dt.Merge(dtMenus("WFL_MNU_ID <> -1", null));
        }

        public DataTable GetAllMenus()
        {
            return dtMenus("TRUE", null);
        }

        public DataTable GetAllMenus(string userName)
        {
            return dtMenus("TRUE", userName);
        }

        public DataTable GetParentMenusThatHaveChilds()
        {
            // Only child menus count; forms on a menu do not make it a parent here.
            return dtMenus("EXISTS (SELECT 1 FROM WFL_MENUS C WHERE C.WFL_MNU_ID = M.ID)", null);
        }

        // the menus that may become the parent of menuID: all but itself and its sub-menus
        public DataTable GetUnReservedMenus(int menuID)
        {
            // S holds every descendant, so the list never offers a parent that would put the menu
            // under itself or its own subtree.
            return oDB.dtFill(sSubMenus + "SELECT * FROM WFL_MENUS WHERE ID <> :ID AND ID NOT IN (SELECT ID FROM S) ORDER BY NAME", "ID", menuID);
        }

        // nearest parent first, up to the root
        public DataTable GetAllParentMenus(int menuId)
        {
            // Starts from the menu's parent, so the menu itself is not returned; for a root it
            // looks up ID -1. LVL < 100 caps the walk, so a cycle cannot recurse forever.
            return oDB.dtFill("WITH RECURSIVE P AS (SELECT M.*, 1 AS LVL FROM WFL_MENUS M WHERE ID = (SELECT WFL_MNU_ID FROM WFL_MENUS WHERE ID = :ID) " +
                "UNION ALL SELECT M.*, P.LVL + 1 FROM WFL_MENUS M JOIN P ON M.ID = P.WFL_MNU_ID WHERE P.LVL < 100) SELECT * FROM P ORDER BY LVL", "ID", menuId);
        }

        // depth first, each level by priority; LVL 1 for the roots
        public DataTable GetMenusTree()
        {
            // SORT is the chain of (priority, ID) pairs from the root down, so each menu sorts
            // right after its parent and before the next sibling; a null priority counts as 0.
            // Example: root (priority 1, ID 5) gives {1,5}, its child (priority 2, ID 9) gives
            // {1,5,2,9}, which sorts after its prefix but before a root {2,3}. Menus not reachable
            // from a -1 root are left out.
            return oDB.dtFill("WITH RECURSIVE T AS (SELECT M.*, 1 AS LVL, ARRAY[COALESCE(PRIORITY, 0), ID] AS SORT FROM WFL_MENUS M WHERE WFL_MNU_ID = -1 " +
                "UNION ALL SELECT M.*, T.LVL + 1, T.SORT || COALESCE(M.PRIORITY, 0) || M.ID FROM WFL_MENUS M JOIN T ON M.WFL_MNU_ID = T.ID WHERE T.LVL < 100) " +
                "SELECT ID, NAME, NAME2, WFL_MNU_ID, PRIORITY, ICON_PATH, LVL FROM T ORDER BY SORT");
        }

        public int GetRootMenusCount()
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(*) FROM WFL_MENUS WHERE WFL_MNU_ID = -1"));
        }

        public int GetParentMenuID(int menuID)
        {
            // A root menu returns -1.
            return Convert.ToInt32(oDB.oScalar("SELECT WFL_MNU_ID FROM WFL_MENUS WHERE ID = :ID", "ID", menuID));
        }

        public int GetMenuPriority(int nodeID)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT PRIORITY FROM WFL_MENUS WHERE ID = :ID", "ID", nodeID));
        }

        public string GetMenuName(int menuID)
        {
            return (string)oDB.oScalar("SELECT NAME FROM WFL_MENUS WHERE ID = :ID", "ID", menuID);
        }

        public string GetMenuName2(int menuID)
        {
            return (string)oDB.oScalar("SELECT NAME2 FROM WFL_MENUS WHERE ID = :ID", "ID", menuID);
        }

        public string GetMenuIconPath(int menuID)
        {
            return (string)oDB.oScalar("SELECT ICON_PATH FROM WFL_MENUS WHERE ID = :ID", "ID", menuID);
        }

        public DataTable CheckExsitMenuByName(string menuName, int parentID)
        {
            // Only siblings under parentID are checked, and the name is compared with both NAME
            // and NAME2 ignoring case.
            return oDB.dtFill("SELECT * FROM WFL_MENUS WHERE WFL_MNU_ID = :PARENT_ID AND (UPPER(NAME) = UPPER(:NAME) OR UPPER(NAME2) = UPPER(:NAME))",
                "PARENT_ID", parentID, "NAME", menuName);
        }

        // the new menu comes last among its siblings
        public int AddMenu(int parentID, string menuName, string iconPath, string menuName2)
        {
            // The priority is one above the siblings' highest, or 1 for a parent with no children:
            // siblings at 1, 2 and 4 give 5. RETURNING ID hands back the generated ID.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WFL_MENUS (NAME, NAME2, WFL_MNU_ID, PRIORITY, ICON_PATH) VALUES (:NAME, :NAME2, :PARENT_ID, " +
                "(SELECT COALESCE(MAX(PRIORITY), 0) + 1 FROM WFL_MENUS WHERE WFL_MNU_ID = :PARENT_ID), :ICON_PATH) RETURNING ID",
                "NAME", menuName, "NAME2", menuName2, "PARENT_ID", parentID, "ICON_PATH", iconPath));
        }

        public void UpdateMenu(int menuID, string menuName, int parentID, int menuPriority, string iconPath, string menuName2)
        {
            // Other siblings' priorities are not renumbered; GetUnReservedMenus lists the parents
            // that keep the tree free of cycles.
            oDB.nExecute("UPDATE WFL_MENUS SET NAME = :NAME, WFL_MNU_ID = :PARENT_ID, PRIORITY = :PRIORITY, ICON_PATH = :ICON_PATH, NAME2 = :NAME2 WHERE ID = :ID",
                "ID", menuID, "NAME", menuName, "PARENT_ID", parentID, "PRIORITY", menuPriority, "ICON_PATH", iconPath, "NAME2", menuName2);
        }

        public void DeleteMenu(int menuID)
        {
            // Only the menu row is deleted here; its forms, groups and sub-menus are not touched
            // by this statement.
            oDB.nExecute("DELETE FROM WFL_MENUS WHERE ID = :ID", "ID", menuID);
        }

        public void CloseConnection()
        {
            oKeep.CloseConnection();
        }

        #endregion

        #region Forms on menus

        public void FillLBForms(DataTable dt, string menuID)
        {
            dt.Merge(oDB.dtFill("SELECT ID, NAME, NAME2 FROM WFL_FORMS WHERE WFL_MNU_ID = :ID ORDER BY NAME", "ID", Convert.ToInt32(menuID)));
        }

        public void FillLBFreeForms(DataTable dt)
        {
            // Forms with no menu, the ones sMenusForms leaves out.
            dt.Merge(oDB.dtFill("SELECT ID, NAME, NAME2 FROM WFL_FORMS WHERE WFL_MNU_ID IS NULL ORDER BY NAME"));
        }

        public DataTable GetMenuForms(int menuID)
        {
            return GetMenuForms(menuID, null);
        }

        public DataTable GetMenuForms(int menuID, string userName)
        {
            return oDB.dtFill("SELECT F.*, F.ID AS CODE FROM WFL_FORMS F WHERE F.WFL_MNU_ID = :ID" + sFormOf + " ORDER BY F.NAME",
                "ID", menuID, "USERNAME", userName);
        }

        public void AddMenuForm(string menuId, string formId)
        {
            // A form has one WFL_MNU_ID, so this moves it off any menu it was on.
            oDB.nExecute("UPDATE WFL_FORMS SET WFL_MNU_ID = :MENU_ID WHERE ID = :ID", "MENU_ID", Convert.ToInt32(menuId), "ID", Convert.ToInt32(formId));
        }

        public void ReleaseForms(string formId)
        {
            ReleseFormFromMenu(Convert.ToInt32(formId), false);
        }

        public void ReleseFormFromMenu(int formCode, bool keepConnectionOpen)
        {
            DB(keepConnectionOpen).nExecute("UPDATE WFL_FORMS SET WFL_MNU_ID = NULL WHERE ID = :ID", "ID", formCode);
        }

        public string GetFormIconPath(int formID)
        {
            return (string)oDB.oScalar("SELECT ICON_PATH FROM WFL_FORMS WHERE ID = :ID", "ID", formID);
        }

        #endregion

        #region Groups

        public DataTable GetMenuGroups(int menuID)
        {
            // The LEFT JOIN keeps group IDs with no WFL_GROUPS row, with a null NAME.
            return oDB.dtFill("SELECT MG.GROUP_ID, G.NAME FROM WFL_MENU_GROUPS MG LEFT JOIN WFL_GROUPS G ON G.ID = MG.GROUP_ID " +
                "WHERE MG.MENU_ID = :ID ORDER BY MG.GROUP_ID", "ID", menuID);
        }

        public void AddMenuGroups(int menuID, int groupID, bool keepConnectionOpen)
        {
            // Adding a pair that already exists does nothing instead of raising an error.
            DB(keepConnectionOpen).nExecute("INSERT INTO WFL_MENU_GROUPS (MENU_ID, GROUP_ID) VALUES (:MENU_ID, :GROUP_ID) ON CONFLICT DO NOTHING",
                "MENU_ID", menuID, "GROUP_ID", groupID);
        }

        public void RemoveMenuGroups(int menuID, int groupID, bool keepConnectionOpen)
        {
            DB(keepConnectionOpen).nExecute("DELETE FROM WFL_MENU_GROUPS WHERE MENU_ID = :MENU_ID AND GROUP_ID = :GROUP_ID",
                "MENU_ID", menuID, "GROUP_ID", groupID);
        }

        public void EmptyMenuGroups(int menuID)
        {
            oKeep.nExecute("DELETE FROM WFL_MENU_GROUPS WHERE MENU_ID = :ID", "ID", menuID);
        }

        // the sub-menus keep only the groups still allowed on the menu
        public void V_REFRESH_SUB_MENUS_GROUPS(int menuID)
        {
            // Every descendant loses the groups not allowed on the menu itself; none are added.
            // Example: menu allows groups 2 and 3, a sub-menu allows 3 and 4; afterwards the
            // sub-menu allows only 3.
            oKeep.nExecute(sSubMenus + "DELETE FROM WFL_MENU_GROUPS WHERE MENU_ID IN (SELECT ID FROM S) " +
                "AND GROUP_ID NOT IN (SELECT GROUP_ID FROM WFL_MENU_GROUPS WHERE MENU_ID = :ID)", "ID", menuID);
        }

        public void AddFormGroup(string formId, int groupId, string groupName)
        {
            // An existing form-group pair is left as it is, keeping its old GROUP_NAME.
            oDB.nExecute("INSERT INTO WFL_FORM_GROUPS (FORM_ID, GROUP_ID, GROUP_NAME) VALUES (:FORM_ID, :GROUP_ID, :GROUP_NAME) ON CONFLICT DO NOTHING",
                "FORM_ID", Convert.ToInt32(formId), "GROUP_ID", groupId, "GROUP_NAME", groupName);
        }

        public void RemoveAllowedGroupOnForm(string formId, string groupId)
        {
            DeleteFormGroup(Convert.ToInt32(formId), Convert.ToInt32(groupId));
        }

        public DataTable GetFormGroups(int formId)
        {
            return oDB.dtFill("SELECT * FROM WFL_FORM_GROUPS WHERE FORM_ID = :ID ORDER BY GROUP_ID", "ID", formId);
        }

        public void DeleteFormGroup(int formCode, int groupID)
        {
            oDB.nExecute("DELETE FROM WFL_FORM_GROUPS WHERE FORM_ID = :FORM_ID AND GROUP_ID = :GROUP_ID", "FORM_ID", formCode, "GROUP_ID", groupID);
        }

        public void DeleteFormGroups(int formId)
        {
            // With no groups left, sFormOf hides the form from every named user.
            oDB.nExecute("DELETE FROM WFL_FORM_GROUPS WHERE FORM_ID = :ID", "ID", formId);
        }

        #endregion
    }
}
