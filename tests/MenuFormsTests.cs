/*
 * Tests menu building. Menus form a tree through parent IDs, with -1 for a root, and forms are put
 * on menus from selected list box items. Groups granted on menus and forms decide what a user
 * sees, and narrowing a menu's groups also narrows its forms and sub-menus. Intersect with each
 * test's own IDs drops rows left by other tests.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Mibera.WorkFlow.BLL.FormBuilder;
using Mibera.WorkFlow.BLL.MenuBuilder;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class MenuFormsTests
    {
        private readonly MenuForms oMF = new MenuForms();

        /// <summary>
        /// Convert.ToInt32 reads the column whatever its numeric type.
        /// </summary>
        internal static int[] Ids(DataTable dt, string sCol = "ID") => dt.AsEnumerable().Select(r => Convert.ToInt32(r[sCol])).ToArray();
        /// <summary>
        /// Adapts methods that fill a caller's DataTable so their result can be used inline.
        /// </summary>
        internal static DataTable dt(Action<DataTable> fill) { var d = new DataTable(); fill(d); return d; }
        private int nMenu(int nParent, string sName) => oMF.AddMenu(nParent, "Menu " + sName, null, null);
        private int[] groups(DataTable d) => Ids(d, "GROUP_ID");
        private static ListBox lb(params int[] nIDs) { var l = new ListBox(); foreach (int n in nIDs) l.Items.Add(new ListItem(n + "") { Selected = true }); return l; }
        /// <summary>
        /// Creates each form, then puts them all on the menu through one list box with every item
        /// selected.
        /// </summary>
        private void vForms(int nMenu, params int[] nIDs) { foreach (int n in nIDs) new FormControls().addFormCms(n, n + "", null, null, "admin", 1, null, null); oMF.AddMenuForm(nMenu + "", lb(nIDs)); }

        [Fact]
        public void Menus_added_updated_and_read_whole_and_by_a_user()
        {
            new DBHelper().nExecute("INSERT INTO WFL_USER_GROUPS VALUES (5521, 'menuuser')");
            // Tree: R holds A and B, and A holds C.
            int nR = nMenu(-1, "R"), nA = nMenu(nR, "A"), nB = nMenu(nR, "B"), nC = nMenu(nA, "C");
            int[] nMine = { nR, nA, nB, nC };
            string[] sG = { "5521" };
            oMF.AddMenuGroups(nR, sG);
            oMF.AddMenuGroups(nA, sG);
            vForms(nA, 5401);
            oMF.AddFormGroups(new[] { "5401" }, sG, sG);
            oMF.UpdateMenu(nB, "Menu D", nR, 5, "d.png", "Menu D2");
            Assert.Equal(new[] { "Menu D", "Menu D2", "d.png" }, new[] { oMF.GetMenuName(nB), oMF.GetMenuName2(nB), oMF.GetMenuIconPath(nB) });
            Assert.Equal(new[] { 5, -1, dt(oMF.GetALLParentMenu).Rows.Count }, new[] { oMF.GetMenuPriority(nB), oMF.GetParentMenuID(nR), oMF.GetRootMenusCount() });
            // Name lookup under R ignores case, the search matches B by its second name, and C's
            // ancestors come nearest first.
            Assert.Equal(new[] { nA, nB, nA, nR }, Ids(oMF.CheckExsitMenuByName("menu a", nR)).Concat(Ids(oMF.GetMenuFormbySearch("menu d2"))).Concat(Ids(oMF.GetAllParentMenus(nC))));
            // The tree lists depth first: R, then A and its child C, then B.
            Assert.Equal(new[] { nR, nA, nC, nB }, Ids(oMF.GetMenusTree()).Intersect(nMine));
            // Unreserved menus for A leave out A and its descendant C; the parents with children
            // are R and A.
            Assert.Equal(new[] { nB, nR, nR, nA }, Ids(oMF.GetUnReservedMenus(nA)).Intersect(nMine).Concat(Ids(oMF.GetParentMenusThatHaveChilds()).Intersect(nMine)));
            // Group 5521 is granted on R and A only, so the user sees R, A and form 5401 but not B
            // or C.
            Assert.Equal(new[] { nR, nA, 5401 }, Ids(dt(d => oMF.GetParentMenu(d, "menuuser"))).Concat(Ids(dt(d => oMF.GetChildMenu(d, "menuuser")))).Concat(Ids(oMF.GetMenuForms(nA, "menuuser"))));
            Assert.Equal(new[] { "M" + nR, "M" + nA, "F5401" }, dt(d => oMF.GetMenusForms(d, "menuuser")).Select().Select(r => r["TYPE"] + "" + r["ID"]));
            // Only A carries a form the user may see, so one row comes back.
            Assert.Equal("Menu A", dt(d => oMF.GetUserMenusForms(d, "menuuser")).Select().Single()["MENU_NAME"]);
        }

        [Fact]
        public void Forms_put_on_a_menu_from_a_list_box_and_released()
        {
            int nM = nMenu(-1, "F");
            vForms(nM, 5101, 5102);
            Assert.Equal(new[] { 5101, 5102 }, Ids(dt(d => oMF.FillLBForms(d, nM + ""))));
            oMF.ReleaseForms(lb(5101));
            // One release works by list box, the other by form ID; together they leave the menu
            // empty.
            oMF.ReleseFormFromMenu(5102);
            Assert.Empty(oMF.GetMenuForms(nM).Rows);
        }

        [Fact]
        public void Groups_on_menus_and_forms_and_a_deleted_menu()
        {
            int nM = nMenu(-1, "G");
            string[] sF = { "5201" }, sAB = { "5501", "5502" };
            Assert.False(oMF.AddMenuGroups(nM, sAB));
            oMF.RemoveMenuGroups(nM, new[] { "5502" });
            vForms(nM, 5201);
            oMF.AddFormGroups(sF, sAB, sAB);
            oMF.RemoveAllowedGroupsOnForm(sF, new[] { "5501" });
            // The menu keeps 5501 after 5502 is removed, and the form keeps 5502 after 5501 is
            // removed.
            Assert.Equal(new[] { 5501, 5502 }, groups(oMF.GetMenuGroups(nM)).Concat(groups(oMF.GetFormGroups(5201))));
            oMF.DeleteFormGroups(5201);
            oMF.DeleteMenu(nM);
            Assert.Empty(groups(oMF.GetFormGroups(5201)).Concat(groups(oMF.GetMenuGroups(nM))));
            Assert.Null(oMF.GetMenuName(nM));
            // Once its menu is deleted, the form is listed as free again.
            Assert.Contains(5201, Ids(dt(oMF.FillLBFreeForms)));
        }

        [Fact]
        public void Narrowed_menu_groups_prune_forms_and_sub_menus()
        {
            int nM = nMenu(-1, "P"), nSS = nMenu(nMenu(nM, "P1"), "P2");
            string[] sAB = { "5511", "5512" };
            oMF.AddMenuGroups(nM, sAB);
            oMF.AddMenuGroups(nSS, sAB);
            vForms(nM, 5301);
            oMF.AddFormGroups(new[] { "5301" }, sAB, sAB);
            Assert.True(oMF.AddMenuGroups(nM, new[] { "5511" }));
            // Narrowing the top menu to 5511 also drops 5512 from its form and from the menu two
            // levels down.
            Assert.Equal(new[] { 5511, 5511 }, groups(oMF.GetFormGroups(5301)).Concat(groups(oMF.GetMenuGroups(nSS))));
            // A null group list clears the form's groups.
            Assert.True(oMF.AddMenuGroups(nM, null) && oMF.GetFormGroups(5301).Rows.Count == 0);
        }
    }
}
