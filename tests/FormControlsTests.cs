using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.FormBuilder;
using Mibera.WorkFlow.BLL.MenuBuilder;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class FormControlsTests
    {
        private readonly FormControls oFC = new FormControls();
        private readonly MenuForms oMF = new MenuForms();
        private readonly DBHelper oDB = new DBHelper();

        private string[] tabs(int nForm) =>
            oDB.dtFill("SELECT NAME FROM WFL_FORM_TABS WHERE FORM_ID = :ID ORDER BY ID", "ID", nForm).AsEnumerable().Select(r => (string)r["NAME"]).ToArray();

        [Fact]
        public void Forms_and_their_tabs_are_added_updated_and_deleted()
        {
            oFC.addFormCms(5601, "I5 Tabbed", "T2", "d", "i5admin", 1, "~/t.aspx", "t.png");
            oFC.updateForm(5601, "I5 Tabbed", "T2", "d2", "i5editor", 2, "~/t2.aspx", "t.png");
            oFC.UpdateFormIcon(5601, "t2.png");
            Assert.Equal("~/t2.aspx", oFC.getFormPath(5601));
            Assert.Equal("t2.png", oMF.GetFormIconPath(5601));
            oFC.addTab(5601, "Second", "i5admin");
            int nTab = MenuFormsTests.Ids(oDB.dtFill("SELECT ID FROM WFL_FORM_TABS WHERE NAME = 'Second' AND FORM_ID = 5601")).Single();
            oFC.updateTab(nTab, 5601, "Second B", "i5admin");
            Assert.Equal(new[] { "I5 Tabbed", "Second B" }, tabs(5601));
            oMF.AddFormGroups(new[] { "5601" }, new[] { "5531" }, new[] { "G" });
            Assert.Equal(1, oFC.deleteTab(nTab, 5601));
            Assert.Equal(new[] { "I5 Tabbed" }, tabs(5601));
            Assert.Empty(MenuFormsTests.Ids(oMF.GetFormGroups(5601), "GROUP_ID"));
            oMF.AddFormGroups(new[] { "5601" }, new[] { "5531" }, new[] { "G" });
            Assert.Equal(1, oFC.deleteForm("5601"));
            Assert.Null(oFC.getFormPath(5601));
            Assert.Empty(tabs(5601));
            Assert.Empty(MenuFormsTests.Ids(oMF.GetFormGroups(5601), "GROUP_ID"));
        }

        [Fact]
        public void A_failed_form_delete_keeps_all_its_rows()
        {
            oFC.addFormCms(5701, "I5 Kept", "K2", "d", "i5admin", 1, "~/k.aspx", "k.png");
            oMF.AddFormGroups(new[] { "5701" }, new[] { "5541" }, new[] { "G" });
            oDB.nExecute("CREATE FUNCTION I5_IN_USE() RETURNS trigger AS $$ BEGIN RAISE EXCEPTION 'in use'; END $$ LANGUAGE plpgsql; " +
                "CREATE TRIGGER I5_IN_USE BEFORE DELETE ON WFL_FORMS FOR EACH ROW WHEN (OLD.ID = 5701) EXECUTE FUNCTION I5_IN_USE()");
            try
            {
                Assert.Equal(-1, oFC.deleteForm("5701"));
            }
            finally
            {
                oDB.nExecute("DROP TRIGGER I5_IN_USE ON WFL_FORMS; DROP FUNCTION I5_IN_USE()");
            }
            Assert.Equal("~/k.aspx", oFC.getFormPath(5701));
            Assert.Equal(new[] { "I5 Kept" }, tabs(5701));
            Assert.Equal(new[] { 5541 }, MenuFormsTests.Ids(oMF.GetFormGroups(5701), "GROUP_ID"));
        }
    }
}
