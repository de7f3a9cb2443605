/*
 * Tests form building. A form is added, updated, given an icon and tabs, put in a group and
 * deleted. A delete blocked by a referencing row must leave the form, its tabs and its groups
 * untouched.
 */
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
        private readonly DBHelper oDB = new DBHelper();

        /// <summary>
        /// Snapshot of a form: its path, its tab names joined in ID order, and its group count;
        /// these read null, null and 0 once the form is gone.
        /// </summary>
        private object[] rows(int nForm) => new[] { oFC.getFormPath(nForm), oDB.oScalar("SELECT string_agg(NAME, ',' ORDER BY ID) FROM WFL_FORM_TABS WHERE FORM_ID = " + nForm), new MenuForms().GetFormGroups(nForm).Rows.Count };

        [Fact]
        public void Forms_and_tabs_are_added_updated_and_deleted()
        {
            oFC.addFormCms(5601, "Form T", null, null, "admin", 1, null, null);
            oFC.updateForm(5601, "Form T", null, null, "admin", 2, "~/t2.aspx", null);
            oFC.UpdateFormIcon(5601, "t2.png");
            Assert.Equal("t2.png", new MenuForms().GetFormIconPath(5601));
            oFC.addTab(5601, "S", "admin");
            // MAX(ID) is the tab just added, which holds because tests don't run in parallel.
            int nTab = (int)oDB.oScalar("SELECT MAX(ID) FROM WFL_FORM_TABS");
            oFC.updateTab(nTab, 5601, "S2", "admin");
            // addFormCms gave the form a first tab named after it, so the list reads Form T,S2.
            Assert.Equal(new object[] { "~/t2.aspx", "Form T,S2", 0 }, rows(5601));
            Assert.Equal(1, oFC.deleteTab(nTab, 5601));
            new MenuForms().AddFormGroups(new[] { "5601" }, new[] { "5531" }, new[] { "G" });
            Assert.Equal(new object[] { "~/t2.aspx", "Form T", 1 }, rows(5601));
            Assert.Equal(1, oFC.deleteForm("5601"));
            Assert.Equal(new object[] { null, null, 0 }, rows(5601));
        }

        [Fact]
        public void A_failed_form_delete_keeps_all_rows()
        {
            oFC.addFormCms(5701, "Form K", null, null, "admin", 1, "~/k.aspx", null);
            // The referencing row makes deleting form 5701 fail at the database.
            oDB.nExecute("CREATE TABLE FORM_USES (ID INT REFERENCES WFL_FORMS); INSERT INTO FORM_USES VALUES (5701)");
            Assert.Equal(-1, oFC.deleteForm("5701"));
            Assert.Equal(new object[] { "~/k.aspx", "Form K", 0 }, rows(5701));
        }
    }
}
