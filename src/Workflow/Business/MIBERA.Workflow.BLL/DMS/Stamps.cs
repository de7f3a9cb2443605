/*
 * Business-layer front for user stamps and signatures that hands each call to one data-layer
 * Stamps object made in the constructor.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using Mibera.WorkFlow.DAL.DMS;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace Mibera.WorkFlow.BLL.DMS
{
    public class Stamps
    {
        private Mibera.WorkFlow.DAL.DMS.Stamps stamp;

        public Stamps()
        {
            stamp = new Mibera.WorkFlow.DAL.DMS.Stamps();
        } 
        /// <summary>
        /// Returns nothing. The caller's DataTable is passed to the data layer, so any results
        /// arrive through that table; GetStampInfo works the same way.
        /// </summary>
        public void GetStamps(DataTable dt,string EmpID)
        {
            stamp.GetStamps(dt, EmpID);
        }
        public void InsertStamp(string stampName,string stampPath,string empID)
        {
            stamp.InsertStamp(stampName,stampPath,empID);
        }
        public void GetStampInfo(DataTable dt,string serial)
        { 
            stamp.GetStampInfo(dt, serial);
        }
        public void UpdateStamp(string serial,string stampName)
        {
            stamp.UpdateStamp(serial, stampName);

        }
        /// <summary>
        /// Stamps are deleted by serial, while DeleteSignature works by employee id.
        /// </summary>
        public void DeleteStamp(string serial)
        { 
            stamp.DeleteStamp(serial);
        }
        public void DeleteSignature(string employeeID)
        { 
            stamp.DeleteSignature(employeeID);
        }

    }

}
