/*
 * Manages storage boxes in WAM_BOXES and, in WAM_BOX_CAPACITY, how many envelopes of a type each
 * box may hold. Several methods act on one box ID or on a whole batch through sBoxOrBatch, so
 * inserting, reading and deleting can address a batch in one call.
 * ArchivingOrders.vPutOrderBoxInShelve sets a box's shelf, and the search reaches its warehouse
 * through shelf and cabinet.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class Boxes
    {
        private readonly DBHelper oDB = new DBHelper();

        // a batch given (not empty) stands for all its boxes, else the box of nID
        private const string sBoxOrBatch = "(ID = :ID OR BATCH_NO = NULLIF(:BATCH_NO, ''))";

        #region Boxes

        // nQuntity boxes of one batch; more than one are coded sCode-1, sCode-2, ...
        public void vBoxesInsert(string sCode, int nBoxType, string sBatchNO, DateTime dtCreationDate, string sCreatedBy, int nQuntity)
        {
            // generate_series(1, :QTY) yields no rows for 0 or less, so nothing is inserted. For
            // code "BX" and 3 it inserts BX-1, BX-2 and BX-3 in that order; for 1 it inserts just
            // BX.
            oDB.nExecute("INSERT INTO WAM_BOXES (CODE, BOX_TYPE, BATCH_NO, CREATION_DATE, CREATED_BY) " +
                "SELECT CASE WHEN :QTY = 1 THEN :CODE ELSE :CODE || '-' || G END, :BOX_TYPE, :BATCH_NO, :CREATION_DATE, :CREATED_BY " +
                "FROM generate_series(1, :QTY) G ORDER BY G",
                "CODE", sCode, "BOX_TYPE", nBoxType, "BATCH_NO", sBatchNO, "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy, "QTY", nQuntity);
        }

        public void vBoxesUpdate(int nID, string sCode, int nBoxType, string sBatchNO)
        {
            // CREATION_DATE, CREATED_BY and the shelf fields keep their values.
            oDB.nExecute("UPDATE WAM_BOXES SET CODE = :CODE, BOX_TYPE = :BOX_TYPE, BATCH_NO = :BATCH_NO WHERE ID = :ID",
                "ID", nID, "CODE", sCode, "BOX_TYPE", nBoxType, "BATCH_NO", sBatchNO);
        }

        public DataTable dtBoxesGet(int nID, string sBatchNo)
        {
            // NULLIF turns an empty batch into NULL, and BATCH_NO = NULL is never true, so ID 12
            // with an empty batch returns box 12 alone. A batch given adds all its boxes to any
            // box of that ID.
            return oDB.dtFill("SELECT * FROM WAM_BOXES WHERE " + sBoxOrBatch + " ORDER BY ID", "ID", nID, "BATCH_NO", sBatchNo);
        }

        public DataTable dtBoxesGetAll()
        {
            return oDB.dtFill("SELECT * FROM WAM_BOXES ORDER BY ID");
        }

        // the boxes not yet put on a shelf
        public DataTable dtBoxesDragGetAll()
        {
            return oDB.dtFill("SELECT * FROM WAM_BOXES WHERE SHELF_ID IS NULL ORDER BY ID");
        }

        // a null or empty filter matches all; the warehouse is the one of the box's shelf
        public DataTable dtBoxesSearch(string sCode, int? nBoxTypeID, int? nWH_ID)
        {
            // LIKE makes the code a case-sensitive substring match in which % and _ act as
            // wildcards. A box with no shelf has a NULL WHS_ID, so any warehouse filter excludes
            // it. The CASTs let a null filter be tested with IS NULL.
            return oDB.dtFill("SELECT B.*, S.CODE AS SHELF_CODE, C.WHS_ID FROM WAM_BOXES B LEFT JOIN WAM_CAB_SHELVES S ON S.ID = B.SHELF_ID " +
                "LEFT JOIN WAM_WHS_CABINETS C ON C.ID = S.CAB_ID WHERE (COALESCE(:CODE, '') = '' OR B.CODE LIKE '%' || :CODE || '%') " +
                "AND (CAST(:BOX_TYPE AS INTEGER) IS NULL OR B.BOX_TYPE = :BOX_TYPE) " +
                "AND (CAST(:WHS_ID AS INTEGER) IS NULL OR C.WHS_ID = :WHS_ID) ORDER BY B.ID",
                "CODE", sCode, "BOX_TYPE", nBoxTypeID, "WHS_ID", nWH_ID);
        }

        public void vBoxesDelete(int nID, string sBatchNo)
        {
            // Uses the same selector as dtBoxesGet, so a batch deletes all its boxes.
            oDB.nExecute("DELETE FROM WAM_BOXES WHERE " + sBoxOrBatch, "ID", nID, "BATCH_NO", sBatchNo);
        }

        #endregion

        #region Capacity

        // one row for the box, or for each box of the batch when one is given
        public void vBoxesCapacityInsert(int nBoxID, string sBatchNo, int nEnvelopTypeID,
            int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            // If the selector matches no box, nothing is inserted.
            oDB.nExecute("INSERT INTO WAM_BOX_CAPACITY (BOX_ID, ENVELOP_TYPE, ENVELOPS_ALLOWED, CREATION_DATE, CREATED_BY) " +
                "SELECT ID, :ENVELOP_TYPE, :ENVELOPS_ALLOWED, :CREATION_DATE, :CREATED_BY FROM WAM_BOXES WHERE " + sBoxOrBatch + " ORDER BY ID",
                "ID", nBoxID, "BATCH_NO", sBatchNo, "ENVELOP_TYPE", nEnvelopTypeID, "ENVELOPS_ALLOWED", nEnvelopsAllowed,
                "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        public void vBoxesCapacityUpdate(int nID, int nBoxID, int nEnvelopTypeID, int nEnvelopsAllowed, DateTime dtCreationDate, string sCreatedBy)
        {
            oDB.nExecute("UPDATE WAM_BOX_CAPACITY SET BOX_ID = :BOX_ID, ENVELOP_TYPE = :ENVELOP_TYPE, ENVELOPS_ALLOWED = :ENVELOPS_ALLOWED, " +
                "CREATION_DATE = :CREATION_DATE, CREATED_BY = :CREATED_BY WHERE ID = :ID",
                "ID", nID, "BOX_ID", nBoxID, "ENVELOP_TYPE", nEnvelopTypeID, "ENVELOPS_ALLOWED", nEnvelopsAllowed,
                "CREATION_DATE", dtCreationDate, "CREATED_BY", sCreatedBy);
        }

        // the capacity row of nID, or those of the boxes of the batch
        public DataTable dtBoxesCapacityGet(int nID, string sBatchNo)
        {
            // Here nID is a capacity row ID, not a box ID as in sBoxOrBatch; the JOIN drops
            // capacity rows whose box no longer exists.
            return oDB.dtFill("SELECT C.*, B.CODE AS BOX_CODE, B.BATCH_NO FROM WAM_BOX_CAPACITY C JOIN WAM_BOXES B ON B.ID = C.BOX_ID " +
                "WHERE C.ID = :ID OR B.BATCH_NO = NULLIF(:BATCH_NO, '') ORDER BY C.ID", "ID", nID, "BATCH_NO", sBatchNo);
        }

        public void vBoxesCapacityDelete(int nID, string sBatchNo)
        {
            // nID is a capacity row ID; a non-empty batch also deletes the capacities of all its
            // boxes.
            oDB.nExecute("DELETE FROM WAM_BOX_CAPACITY WHERE ID = :ID OR BOX_ID IN (SELECT ID FROM WAM_BOXES WHERE BATCH_NO = NULLIF(:BATCH_NO, ''))",
                "ID", nID, "BATCH_NO", sBatchNo);
        }

        public DataTable dtBoxesGetByBoxID(int nBoxID)
        {
            // Returns capacity rows, not the box itself, for the given box ID.
            return oDB.dtFill("SELECT * FROM WAM_BOX_CAPACITY WHERE BOX_ID = :BOX_ID ORDER BY ID", "BOX_ID", nBoxID);
        }

        #endregion
    }
}
