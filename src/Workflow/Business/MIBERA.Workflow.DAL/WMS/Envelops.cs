/*
 * Manages envelopes in WAM_ENVELOPS and, in WAM_ENVELOP_CAPACITY, how many papers of a type each
 * may hold. Like Boxes, it uses a selector, sEnvelopOrBatch, so insert, read and delete can act on
 * one envelope ID or a whole batch. Where an envelope sits is not stored here; the search finds
 * its box and warehouse through archiving order details, the box's shelf and the shelf's cabinet.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class Envelops
    {
        private readonly DBHelper oDB = new DBHelper();

        // a batch given (not empty) stands for all its envelopes, else the envelope of nID
        private const string sEnvelopOrBatch = "(ID = :ID OR BATCH_NO = NULLIF(:BATCH_NO, ''))";

        #region Envelops

        // nQuntity envelopes of one batch; more than one are coded sCode-1, sCode-2, ...
        public void vEnvelopsInsert(string sCode, int nEnvelopType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy, int nQuntity)
        {
            // Zero or a negative quantity inserts nothing. For code "EN" and 3 it inserts EN-1,
            // EN-2 and EN-3; for 1 it inserts just EN.
            oDB.nExecute("INSERT INTO WAM_ENVELOPS (CODE, ENVELOP_TYPE, BATCH_NO, CREATION_DATE, CREATED_BY) " +
                "SELECT CASE WHEN :QTY = 1 THEN :CODE ELSE :CODE || '-' || G END, :ENVELOP_TYPE, :BATCH_NO, :CREATION_DATE, :CREATED_BY " +
                "FROM generate_series(1, :QTY) G ORDER BY G",
                "CODE", sCode, "ENVELOP_TYPE", nEnvelopType, "BATCH_NO", sBatchNO, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy, "QTY", nQuntity);
        }

        public void vEnvelopsUpdate(int nID, string sCode, int nEnvelopType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy)
        {
            // Unlike vBoxesUpdate, this also rewrites CREATION_DATE and CREATED_BY.
            oDB.nExecute("UPDATE WAM_ENVELOPS SET CODE = :CODE, ENVELOP_TYPE = :ENVELOP_TYPE, BATCH_NO = :BATCH_NO, " +
                "CREATION_DATE = :CREATION_DATE, CREATED_BY = :CREATED_BY WHERE ID = :ID",
                "ID", nID, "CODE", sCode, "ENVELOP_TYPE", nEnvelopType, "BATCH_NO", sBatchNO, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public DataTable dtEnvelopsGet(int nID, string sBatchNo)
        {
            // A non-empty batch returns every envelope in it plus any with that ID; an empty or
            // null batch returns the ID alone.
            return oDB.dtFill("SELECT * FROM WAM_ENVELOPS WHERE " + sEnvelopOrBatch + " ORDER BY ID", "ID", nID, "BATCH_NO", sBatchNo);
        }

        public DataTable dtEnvelopsGetAll()
        {
            return oDB.dtFill("SELECT * FROM WAM_ENVELOPS ORDER BY ID");
        }

        // a null or empty filter matches all; the box is the one an archiving order packs the envelope in
        public DataTable dtEnvelopsSearch(string sCode, int? nEnvelopType, int? nWH_ID, string sBoxNo)
        {
            // AND binds tighter than OR, so with no warehouse and no box every envelope passes
            // that test. Otherwise a detail row must tie the envelope to a box with that code and,
            // through shelf and cabinet, in that warehouse. An envelope never packed in a box then
            // fails. The code filter matches case-sensitively through LIKE.
            return oDB.dtFill("SELECT * FROM WAM_ENVELOPS E WHERE (COALESCE(:CODE, '') = '' OR E.CODE LIKE '%' || :CODE || '%') " +
                "AND (CAST(:ENVELOP_TYPE AS INTEGER) IS NULL OR E.ENVELOP_TYPE = :ENVELOP_TYPE) " +
                "AND (CAST(:WHS_ID AS INTEGER) IS NULL AND COALESCE(:BOX_NO, '') = '' OR EXISTS (SELECT 1 FROM WAM_ORDER_DETAILS D " +
                "JOIN WAM_BOXES B ON B.ID = D.BOX_ID LEFT JOIN WAM_CAB_SHELVES S ON S.ID = B.SHELF_ID LEFT JOIN WAM_WHS_CABINETS C ON C.ID = S.CAB_ID " +
                "WHERE D.ENVELOP_ID = E.ID AND (COALESCE(:BOX_NO, '') = '' OR B.CODE = :BOX_NO) " +
                "AND (CAST(:WHS_ID AS INTEGER) IS NULL OR C.WHS_ID = :WHS_ID))) ORDER BY E.ID",
                "CODE", sCode, "ENVELOP_TYPE", nEnvelopType, "WHS_ID", nWH_ID, "BOX_NO", sBoxNo);
        }

        public void vEnvelopsDelete(int nID, string sBatchNo)
        {
            // A batch deletes all its envelopes in one statement.
            oDB.nExecute("DELETE FROM WAM_ENVELOPS WHERE " + sEnvelopOrBatch, "ID", nID, "BATCH_NO", sBatchNo);
        }

        #endregion

        #region Capacity

        // one row for the envelope, or for each envelope of the batch when one is given
        public void vEnvelopsCapacityInsert(int nEnvelopID, string sBatchNo, int nPaperTypeID,
            int nPapersAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            // No row is inserted when the selector matches no envelope.
            oDB.nExecute("INSERT INTO WAM_ENVELOP_CAPACITY (ENVELOP_ID, PAPER_TYPE, PAPERS_ALLOWED, CREATION_DATE, CREATED_BY) " +
                "SELECT ID, :PAPER_TYPE, :PAPERS_ALLOWED, :CREATION_DATE, :CREATED_BY FROM WAM_ENVELOPS WHERE " + sEnvelopOrBatch + " ORDER BY ID",
                "ID", nEnvelopID, "BATCH_NO", sBatchNo, "PAPER_TYPE", nPaperTypeID, "PAPERS_ALLOWED", nPapersAllowed,
                "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vEnvelopsCapacityUpdate(int nID, int nEnvelopID, int nPaperTypeID, int nPapersAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("UPDATE WAM_ENVELOP_CAPACITY SET ENVELOP_ID = :ENVELOP_ID, PAPER_TYPE = :PAPER_TYPE, PAPERS_ALLOWED = :PAPERS_ALLOWED, " +
                "CREATION_DATE = :CREATION_DATE, CREATED_BY = :CREATED_BY WHERE ID = :ID",
                "ID", nID, "ENVELOP_ID", nEnvelopID, "PAPER_TYPE", nPaperTypeID, "PAPERS_ALLOWED", nPapersAllowed,
                "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public DataTable dtEnvelopsCapacityGet(int nID)
        {
            // nID is the capacity row ID.
            return oDB.dtFill("SELECT * FROM WAM_ENVELOP_CAPACITY WHERE ID = :ID", "ID", nID);
        }

        // the capacities of the envelope, or of every envelope of the batch when one is given
        public DataTable dtEnvelopsCapacityGetByEnvelopID(int nID, string sBatch_NO)
        {
            // Here nID is an envelope ID, whereas the matching Boxes method takes a capacity row
            // ID; the JOIN adds each envelope's code and batch.
            return oDB.dtFill("SELECT C.*, E.CODE AS ENVELOP_CODE, E.BATCH_NO FROM WAM_ENVELOP_CAPACITY C JOIN WAM_ENVELOPS E ON E.ID = C.ENVELOP_ID " +
                "WHERE E.ID = :ID OR E.BATCH_NO = NULLIF(:BATCH_NO, '') ORDER BY C.ID", "ID", nID, "BATCH_NO", sBatch_NO);
        }

        // the capacity row of nID, or those of the envelopes of the batch
        public void vEnvelopsCapacityDelete(int nID, string sBatch_NO)
        {
            // nID is a capacity row ID, not the envelope ID that vEnvelopsCapacityInsert takes; an
            // empty batch deletes only that row.
            oDB.nExecute("DELETE FROM WAM_ENVELOP_CAPACITY WHERE ID = :ID OR ENVELOP_ID IN (SELECT ID FROM WAM_ENVELOPS WHERE BATCH_NO = NULLIF(:BATCH_NO, ''))",
                "ID", nID, "BATCH_NO", sBatch_NO);
        }

        public DataTable dtEnvelopsGetCapcityByEnvID(int nEnvID)
        {
            // Returns the same rows as dtEnvelopsCapacityGetByEnvelopID for one envelope, without
            // the joined code and batch.
            return oDB.dtFill("SELECT * FROM WAM_ENVELOP_CAPACITY WHERE ENVELOP_ID = :ENVELOP_ID ORDER BY ID", "ENVELOP_ID", nEnvID);
        }

        #endregion
    }
}
