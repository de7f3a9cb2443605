/*
 * Business-layer facade over the MenuBuilder data class for menus, their forms and their groups.
 * One DAL object is created in the constructor and every call goes through it; most methods pass
 * their arguments and results through unchanged. The methods with logic of their own turn ListBox
 * selections and id arrays into one DAL call per selected item or per form-group pair. DeleteMenu
 * and AddMenuGroups run fixed multi-step sequences on that shared DAL object. Several sequences
 * end with an explicit CloseConnection call, and DeleteMenu passes keepConnectionOpen as true to
 * each form release before that close.
 */
#region

using System;
using System.Data;
using System.Web.UI.WebControls;
using Mibera.WorkFlow.DAL.MenuBuilder;
using MenuForms_DAL=Mibera.WorkFlow.DAL.MenuBuilder.MenuForms;
#endregion

namespace Mibera.WorkFlow.BLL.MenuBuilder
{
    public class MenuForms
    {
        /// <summary>
        /// Single DAL instance per BLL object, so the releases that keep the connection open and
        /// the later CloseConnection call act on the same object.
        /// </summary>
        private MenuForms_DAL mf;

        public MenuForms()
        {
            mf = new MenuForms_DAL();
        }

        public void GetMenusForms(DataTable dt, string userName)
        {
            mf.GetMenusForms(dt, userName);
        }

        public void GetParentMenu(DataTable dt, string userName)
        {
            mf.GetParentMenu(dt, userName);
        }

        public void GetALLParentMenu(DataTable dt)
        {
            mf.GetALLParentMenu(dt);
        }

        public void GetChildMenu(DataTable dt, string userName)
        {
            mf.GetChildMenu(dt, userName);
        }

        public void GetAllChildMenu(DataTable dt)
        {
            mf.GetAllChildMenu(dt);
        }

        public void FillLBForms(DataTable dt, string menuID)
        {
            mf.FillLBForms(dt, menuID);
        }

        public void FillLBFreeForms(DataTable dt)
        {
            mf.FillLBFreeForms(dt);
        }

        public void GetAllMenusForms(DataTable dt)
        {
            mf.GetAllMenusForms(dt);
        }

        public void GetUserMenusForms(DataTable dt, string username)
        {
            mf.GetUserMenusForms(dt, username);
        }

        /// <summary>
        /// Only items whose Selected flag is set are added, with one DAL insert per item and each
        /// item's Value used as the form id; with nothing selected no call is made.
        /// </summary>
        public void AddMenuForm(string menuId, ListBox lbx)
        {
            foreach (ListItem li in lbx.Items)
            {
                if (li.Selected)
                    mf.AddMenuForm(menuId, li.Value);
            }
        }

        /// <summary>
        /// Same selection rule as AddMenuForm: each selected item's Value is released in its own
        /// DAL call, and unselected items are left alone.
        /// </summary>
        public void ReleaseForms(ListBox lbx)
        {
            foreach (ListItem li in lbx.Items)
            {
                if (li.Selected)
                    mf.ReleaseForms(li.Value);
            }
        }

        /// <summary>
        /// Pairs every form id with every selected group, so 2 forms and 3 groups give 6
        /// AddFormGroup calls. Ids and names are matched by index j, so selectedGroupsNames must be
        /// at least as long as selectedGroupsIds. A group id that does not parse as an Int32 makes
        /// Convert.ToInt32 throw partway, after the earlier pairs were already written.
        /// </summary>
        public void AddFormGroups(string[] formId, string[] selectedGroupsIds, string[] selectedGroupsNames)
        {
            for (int i = 0; i < formId.Length; i++)
            {
                for (int j = 0; j < selectedGroupsIds.Length; j++)
                {
                    mf.AddFormGroup(formId[i], Convert.ToInt32(selectedGroupsIds[j]), selectedGroupsNames[j]);
                }
            }
        }

        /// <summary>
        /// Same form-by-group cross product as AddFormGroups, but the group ids stay strings and no
        /// name array is involved.
        /// </summary>
        public void RemoveAllowedGroupsOnForm(string[] formId, string[] selectedGroupsIds)
        {
            for (int i = 0; i < formId.Length; i++)
            {
                foreach (string sgID in selectedGroupsIds)
                {
                    mf.RemoveAllowedGroupOnForm(formId[i], sgID);
                }
            }
        }

        public DataTable GetFormGroups(int formId)
        {
            return mf.GetFormGroups(formId);
        }

        public void DeleteFormGroups(int formId)
        {
            mf.DeleteFormGroups(formId);
        }

        public int GetParentMenuID(int menuID)
        {
            return mf.GetParentMenuID(menuID);
        }

        public string GetMenuName(int menuID)
        {
            return mf.GetMenuName(menuID);
        }

        public string GetMenuName2(int menuID)
        {
            return mf.GetMenuName2(menuID);
        }

        public DataTable GetAllMenus()
        {
            return mf.GetAllMenus();
        }

        public DataTable GetAllParentMenus(int menuId)
        {
            return mf.GetAllParentMenus(menuId);
        }

        public DataTable GetAllMenus(string userName)
        {
            return mf.GetAllMenus(userName);
        }

        public DataTable GetUnReservedMenus(int menuID)
        {
            return mf.GetUnReservedMenus(menuID);
        }

        public int GetRootMenusCount()
        {
            return mf.GetRootMenusCount();
        }

        public int GetMenuPriority(int nodeID)
        {
            return mf.GetMenuPriority(nodeID);
        }

        public DataTable GetMenusTree()
        {
            return mf.GetMenusTree();
        }

        public DataTable GetMenuFormbySearch(string key)
        {
            return mf.GetMenuFormbySearch(key);
        }

        public int AddMenu(int parentID, string menuName, string iconPath, string menuName2)
        {
            return mf.AddMenu(parentID, menuName, iconPath, menuName2);
        }

        public void UpdateMenu(int menuID, string menuName, int parentID, int menuPriority, string iconPath, string menuName2)
        {
            mf.UpdateMenu(menuID, menuName, parentID, menuPriority, iconPath, menuName2);
        }

        public DataTable GetParentMenusThatHaveChilds()
        {
            return mf.GetParentMenusThatHaveChilds();
        }

        public DataTable GetMenuForms(int menuID)
        {
            return mf.GetMenuForms(menuID);
        }

        public DataTable GetMenuForms(int menuID, string userName)
        {
            return mf.GetMenuForms(menuID, userName);
        }

        public void ReleseFormFromMenu(int formCode, bool keepConnectionOpen)
        {
            mf.ReleseFormFromMenu(formCode, keepConnectionOpen);
        }

        /// <summary>
        /// Overload that always passes keepConnectionOpen as false.
        /// </summary>
        public void ReleseFormFromMenu(int formCode)
        {
            mf.ReleseFormFromMenu(formCode, false);
        }

        public void CloseConnection()
        {
            mf.CloseConnection();
        }

        /// <summary>
        /// Removal runs in a fixed order. The menu's group links are emptied, then each form on the
        /// menu (read by its CODE column) is released with keepConnectionOpen true. The DAL
        /// connection is closed once, and only then is the menu row itself deleted. The form list
        /// is read after the groups are emptied.
        /// </summary>
        public void DeleteMenu(int menuID)
        {
            DataTable dt = new DataTable();
            mf.EmptyMenuGroups(menuID);
            dt=mf.GetMenuForms(menuID);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int iFormCode = Convert.ToInt32(dt.Rows[i]["CODE"]);
                    mf.ReleseFormFromMenu(iFormCode, true);
                }
            }
            // Ends the run of releases that were told to keep the connection open; the menu delete
            // is issued after this close.
            mf.CloseConnection();
            mf.DeleteMenu(menuID);
        }

        public DataTable GetMenuGroups(int menuID)
        {
            return mf.GetMenuGroups(menuID);
        }


        /// <summary>
        /// Replaces the menu's group set with groupsIDs, then trims each form on the menu so it
        /// keeps only groups still in that set. A null groupsIDs acts as an empty set: the menu
        /// ends with no groups, and every group on its forms is deleted. Returns true only when at
        /// least one form-group row was deleted.
        /// </summary>
        public bool AddMenuGroups(int menuID, string[] groupsIDs)
        {
            // Forms are read before the groups are emptied, and the trimming loop below works from
            // this snapshot.
            DataTable dtForm = mf.GetMenuForms(menuID);
            mf.EmptyMenuGroups(menuID);
            if (null != groupsIDs)
            {
                for (int i = 0; i < groupsIDs.Length; i++)
                {
                    // Null or empty entries are skipped. A non-numeric entry still makes
                    // Convert.ToInt32 throw, after the earlier inserts were done.
                    if (!String.IsNullOrEmpty(groupsIDs[i]))
                    {
                        int iGroupID = Convert.ToInt32(groupsIDs[i]);
                        mf.AddMenuGroups(menuID, iGroupID, true);
                    }
                }
            }

            bool bSub_refreshed = false;
            for (int j = 0; j < dtForm.Rows.Count; j++)
            {
                int iFormCode = Convert.ToInt32(dtForm.Rows[j]["CODE"]);
                DataTable dtGroupsOfForm = mf.GetFormGroups(iFormCode);
                foreach (DataRow drGroupsRow in dtGroupsOfForm.Rows)
                {
                    string sGroupIDfromForm_db = drGroupsRow["GROUP_ID"].ToString();
                    // The match is by text: GROUP_ID is turned into a string and looked up in
                    // groupsIDs as given, so a passed "07" does not match a stored 7, and that
                    // form group is deleted. The ?? keeps a null array from reaching
                    // Array.IndexOf, which throws on null.
                    int iIndexOfGroupIDfromForm_db = Array.IndexOf(groupsIDs ?? new string[0], sGroupIDfromForm_db);
                    if (iIndexOfGroupIDfromForm_db == -1)
                    {
                        mf.DeleteFormGroup(iFormCode, int.Parse(sGroupIDfromForm_db));
                        bSub_refreshed = true;
                    }
                }
            }
            // The sub-menu refresh runs once after all form trimming, whether or not anything was
            // deleted, and the connection is closed before the flag is returned.
            mf.V_REFRESH_SUB_MENUS_GROUPS(menuID);
            mf.CloseConnection();
            return bSub_refreshed;
        }

        /// <summary>
        /// Removes one group link per non-empty id and closes the DAL connection once after the
        /// loop; unlike AddMenuGroups, it leaves the groups set on the menu's forms untouched.
        /// </summary>
        public void RemoveMenuGroups(int menuID, string[] groupsIDs)
        {
            foreach (string sgID in groupsIDs)
            {
                if (!String.IsNullOrEmpty(sgID))
                {
                    int iGroupID = Convert.ToInt32(sgID);
                    mf.RemoveMenuGroups(menuID, iGroupID, true);
                }
            }
            mf.CloseConnection();
        }

        public string GetMenuIconPath(int menuID)
        {
            return mf.GetMenuIconPath(menuID);
        }

        public string GetFormIconPath(int formID)
        {
            return mf.GetFormIconPath(formID);
        }

        public DataTable CheckExsitMenuByName(string menuName, int parentID)
        {
            return mf.CheckExsitMenuByName(menuName, parentID);
        }

        public DataTable GetAllMenusForms(string userName)
        {
            return mf.GetAllMenusForms(userName);
        }
    }   
}
