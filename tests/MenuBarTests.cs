using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.MenuBuilder;
using Mibera.WorkFlow.BLL.UserSide;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class MenuBarTests
    {
        [Fact]
        public void The_bar_gets_its_root_menus_and_the_menus_holding_others()
        {
            MenuForms oMF = new MenuForms();
            int nR = oMF.AddMenu(-1, "I5 Bar root", null, null), nC = oMF.AddMenu(nR, "I5 Bar child", null, null);
            DataTable dtRoots = new DataTable(), dtParents = new DataTable();
            new MenuBar().FillParent(dtRoots);
            new MenuBar().FillMnuParent(dtParents);
            Assert.Equal(new[] { nR }, MenuFormsTests.Ids(dtRoots).Intersect(new[] { nR, nC }));
            Assert.Equal(new[] { nR }, MenuFormsTests.Ids(dtParents).Intersect(new[] { nR, nC }));
        }
    }
}
