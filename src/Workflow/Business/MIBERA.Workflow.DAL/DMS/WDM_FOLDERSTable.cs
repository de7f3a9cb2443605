/*
 * Lists the direct child folders of FOLDER_NO in folder-number order; set FOLDER_NO before calling
 * GetSubFolders.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // The WDM_FOLDERS rows under the folder FOLDER_NO.
    public class WDM_FOLDERSTable
    {
        public int FOLDER_NO { get; set; }

        public DataTable GetSubFolders()
        {
            return new DBHelper().dtFill("SELECT * FROM WDM_FOLDERS WHERE PARENT_FOLDER_NO = :NO ORDER BY FOLDER_NO", "NO", FOLDER_NO);
        }
    }
}
