/*
 * Wraps DAL.WMS.Documents for document records, their status history and their link to an archive
 * entry. Each method makes a new data-layer object and forwards its arguments. The only change
 * made here is casting a DocumentStatus to int before a transaction is stored. The nested
 * DocumentStatus enum therefore fixes the numbers written to history, so renumbering its members
 * changes what stored history rows mean.
 */
using System;
using DAL.WMS;
using System.Data;
using DAL;


namespace BLL.WMS
{
    public class Document
    {
        #region Insert Method

        // insert record, pass the variable which you want to insert in record
        public void vWAMDocumentsInsert(string sCode, int nPaperTypeID, int nNOofPapers, 
            DateTime dtCreationDate, string sCreatedBy)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            oDocuments.vWAMDocumentsInsert(sCode, nPaperTypeID , nNOofPapers ,
             dtCreationDate, sCreatedBy);
        }

        #endregion

        #region create update method

        public void vWAMDocumentsUpdate(int nID, string sCode, int nPaperTypeID, int nNOofPapers )
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            oDocuments.vWAMDocumentsUpdate(nID, sCode, nPaperTypeID , nNOofPapers);
        }

        #endregion

        #region Delete method

        public void vWAMDocumentsDelete(int nID)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            oDocuments.vWAMDocumentsDelete(nID);
        }

        #endregion

        #region Get DataTable

        public DataTable dtWAMDocumentsGet(int nID)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            return oDocuments.dtWAMDocumentsGet(nID);
        }
        /// <summary>
        /// The flag is forwarded unchanged; what it selects is left to the data layer.
        /// </summary>
        public DataTable dtWAMDocumentsGetAll(bool bNotUsed)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            return oDocuments.dtWAMDocumentsGetAll(bNotUsed);
        }
        public DataTable dtWAMDocumentsSearch(string sCode, int? nPaperTypeID)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            return oDocuments.dtWAMDocumentsSearch(sCode, nPaperTypeID);
        }

        /// <summary>
        /// Creates the data-layer object inline and forwards all four criteria, passing a null
        /// envelope type on as null.
        /// </summary>
        public DataTable dtGetDocuments(int? nEnvelopType, string sEnvelopNo, string sBoxNo, string sDocumentNo)
        {
            return new DAL.WMS.Documents().dtWAMGetDocuments(nEnvelopType, sEnvelopNo, sBoxNo, sDocumentNo);
        }

        #endregion

        /// <summary>
        /// The status is cast to its int value before storing; for example DocumentStatus.CheckOut
        /// is sent as 3.
        /// </summary>
        public void vWAMInsertDocumentTransaction(int nDocumentID, DocumentStatus oDocumentStatus, 
            DateTime dtCreationDate, string sCreatedBy, string sComments)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            oDocuments.vWAMInsertDocumentTransaction(nDocumentID, (int)oDocumentStatus, dtCreationDate, sCreatedBy,sComments);
        }

        public DataTable dtGetDocumentHistory(int nDocumentID)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            return oDocuments.dtGetDocumentHistory(nDocumentID);
        }

        /// <summary>
        /// Links a document ID to an archive ID by passing both to the data layer.
        /// </summary>
        public void vLinkWithDMS(int nDocumentID, int nArchiveID)
        {
            DAL.WMS.Documents oDocuments = new DAL.WMS.Documents();
            oDocuments.vLinkWithDMS(nDocumentID, nArchiveID);
        }

        /// <summary>
        /// These explicit values are what transactions store, so new members need new numbers
        /// rather than shifting the existing ones.
        /// </summary>
        public enum DocumentStatus
        {
            Created = 0,
            Archived = 1,
            CheckIn = 2, 
            CheckOut = 3,
            Destroy = 4
        }
    }

}
