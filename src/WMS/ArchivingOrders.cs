/*
 * Passes archiving-order, order-detail and order-transaction requests straight on to
 * DAL.WMS.ArchivingOrders and adds no checks of its own. Every method builds a new data-layer
 * object, makes one call and drops it, so no state is held between calls. The four status methods
 * differ only in the fixed status number they pass to UpdateOrderStatus: 1 for PackageOrder, 2 for
 * DispatchOrder, 3 for DeliveredOrder and 4 for ArchivedOrder.
 */
using System;
using DAL.WMS;
using System.Data;
using DAL;


namespace BLL.WMS
{
    public class ArchivingOrders
    {
        #region Insert Methods

        /// <summary>
        /// The creation date comes from the caller rather than the clock, so the caller decides
        /// what is recorded.
        /// </summary>
        public void ArchivingOrdersInsert(string  sCode, DateTime dtOrderDate, string sInitiatorUser, 
            string sNotes, int  nStatus, int nWHSID, DateTime dtCreationDate )
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.ArchivingOrdersInsert(sCode, dtOrderDate, sInitiatorUser,
                sNotes, nStatus, nWHSID, dtCreationDate );
        
        }

        #endregion

        #region create update method

        /// <summary>
        /// Takes no creation date, so only the order ID and the listed descriptive fields are sent
        /// to the data layer.
        /// </summary>
        public void ArchivingOrdersUpdate(int nID, string sCode, DateTime  dtOrderDate, string  sInitiatorUser, 
            string  sNotes, int  nStatus,  int  nWHSID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.ArchivingOrdersUpdate(nID, sCode, dtOrderDate, sInitiatorUser, 
                sNotes, nStatus, nWHSID);
            
        }

        #endregion

        #region edit statuses
        
        /// <summary>
        /// Writes status 2 with the acting user name; for example DispatchOrder(15, "u") sends (15,
        /// 2, "u") to UpdateOrderStatus.
        /// </summary>
        public void DispatchOrder(int  nOrderID, string sUserName)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.UpdateOrderStatus(nOrderID, 2, sUserName);
        }

        public void ArchivedOrder(int nOrderID, string sUserName)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.UpdateOrderStatus(nOrderID, 4, sUserName);
        }

        /// <summary>
        /// Sets no status number here; the user name comes first, followed by the order, box and
        /// shelf IDs, in the same order the data-layer call takes them.
        /// </summary>
        public void vPutOrderBoxInShelve(string sUserName, int nOrderID, int nBoxID, int nShelveID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            
            oArchivingOrder.vPutOrderBoxInShelve(sUserName, nOrderID, nBoxID,nShelveID);
        }

        public void DeliveredOrder(int nOrderID, string sUserName)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.UpdateOrderStatus(nOrderID, 3, sUserName);
        }

        public void PackageOrder(int nOrderID, string sUserName)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.UpdateOrderStatus(nOrderID, 1, sUserName);
        }

        #endregion

        #region Get DataTable

        /// <summary>
        /// The table for the given order ID is returned unchanged from the data layer.
        /// </summary>
        public DataTable dtWAMArchivingOrdersGet(int nID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            return oArchivingOrder.dtWAMArchivingOrdersGet(nID);
        }

        #endregion

        #region Delete method

        // delete a record
        public void vWAMArchivingOrdersDelete(int nID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.vWAMArchivingOrdersDelete(nID);
        }

        #endregion

        #region Envelope Archived

        public DataTable dtWAMEnvelopArchivingGetALL()
        {
            DAL.WMS.ArchivingOrders oEnvelopArchiving = new DAL.WMS.ArchivingOrders();
            return oEnvelopArchiving.dtWAMEnvelopArchivingGetAll();
        }

        #endregion

        /// <summary>
        /// Document, envelope and box IDs are nullable and passed on unchanged, so a caller need
        /// not supply all three.
        /// </summary>
        public void ArchivingOrdersDetailsInsert(int nOrderID, int? nDocumentID, int? nEnvelopID, int ? nBoxID,string sCreatedBy, DateTime dtCreationDate)
        {
            DAL.WMS.ArchivingOrders oArchivingOrders = new DAL.WMS.ArchivingOrders();

            oArchivingOrders.ArchivingOrdersDetailsInsert(nOrderID, nDocumentID, nEnvelopID, nBoxID, sCreatedBy, dtCreationDate);
        }

        /// <summary>
        /// Keyed by order ID, not by a detail row ID.
        /// </summary>
        public void ArchivingOrdersDetailsDelete(int nOrderID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrders = new DAL.WMS.ArchivingOrders();

            oArchivingOrders.ArchivingOrdersDetailsDelete(nOrderID);
        }

        public DataTable ArchivingOrdersDetailsSelect(int nOrderID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrders = new DAL.WMS.ArchivingOrders();

            return oArchivingOrders.ArchivingOrdersDetailsSelect(nOrderID);
        }

        #region Archiving Transactions

        public DataTable dtWAMArchivingGetOrderTransactions(int nOrderID)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            return oArchivingOrder.ArchivingOrderTransactionsSelect(nOrderID);
        }

        /// <summary>
        /// Despite the dt prefix this returns nothing; it records one transaction row with the
        /// caller's action code and action date.
        /// </summary>
        public void dtWAMArchivingInsertOrderTransaction(int Order_ID, string UserName, int Action, DateTime ActionDate)
        {
            DAL.WMS.ArchivingOrders oArchivingOrder = new DAL.WMS.ArchivingOrders();
            oArchivingOrder.ArchivingOrderTransactionInsert(Order_ID, UserName, Action, ActionDate);
        }

        #endregion



        /// <summary>
        /// Reads the boxes linked to the given order through the data layer's
        /// dtArchivingOrderOrderBoxs.
        /// </summary>
        public DataTable ArchivingOrderOrderBoxs (int nOrderID)
        {
            DAL.WMS.ArchivingOrders oOrdersDAL = new DAL.WMS.ArchivingOrders();

            return oOrdersDAL.dtArchivingOrderOrderBoxs(nOrderID);        
        }
        
    }
}
