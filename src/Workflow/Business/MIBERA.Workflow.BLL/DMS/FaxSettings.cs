/*
 * Business-layer front for fax settings that forwards insert, update, delete and read calls to the
 * data layer.
 */
using System; 
using System.Data; 
using Mibera.WorkFlow.DAL.DMS;

namespace Mibera.WorkFlow.BLL.DMS
{
     public class FaxSettings
    {
        /// <summary>
        /// Each method overwrites this field with a new data-layer object before its single call.
        /// Nothing carries over from one call to the next, and the field holds only the last
        /// instance used.
        /// </summary>
        private Mibera.WorkFlow.DAL.DMS.FaxSettings faxSettings; 

        public void Insert(String IP, String NAME, String DEPARTMENT, String CREATED_BY)
        {
            faxSettings = new Mibera.WorkFlow.DAL.DMS.FaxSettings();
            faxSettings.Insert(IP, NAME, DEPARTMENT, CREATED_BY);
        }
        public void Update(int ID,String IP, String NAME, String DEPARTMENT)
        {
            faxSettings = new Mibera.WorkFlow.DAL.DMS.FaxSettings();
            faxSettings.Update(ID, IP, NAME, DEPARTMENT);
        }
        public void Delete(int ID)
        {
            faxSettings = new Mibera.WorkFlow.DAL.DMS.FaxSettings();
            faxSettings.Delete(ID);
        }
       
        public DataTable GetAllFaxes()
        {
            faxSettings = new Mibera.WorkFlow.DAL.DMS.FaxSettings();
            return faxSettings.GetAllFaxes();
        }

        public DataTable GetOneFax(int ID)
        {
            faxSettings = new Mibera.WorkFlow.DAL.DMS.FaxSettings();
            return faxSettings.GetOneFax(ID);
        }

    }
}
