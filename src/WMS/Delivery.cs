/*
 * Forwards delivery insert, update, delete and read requests to DAL.WMS.Delivery, creating a new
 * data-layer object for each call and holding no state.
 */
using DAL.WMS;
using System.Data;
using DAL;


namespace BLL.WMS
{
    public class Delivery
    {
        #region Insert Method

        // insert record, pass the variable which you want to insert in record
        public void vWAMDeliveryInsert(int nOrderID, string sRecipient, int nWHSID,  int nStatus) 
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            oDelivery.vWAMDeliveryInsert(nOrderID, sRecipient, nWHSID, nStatus);
        }

        #endregion

        #region create update method

        public void vWAMDeliveryUpdate(int nID, int nOrderID, string sRecipient, int nWHSID, int nStatus) 
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            oDelivery.vWAMDeliveryUpdate(nID, nOrderID, sRecipient, nWHSID, nStatus);
        }

        #endregion

        #region Delete method

        public void vWAMDeliveryDelete(int nID, int nOrderID, string sRecipient, int nWHSID, int nStatus)
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            oDelivery.vWAMDeliveryDelete(nID);
        }

        #endregion

        #region Get DataTable

        /// <summary>
        /// Returns the data layer's table for one delivery ID unchanged.
        /// </summary>
        public DataTable dtWAMDeliveryGet(int nID)
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            return oDelivery.dtWAMDeliveryGet(nID);
        }
        public DataTable dtWAMDeliveryGetAll()
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            return oDelivery.dtWAMDeliveryGetAll();
        }
        /// <summary>
        /// The nullable criteria and the recipient string are forwarded unchanged, so any null
        /// reaches the data layer as is.
        /// </summary>
        public DataTable dtWAMDeliverySearch(int? nOrderID, string sRecipient, int? nWHSID, int? nStatus)
        {
            DAL.WMS.Delivery oDelivery = new DAL.WMS.Delivery();
            return oDelivery.dtWAMDeliverySearch(nOrderID, sRecipient, nWHSID, nStatus);
        }
        #endregion
    }

}
