/*
 * Business wrapper over DAL.WMS.Envelops for envelopes and for how many papers of each type they
 * allow. Each call builds a fresh data-layer object, forwards the arguments in order and returns
 * any table untouched, so nothing is cached. Envelope records take an ID together with a batch
 * number. Capacity reads come in three forms: by capacity ID, by envelope ID with batch number,
 * and by envelope ID alone.
 */
using System;
using DAL.WMS;
using System.Data;

namespace BLL.WMS
{
    public class Envelops
    {
        #region Insert Methods

        // insert record, pass the variable which you want to insert in record
        public void vEnvelopsInsert(string sCode, int nEnvelopType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy, int nQuntity)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsInsert(sCode, nEnvelopType, sBatchNO, dtCreationDate, sCreatedBy, nQuntity);
        }

        #endregion

        #region create update method

        /// <summary>
        /// Unlike the box update, this one also sends the creation date and creator along with the
        /// new values.
        /// </summary>
        public void vEnvelopsUpdate(int nID, string sCode, int nEnvelopType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsUpdate(nID, sCode, nEnvelopType, sBatchNO, dtCreationDate, sCreatedBy);
        }

        #endregion

        #region Get DataTable

        public DataTable dtEnvelopsGet(int nID, string sBatchNo)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            return oEnvelops.dtEnvelopsGet(nID, sBatchNo);
        }
        public DataTable dtEnvelopsGetAll()
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            return oEnvelops.dtEnvelopsGetAll();
        }
        /// <summary>
        /// Nullable type and warehouse IDs reach the data layer as null when not supplied, and
        /// sBoxNo is forwarded alongside them.
        /// </summary>
        public DataTable dtEnvelopsSearch(string sCode, int ? nEnvelopType, int ? nWH_ID, string sBoxNo)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            return oEnvelops.dtEnvelopsSearch(sCode, nEnvelopType, nWH_ID, sBoxNo);
        }
        #endregion

        #region Delete method

        public void vEnvelopsDelete(int nID, string sBatchNo)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsDelete(nID, sBatchNo);
        }

        #endregion

        #region Capacity
        /// <summary>
        /// Stores how many papers of one paper type an envelope allows, tied to the envelope ID and
        /// batch number.
        /// </summary>
        public void vEnvelopsCapacityInsert(int nEnvelopID, string sBatchNo, int nPaperTypeID,
            int nPapersAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsCapacityInsert(nEnvelopID, sBatchNo, nPaperTypeID, nPapersAllowed, dtCreationDate, sCreatedBy);
        }

        public void vEnvelopsCapacityUpdate(int nID, int nEnvelopID, int nPaperTypeID, int nPapersAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsCapacityUpdate(nID, nEnvelopID, nPaperTypeID, nPapersAllowed, dtCreationDate, sCreatedBy);
        }

        /// <summary>
        /// Takes a single ID and no batch number, unlike dtEnvelopsCapacityGetByEnvelopID below.
        /// </summary>
        public DataTable dtEnvelopsCapacityGet(int nID)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            return oEnvelops.dtEnvelopsCapacityGet(nID );
        }

        public DataTable dtEnvelopsCapacityGetByEnvelopID(int nID, string sBatch_NO)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            return oEnvelops.dtEnvelopsCapacityGetByEnvelopID(nID, sBatch_NO );
        }

        public void vEnvelopsCapacityDelete(int nID, string sBatch_NO)
        {
            DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
            oEnvelops.vEnvelopsCapacityDelete(nID, sBatch_NO);
        }


        /// <summary>
        /// Reads capacity by envelope ID alone through the data layer's
        /// dtEnvelopsGetCapcityByEnvID.
        /// </summary>
        public DataTable dtEnvelopsGetCapcityByEnvID(int nEnvID)
        {
             DAL.WMS.Envelops oEnvelops = new DAL.WMS.Envelops();
             return  oEnvelops.dtEnvelopsGetCapcityByEnvID(nEnvID);
        }
        #endregion
    }
}
