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

        private object tabs(int nForm) => oDB.oScalar("SELECT string_agg(NAME, ',' ORDER BY ID) FROM WFL_FORM_TABS WHERE FORM_ID = :ID", "ID", nForm);
        private int nGroups(int nForm) => oMF.GetFormGroups(nForm).Rows.Count;
        private void vGroup(int nForm) => oMF.AddFormGroups(new[] { nForm.ToString() }, new[] { "5531" }, new[] { "G" });

        [Fact]
        public void Forms_and_tabs_are_added_updated_and_deleted()
        {
            oFC.addFormCms(5601, "I5 T", "T2", "d", "i5", 1, "~/t.aspx", "t.png");
            oFC.updateForm(5601, "I5 T", "T2", "d2", "i5", 2, "~/t2.aspx", "t.png");
            oFC.UpdateFormIcon(5601, "t2.png");
            Assert.Equal(new[] { "~/t2.aspx", "t2.png" }, new[] { oFC.getFormPath(5601), oMF.GetFormIconPath(5601) });
            oFC.addTab(5601, "S", "i5");
            int nTab = (int)oDB.oScalar("SELECT MAX(ID) FROM WFL_FORM_TABS WHERE FORM_ID = 5601");
            oFC.updateTab(nTab, 5601, "S2", "i5");
            Assert.Equal("I5 T,S2", tabs(5601));
            Assert.Equal(1, oFC.deleteTab(nTab, 5601));
            Assert.Equal("I5 T", tabs(5601));
            vGroup(5601);
            Assert.Equal(1, oFC.deleteForm("5601"));
            Assert.Equal(new object[] { null, null, 0 }, new object[] { oFC.getFormPath(5601), tabs(5601), nGroups(5601) });
        }

        [Fact]
        public void A_failed_form_delete_keeps_all_rows()
        {
            oFC.addFormCms(5701, "I5 K", null, null, "i5", 1, "~/k.aspx", null);
            vGroup(5701);
            oDB.nExecute("CREATE FUNCTION I5_IN_USE() RETURNS trigger AS $$BEGIN RAISE 'in use'; END$$ LANGUAGE plpgsql; " +
                "CREATE TRIGGER I5_IN_USE BEFORE DELETE ON WFL_FORMS FOR EACH ROW WHEN (OLD.ID = 5701) EXECUTE FUNCTION I5_IN_USE()");
            try { Assert.Equal(-1, oFC.deleteForm("5701")); }
            finally { oDB.nExecute("DROP FUNCTION I5_IN_USE() CASCADE"); }
            Assert.Equal(new object[] { "~/k.aspx", "I5 K", 1 }, new object[] { oFC.getFormPath(5701), tabs(5701), nGroups(5701) });
        }
    }
}
