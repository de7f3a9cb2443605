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

        internal static int[] Ids(DataTable dt, string sCol = "ID") => dt.AsEnumerable().Select(r => Convert.ToInt32(r[sCol])).ToArray();
        internal static DataTable dt(Action<DataTable> fill) { DataTable d = new DataTable(); fill(d); return d; }
        private int nMenu(int nParent, string sName) => oMF.AddMenu(nParent, "I5 " + sName, null, null);
        private int[] groups(DataTable d) => Ids(d, "GROUP_ID");

        private static ListBox lb(params int[] nForms)
        {
            ListBox l = new ListBox();
            foreach (int n in nForms) l.Items.Add(new ListItem("F", n.ToString()) { Selected = true });
            return l;
        }

        private void vForm(int nID, int nMenu)
        {
            new FormControls().addFormCms(nID, "I5 " + nID, null, null, "i5", 1, null, null);
            if (nMenu > 0) oMF.AddMenuForm(nMenu.ToString(), lb(nID));
        }

        [Fact]
        public void Menus_added_updated_and_read_as_a_tree()
        {
            int nRoot = nMenu(-1, "R"), nA = nMenu(nRoot, "A"), nB = nMenu(nRoot, "B"), nC = nMenu(nA, "C");
            int[] nMine = { nRoot, nA, nB, nC };
            Assert.Equal(2, oMF.GetMenuPriority(nB));
            oMF.UpdateMenu(nB, "I5 D", nRoot, 5, "d.png", "I5 D2");
            Assert.Equal(new[] { "I5 D", "I5 D2", "d.png" }, new[] { oMF.GetMenuName(nB), oMF.GetMenuName2(nB), oMF.GetMenuIconPath(nB) });
            Assert.Equal(new[] { 5, -1 }, new[] { oMF.GetMenuPriority(nB), oMF.GetParentMenuID(nRoot) });
            Assert.Equal(dt(oMF.GetALLParentMenu).Rows.Count, oMF.GetRootMenusCount());
            Assert.Equal(new[] { nA }, Ids(oMF.CheckExsitMenuByName("i5 a", nRoot)));
            Assert.Equal(new[] { nA, nRoot }, Ids(oMF.GetAllParentMenus(nC)));
            Assert.Equal(new[] { nB, nRoot }, Ids(oMF.GetUnReservedMenus(nA)).Intersect(nMine));
            Assert.Equal(new[] { nRoot, nA, nC, nB }, Ids(oMF.GetMenusTree()).Intersect(nMine));
            Assert.Equal(new[] { nRoot, nA }, Ids(oMF.GetParentMenusThatHaveChilds()).Intersect(nMine));
            Assert.Equal(new[] { nB }, Ids(oMF.GetMenuFormbySearch("i5 d2")));
        }

        [Fact]
        public void Forms_put_on_a_menu_from_a_list_box_and_released()
        {
            int nM = nMenu(-1, "F");
            vForm(5101, 0);
            vForm(5102, 0);
            oMF.AddMenuForm(nM.ToString(), lb(5101, 5102));
            Assert.Equal(new[] { 5101, 5102 }, Ids(dt(d => oMF.FillLBForms(d, nM.ToString()))));
            oMF.ReleaseForms(lb(5101));
            Assert.Equal(new[] { 5102 }, Ids(oMF.GetMenuForms(nM), "CODE"));
            oMF.ReleseFormFromMenu(5102);
            Assert.Empty(Ids(oMF.GetMenuForms(nM)));
        }

        [Fact]
        public void Groups_on_menus_and_forms_and_a_deleted_menu()
        {
            int nM = nMenu(-1, "G");
            Assert.False(oMF.AddMenuGroups(nM, new[] { "5501", "5502", "" }));
            oMF.RemoveMenuGroups(nM, new[] { "5502" });
            Assert.Equal(new[] { 5501 }, groups(oMF.GetMenuGroups(nM)));
            vForm(5201, nM);
            oMF.AddFormGroups(new[] { "5201" }, new[] { "5501", "5502" }, new[] { "G1", "G2" });
            oMF.RemoveAllowedGroupsOnForm(new[] { "5201" }, new[] { "5501" });
            Assert.Equal(new[] { 5502 }, groups(oMF.GetFormGroups(5201)));
            oMF.DeleteFormGroups(5201);
            Assert.Empty(groups(oMF.GetFormGroups(5201)));
            oMF.DeleteMenu(nM);
            Assert.Null(oMF.GetMenuName(nM));
            Assert.Empty(groups(oMF.GetMenuGroups(nM)));
            Assert.Contains(5201, Ids(dt(oMF.FillLBFreeForms)));
        }

        [Fact]
        public void A_user_sees_the_menus_and_forms_of_his_groups()
        {
            new DBHelper().nExecute("INSERT INTO WFL_USER_GROUPS VALUES (5521, 'i5u')");
            int nR = nMenu(-1, "U"), nC = nMenu(nR, "U1");
            oMF.AddMenuGroups(nR, new[] { "5521" });
            oMF.AddMenuGroups(nC, new[] { "5521" });
            vForm(5401, nC);
            oMF.AddFormGroups(new[] { "5401" }, new[] { "5521" }, new[] { "U" });
            Assert.Equal(new[] { nR }, Ids(dt(d => oMF.GetParentMenu(d, "i5u"))));
            Assert.Equal(new[] { nC }, Ids(dt(d => oMF.GetChildMenu(d, "i5u"))));
            Assert.Equal(new[] { 5401 }, Ids(oMF.GetMenuForms(nC, "i5u")));
            Assert.Equal(new[] { "M" + nR, "M" + nC, "F5401" }, dt(d => oMF.GetMenusForms(d, "i5u")).AsEnumerable().Select(r => r["TYPE"] + "" + r["ID"]));
            Assert.Equal("I5 U1", dt(d => oMF.GetUserMenusForms(d, "i5u")).Rows.Cast<DataRow>().Single()["MENU_NAME"]);
        }

        [Fact]
        public void Narrowed_menu_groups_prune_forms_and_sub_menus()
        {
            int nM = nMenu(-1, "P"), nS = nMenu(nM, "P1"), nSS = nMenu(nS, "P2");
            oMF.AddMenuGroups(nM, new[] { "5511", "5512" });
            oMF.AddMenuGroups(nS, new[] { "5511", "5512" });
            oMF.AddMenuGroups(nSS, new[] { "5512" });
            vForm(5301, nM);
            oMF.AddFormGroups(new[] { "5301" }, new[] { "5511", "5512" }, new[] { "A", "B" });
            Assert.True(oMF.AddMenuGroups(nM, new[] { "5511" }));
            Assert.Equal(new[] { 5511 }, groups(oMF.GetFormGroups(5301)));
            Assert.Equal(new[] { 5511 }, groups(oMF.GetMenuGroups(nS)));
            Assert.Empty(groups(oMF.GetMenuGroups(nSS)));
            Assert.False(oMF.AddMenuGroups(nM, new[] { "5511" }));
        }
    }
}
