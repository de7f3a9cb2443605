/*
 * Checks that both menu bar fill methods return a new root menu but not its child; Intersect
 * ignores menus made by other tests.
 */
using System.Linq;
using Mibera.WorkFlow.BLL.MenuBuilder;
using Mibera.WorkFlow.BLL.UserSide;
using Xunit;
using static Mibera.Workflow.Tests.MenuFormsTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class MenuBarTests
    {
        [Fact]
        public void The_bar_gets_root_and_parent_menus()
        {
            MenuBar oMB = new MenuBar();
            // -1 as parent makes a root menu.
            int nR = new MenuForms().AddMenu(-1, "Menu Bar", null, null), nC = new MenuForms().AddMenu(nR, "Menu Bar 1", null, null);
            Assert.Equal(new[] { nR }, Ids(dt(oMB.FillParent)).Intersect(new[] { nR, nC }));
            Assert.Equal(new[] { nR }, Ids(dt(oMB.FillMnuParent)).Intersect(new[] { nR, nC }));
        }
    }
}
