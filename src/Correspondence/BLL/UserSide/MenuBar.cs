/*
 * Forwards DataTables unchanged to one data-layer MenuBar, which is created in the constructor and
 * shared by both fill methods.
 */
using System.Data.SqlClient;
using Mibera.WorkFlow.DAL.UserSide;

namespace Mibera.WorkFlow.BLL.UserSide
{
    public class MenuBar
    {
        private Mibera.WorkFlow.DAL.UserSide.MenuBar mb;

        public MenuBar()
        {
            mb = new Mibera.WorkFlow.DAL.UserSide.MenuBar();
        }

        public void FillParent(System.Data.DataTable dt)
        {
            mb.FillParent(dt);
        }

        public void FillMnuParent(System.Data.DataTable dt)
        {
            mb.FillMnuParent(dt);
        }
    }
}
