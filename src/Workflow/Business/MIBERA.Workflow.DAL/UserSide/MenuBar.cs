/*
 * Loads rows of WFL_MENUS into a table the caller supplies, merging them with any rows it already
 * holds rather than replacing them; a WFL_MNU_ID of -1 marks a top-level menu.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.UserSide
{
    public class MenuBar
    {
        private readonly DBHelper oDB = new DBHelper();

        // the root menus of the bar
        public void FillParent(DataTable dt)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WFL_MENUS WHERE WFL_MNU_ID = -1 ORDER BY PRIORITY, ID"));
        }

        // the menus that hold sub-menus or forms
        public void FillMnuParent(DataTable dt)
        {
            dt.Merge(oDB.dtFill("SELECT * FROM WFL_MENUS M WHERE EXISTS (SELECT 1 FROM WFL_MENUS C WHERE C.WFL_MNU_ID = M.ID) " +
                "OR EXISTS (SELECT 1 FROM WFL_FORMS F WHERE F.WFL_MNU_ID = M.ID) ORDER BY WFL_MNU_ID, PRIORITY, ID"));
        }
    }
}
