/*
 * Manages paper documents in WAM_DOCUMENTS, a status history for each in WAM_DOCUMENT_TRANS, and
 * the DMS archive ID linked to a document. A document's envelope and box come only from
 * WAM_ORDER_DETAILS rows written by archiving orders, which both dtWAMDocumentsGetAll and
 * dtWAMGetDocuments read.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class Documents
    {
        private readonly DBHelper oDB = new DBHelper();

        #region Documents

        public void vWAMDocumentsInsert(string sCode, int nPaperTypeID, int nNOofPapers, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("INSERT INTO WAM_DOCUMENTS (CODE, PAPER_TYPE, NO_OF_PAPERS, CREATION_DATE, CREATED_BY) " +
                "VALUES (:CODE, :PAPER_TYPE, :NO_OF_PAPERS, :CREATION_DATE, :CREATED_BY)",
                "CODE", sCode, "PAPER_TYPE", nPaperTypeID, "NO_OF_PAPERS", nNOofPapers, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vWAMDocumentsUpdate(int nID, string sCode, int nPaperTypeID, int nNOofPapers)
        {
            // CREATION_DATE, CREATED_BY and ARCHIVE_ID keep their values.
            oDB.nExecute("UPDATE WAM_DOCUMENTS SET CODE = :CODE, PAPER_TYPE = :PAPER_TYPE, NO_OF_PAPERS = :NO_OF_PAPERS WHERE ID = :ID",
                "ID", nID, "CODE", sCode, "PAPER_TYPE", nPaperTypeID, "NO_OF_PAPERS", nNOofPapers);
        }

        public void vWAMDocumentsDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_DOCUMENTS WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWAMDocumentsGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_DOCUMENTS WHERE ID = :ID", "ID", nID);
        }

        // bNotUsed: only the documents that are in no archiving order
        public DataTable dtWAMDocumentsGetAll(bool bNotUsed)
        {
            // NOT binds tighter than OR. With false, the first term is true and all documents
            // return; with true, only the NOT EXISTS test remains.
            return oDB.dtFill("SELECT * FROM WAM_DOCUMENTS D WHERE NOT :NOT_USED OR NOT EXISTS " +
                "(SELECT 1 FROM WAM_ORDER_DETAILS O WHERE O.DOCUMENT_ID = D.ID) ORDER BY D.ID", "NOT_USED", bNotUsed);
        }

        public DataTable dtWAMDocumentsSearch(string sCode, int? nPaperTypeID)
        {
            // The code is a case-sensitive substring match through LIKE and the paper type an
            // exact one; a null or empty filter is skipped.
            return oDB.dtFill("SELECT * FROM WAM_DOCUMENTS WHERE (COALESCE(:CODE, '') = '' OR CODE LIKE '%' || :CODE || '%') " +
                "AND (CAST(:PAPER_TYPE AS INTEGER) IS NULL OR PAPER_TYPE = :PAPER_TYPE) ORDER BY ID",
                "CODE", sCode, "PAPER_TYPE", nPaperTypeID);
        }

        // with the envelope and box an archiving order packs them in; a null or empty filter matches all
        public DataTable dtWAMGetDocuments(int? nEnvelopType, string sEnvelopNo, string sBoxNo, string sDocumentNo)
        {
            // Codes must match exactly, unlike in the LIKE searches. A document in several detail
            // rows appears once per row. A document in no order has a NULL envelope and box, so
            // any envelope or box filter drops it.
            return oDB.dtFill("SELECT D.*, O.ORDER_ID, E.CODE AS ENVELOP_NO, E.ENVELOP_TYPE, B.CODE AS BOX_NO FROM WAM_DOCUMENTS D " +
                "LEFT JOIN WAM_ORDER_DETAILS O ON O.DOCUMENT_ID = D.ID LEFT JOIN WAM_ENVELOPS E ON E.ID = O.ENVELOP_ID " +
                "LEFT JOIN WAM_BOXES B ON B.ID = O.BOX_ID WHERE (CAST(:ENVELOP_TYPE AS INTEGER) IS NULL OR E.ENVELOP_TYPE = :ENVELOP_TYPE) " +
                "AND (COALESCE(:ENVELOP_NO, '') = '' OR E.CODE = :ENVELOP_NO) AND (COALESCE(:BOX_NO, '') = '' OR B.CODE = :BOX_NO) " +
                "AND (COALESCE(:DOCUMENT_NO, '') = '' OR D.CODE = :DOCUMENT_NO) ORDER BY D.ID",
                "ENVELOP_TYPE", nEnvelopType, "ENVELOP_NO", sEnvelopNo, "BOX_NO", sBoxNo, "DOCUMENT_NO", sDocumentNo);
        }

        #endregion

        #region Transactions

        public void vWAMInsertDocumentTransaction(int nDocumentID, int nDocumentStatus, DateTime dtCreationDate, string sCreatedBy, string sComments)
        {
            // Appends a history row; the document's own columns are not changed.
            oDB.nExecute("INSERT INTO WAM_DOCUMENT_TRANS (DOCUMENT_ID, STATUS, CREATION_DATE, CREATED_BY, COMMENTS) " +
                "VALUES (:DOCUMENT_ID, :STATUS, :CREATION_DATE, :CREATED_BY, :COMMENTS)",
                "DOCUMENT_ID", nDocumentID, "STATUS", nDocumentStatus, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy, "COMMENTS", sComments);
        }

        public DataTable dtGetDocumentHistory(int nDocumentID)
        {
            // Rows with the same CREATION_DATE are ordered by ID.
            return oDB.dtFill("SELECT * FROM WAM_DOCUMENT_TRANS WHERE DOCUMENT_ID = :DOCUMENT_ID ORDER BY CREATION_DATE, ID", "DOCUMENT_ID", nDocumentID);
        }

        // the DMS archive that holds the document's scan
        public void vLinkWithDMS(int nDocumentID, int nArchiveID)
        {
            // Overwrites any archive ID linked before.
            oDB.nExecute("UPDATE WAM_DOCUMENTS SET ARCHIVE_ID = :ARCHIVE_ID WHERE ID = :ID", "ID", nDocumentID, "ARCHIVE_ID", nArchiveID);
        }

        #endregion
    }
}
