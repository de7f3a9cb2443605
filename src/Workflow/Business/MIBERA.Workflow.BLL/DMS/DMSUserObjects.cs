/*
 * Wraps a data-layer DMSUser and exposes its id, user name, stamps, signature and full name. The
 * parameterless and langID constructors build a default DMSUser, while the id and login-name
 * constructor passes both values to it.
 */
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mibera.WorkFlow.DAL.DMS;

namespace Mibera.WorkFlow.BLL.DMS
{
    public class DMSUserObjects
    {
        Mibera.WorkFlow.DAL.DMS.DMSUser _dmsUserObject = null;

        public DMSUserObjects()
        {
            _dmsUserObject = new Mibera.WorkFlow.DAL.DMS.DMSUser();
        }

        public DMSUserObjects(int langID)
        {
            _dmsUserObject = new Mibera.WorkFlow.DAL.DMS.DMSUser();
        }

        public DMSUserObjects(long UserID, string userLoginName)
        {
            _dmsUserObject = new Mibera.WorkFlow.DAL.DMS.DMSUser(UserID, userLoginName);
        }

        //This is User ID as EMP_ID from HR user Table
        public long UserID 
        {
            get 
            {
                return _dmsUserObject.UserID;
            }
            set 
            {
                _dmsUserObject.UserID = value;
            }
        }

        public string UserName
        {
            get
            {
                return _dmsUserObject.Username;
            }
            set
            {
                _dmsUserObject.Username = value;
            }
        }

        // This functions return user stamps from DMS user Stamp Table
        public DataTable UserStamps
        {
            // The getter is computed on every read, so each access of this property makes a new
            // data-layer call instead of returning a stored table.
            get
            {
                return _dmsUserObject.getUserStamps();
            }
        }

        // This function return user Signature from DMS user Signature Table
        public DataTable UserSignature
        {
            // As with UserStamps, each read makes a fresh data-layer call.
            get
            {
                return _dmsUserObject.getUserSignature();
            }
        }

        /// <summary>
        /// Returns the NAME column of the first row when langID is 0, and NAME2 for any other
        /// value, for example 1. When GetUserName yields no rows, the result is null rather than an
        /// empty string.
        /// </summary>
        public string UserFullName(int langID)
        {
           
            string name = null; 
            if (_dmsUserObject.GetUserName().Rows.Count > 0)
            {
                if (langID == 0)
                    name = _dmsUserObject.GetUserName().Rows[0]["NAME"].ToString();
                else
                    name = _dmsUserObject.GetUserName().Rows[0]["NAME2"].ToString();
            } 
            return name;
        }
    }
}
