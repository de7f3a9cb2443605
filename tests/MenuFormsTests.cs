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

        private static ListBox lb(params int[] nForms)
        {
            ListBox l = new ListBox();
            l.Items.Add(new ListItem("not selected", "5999"));
            foreach (int n in nForms) l.Items.Add(new ListItem("F" + n, n.ToString()) { Selected = true });
            return l;
        }

        private void vForm(int nID, int nMenu)
        {
            new FormControls().addFormCms(nID, "I5 Form " + nID, "F2", "d", "i5admin", 1, "~/f.aspx", "f.png");
            oMF.AddMenuForm(nMenu.ToString(), lb(nID));
        }

        private DataTable dt(Action<DataTable> fill) { DataTable d = new DataTable(); fill(d); return d; }

        [Fact]
        public void Menus_are_added_updated_and_read_as_a_tree()
        {
            int nRoot = oMF.AddMenu(-1, "I5 Root", "r.png", "I5 Racine"), nA = oMF.AddMenu(nRoot, "I5 A", "a.png", "I5 A2");
            int nB = oMF.AddMenu(nRoot, "I5 B", "b.png", "I5 B2"), nC = oMF.AddMenu(nA, "I5 C", "c.png", "I5 C2");
            Assert.Equal(2, oMF.GetMenuPriority(nB));
            Assert.Equal(-1, oMF.GetParentMenuID(nRoot));
            oMF.UpdateMenu(nB, "I5 B new", nRoot, 5, "b2.png", "I5 B2 new");
            Assert.Equal(new[] { "I5 B new", "I5 B2 new", "b2.png" }, new[] { oMF.GetMenuName(nB), oMF.GetMenuName2(nB), oMF.GetMenuIconPath(nB) });
            Assert.Equal(5, oMF.GetMenuPriority(nB));
            Assert.Single(oMF.CheckExsitMenuByName("i5 a", nRoot).Rows.Cast<DataRow>());
            Assert.Empty(oMF.CheckExsitMenuByName("I5 A", nA).Rows.Cast<DataRow>());
            Assert.Equal(new[] { nA, nRoot }, Ids(oMF.GetAllParentMenus(nC)));
            Assert.Equal(new[] { nB, nRoot }, Ids(oMF.GetUnReservedMenus(nA)).Intersect(new[] { nRoot, nA, nB, nC }));
            Assert.Equal(new[] { nRoot, nA, nC, nB }, Ids(oMF.GetMenusTree()).Intersect(new[] { nRoot, nA, nB, nC }));
            Assert.Equal(new[] { nRoot, nA }, Ids(oMF.GetParentMenusThatHaveChilds()).Intersect(new[] { nRoot, nA, nB, nC }));
            Assert.Equal(new[] { nRoot }, Ids(dt(d => oMF.GetALLParentMenu(d))).Intersect(new[] { nRoot, nA }));
            Assert.Equal(new[] { nA, nC }, Ids(dt(d => oMF.GetAllChildMenu(d))).Intersect(new[] { nRoot, nA, nC }));
            Assert.True(oMF.GetRootMenusCount() >= 1);
            Assert.Equal(4, Ids(oMF.GetAllMenus()).Intersect(new[] { nRoot, nA, nB, nC }).Count());
            Assert.Equal(new[] { nB }, Ids(oMF.GetMenuFormbySearch("i5 b2 NEW")));
        }

        [Fact]
        public void Forms_are_put_on_a_menu_from_a_list_box_and_released()
        {
            int nM = oMF.AddMenu(-1, "I5 Forms menu", null, null);
            foreach (int n in new[] { 5101, 5102, 5103 }) new FormControls().addFormCms(n, "I5 Form " + n, null, null, "i5admin", 1, null, "f.png");
            oMF.AddMenuForm(nM.ToString(), lb(5101, 5102));
            Assert.Equal(new[] { 5101, 5102 }, Ids(dt(d => oMF.FillLBForms(d, nM.ToString()))));
            Assert.Equal(new[] { 5103 }, Ids(dt(oMF.FillLBFreeForms)).Intersect(new[] { 5101, 5102, 5103 }));
            oMF.ReleaseForms(lb(5101));
            Assert.Equal(new[] { 5102 }, Ids(oMF.GetMenuForms(nM), "CODE"));
            oMF.ReleseFormFromMenu(5102);
            Assert.Empty(Ids(oMF.GetMenuForms(nM)));
            Assert.Equal("f.png", oMF.GetFormIconPath(5101));
        }

        [Fact]
        public void Groups_are_kept_on_menus_and_forms_and_a_deleted_menu_frees_them()
        {
            int nM = oMF.AddMenu(-1, "I5 Group menu", null, null);
            Assert.False(oMF.AddMenuGroups(nM, new[] { "5501", "5502", "" }));
            oMF.RemoveMenuGroups(nM, new[] { "5502" });
            Assert.Equal(new[] { 5501 }, Ids(oMF.GetMenuGroups(nM), "GROUP_ID"));
            vForm(5201, nM);
            oMF.AddFormGroups(new[] { "5201" }, new[] { "5501", "5502" }, new[] { "G1", "G2" });
            Assert.Equal("G2", oMF.GetFormGroups(5201).Rows[1]["GROUP_NAME"]);
            oMF.RemoveAllowedGroupsOnForm(new[] { "5201" }, new[] { "5501" });
            Assert.Equal(new[] { 5502 }, Ids(oMF.GetFormGroups(5201), "GROUP_ID"));
            oMF.DeleteFormGroups(5201);
            Assert.Empty(Ids(oMF.GetFormGroups(5201)));
            oMF.DeleteMenu(nM);
            Assert.Null(oMF.GetMenuName(nM));
            Assert.Empty(Ids(oMF.GetMenuGroups(nM), "GROUP_ID"));
            Assert.Contains(5201, Ids(dt(oMF.FillLBFreeForms)));
        }

        [Fact]
        public void A_user_sees_the_menus_and_forms_of_his_groups()
        {
            new DBHelper().nExecute("INSERT INTO WFL_USER_GROUPS (GROUP_ID, USERNAME) VALUES (5521, 'i5user')");
            int nR = oMF.AddMenu(-1, "I5 User root", null, null), nHidden = oMF.AddMenu(-1, "I5 Hidden", null, null);
            int nC = oMF.AddMenu(nR, "I5 User child", null, null);
            oMF.AddMenuGroups(nR, new[] { "5521" });
            oMF.AddMenuGroups(nC, new[] { "5521" });
            oMF.AddMenuGroups(nHidden, new[] { "5522" });
            vForm(5401, nC);
            vForm(5402, nC);
            oMF.AddFormGroups(new[] { "5401" }, new[] { "5521" }, new[] { "U" });
            Assert.Equal(new[] { nR }, Ids(dt(d => oMF.GetParentMenu(d, "i5user"))));
            Assert.Equal(new[] { nC }, Ids(dt(d => oMF.GetChildMenu(d, "i5user"))));
            Assert.Equal(new[] { nR, nC }, Ids(oMF.GetAllMenus("i5user")));
            Assert.Equal(new[] { 5401 }, Ids(oMF.GetMenuForms(nC, "i5user")));
            Func<DataTable, string[]> items = d => d.AsEnumerable().Select(r => r["TYPE"] + "" + r["ID"]).ToArray();
            string[] sSeen = { "M" + nR, "M" + nC, "F5401" };
            Assert.Equal(sSeen, items(dt(d => oMF.GetMenusForms(d, "i5user"))));
            Assert.Equal(sSeen, items(oMF.GetAllMenusForms("i5user")));
            Assert.Contains("F5402", items(dt(oMF.GetAllMenusForms)));
            Assert.Equal("I5 User child", dt(d => oMF.GetUserMenusForms(d, "i5user")).Rows.Cast<DataRow>().Single()["MENU_NAME"]);
        }

        [Fact]
        public void Narrowing_a_menus_groups_prunes_its_forms_and_sub_menus()
        {
            int nM = oMF.AddMenu(-1, "I5 Prune", null, null), nS = oMF.AddMenu(nM, "I5 Prune sub", null, null);
            int nSS = oMF.AddMenu(nS, "I5 Prune sub sub", null, null);
            oMF.AddMenuGroups(nM, new[] { "5511", "5512" });
            oMF.AddMenuGroups(nS, new[] { "5511", "5512" });
            oMF.AddMenuGroups(nSS, new[] { "5512" });
            vForm(5301, nM);
            oMF.AddFormGroups(new[] { "5301" }, new[] { "5511", "5512" }, new[] { "A", "B" });
            Assert.True(oMF.AddMenuGroups(nM, new[] { "5511" }));
            Assert.Equal(new[] { 5511 }, Ids(oMF.GetFormGroups(5301), "GROUP_ID"));
            Assert.Equal(new[] { 5511 }, Ids(oMF.GetMenuGroups(nS), "GROUP_ID"));
            Assert.Empty(Ids(oMF.GetMenuGroups(nSS), "GROUP_ID"));
            Assert.False(oMF.AddMenuGroups(nM, new[] { "5511" }));
        }
    }
}
