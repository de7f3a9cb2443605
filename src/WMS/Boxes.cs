/*
 * Thin business wrapper over DAL.WMS.Boxes for boxes and for how many envelopes of each type a box
 * allows. Each method creates a new data-layer object, forwards its arguments in the same order
 * and returns any result unchanged, so no state survives between calls. Several calls take both an
 * ID and a batch number, and both go to the data layer together.
 */
using System;
using DAL.WMS;
using System.Data;
using DAL;


namespace BLL.WMS
{
    public class Boxes
    {
        #region Insert Methods

        // insert record, pass the variable which you want to insert in record
        public void vBoxesInsert(string sCode,int nBoxType,string sBatchNO,DateTime dtCreationDate,string sCreatedBy,int nQuntity)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesInsert(sCode, nBoxType, sBatchNO, dtCreationDate, sCreatedBy, nQuntity);
        }

        #endregion

        #region create update method

        /// <summary>
        /// Only code, type and batch number are sent for the given ID; creation fields are not part
        /// of this update.
        /// </summary>
        public void vBoxesUpdate(int nID, string sCode, int nBoxType, string sBatchNO)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesUpdate(nID, sCode, nBoxType, sBatchNO);
        }

        #endregion

        #region Get DataTable

        public DataTable dtBoxesGet(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            return oBox.dtBoxesGet(nID, sBatchNo);
        }
        public DataTable dtBoxesGetAll()
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            return oBox.dtBoxesGetAll();
        }
        // GetBoxes for drag and drop
        public DataTable dtBoxesDragGetAll()
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            return oBox.dtBoxesDragGetAll();
        }
        /// <summary>
        /// Nullable box type and warehouse ID are forwarded as null when the caller has none.
        /// </summary>
        public DataTable dtBoxesSearch(string sCode, int ? nBoxTypeID, int ? nWH_ID)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            return oBox.dtBoxesSearch(sCode, nBoxTypeID, nWH_ID );
        }
        #endregion

        #region Delete method

        /// <summary>
        /// Both the ID and the batch number are forwarded, so the caller must supply the batch
        /// number that belongs to the box.
        /// </summary>
        public void vBoxesDelete(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesDelete(nID, sBatchNo);
        }

        #endregion

        #region Capacity
        /// <summary>
        /// Records how many envelopes of one envelope type a box allows; the count is not validated
        /// here.
        /// </summary>
        public void vBoxesCapacityInsert(int nBoxID, string sBatchNo, int nEnvelopTypeID,
            int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesCapacityInsert(nBoxID, sBatchNo, nEnvelopTypeID, nEnvelopsAllowed, dtCreationDate, sCreatedBy);
        }

        public void vBoxesCapacityUpdate(int nID, int nBoxID, int nEnvelopTypeID, int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesCapacityUpdate(nID, nBoxID, nEnvelopTypeID, nEnvelopsAllowed, dtCreationDate, sCreatedBy);
        }

        public DataTable dtBoxesCapacityGet(int nID, string sBatchNo)
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            return oBox.dtBoxesCapacityGet(nID, sBatchNo);
        }

        public void vBoxesCapacityDelete(int nID, string sBatchNo )
        {
            DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
            oBox.vBoxesCapacityDelete(nID, sBatchNo);
        }

         /// <summary>
         /// Unlike dtBoxesCapacityGet, this takes only a box ID and no batch number.
         /// </summary>
         public DataTable dtBoxesGetByBoxID(int  nBoxID)
        {
             DAL.WMS.Boxes oBox = new DAL.WMS.Boxes();
             return  oBox.dtBoxesGetByBoxID(nBoxID);
        }

         #endregion
    }

}
