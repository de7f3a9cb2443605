/*
 * Reads and writes archiving orders in the WAM tables: the order row, detail rows that tie
 * documents, envelopes and boxes to it, and a WAM_ORDER_TRANS log of actions. UpdateOrderStatus
 * changes the status and logs it in one statement. ArchivingOrderTransactionInsert writes a log
 * row alone, with a date the caller gives. Boxes are shelved against an order, and the envelope
 * and box queries join the details back to their codes.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class ArchivingOrders
    {
        private readonly DBHelper oDB = new DBHelper();

        #region Orders

        public void ArchivingOrdersInsert(string sCode, DateTime dtOrderDate, string sInitiatorUser,
            string sNotes, int nStatus, int nWHSID, DateTime dtCreationDate)
        {
            oDB.nExecute("INSERT INTO WAM_ARCHIVING_ORDERS (CODE, ORDER_DATE, INITIATOR_USER, NOTES, STATUS, WHS_ID, CREATION_DATE) " +
                "VALUES (:CODE, :ORDER_DATE, :INITIATOR_USER, :NOTES, :STATUS, :WHS_ID, :CREATION_DATE)",
                "CODE", sCode, "ORDER_DATE", dtOrderDate, "INITIATOR_USER", sInitiatorUser, "NOTES", sNotes, "STATUS", nStatus,
                "WHS_ID", nWHSID, "CREATION_DATE", dtCreationDate);
        }

        public void ArchivingOrdersUpdate(int nID, string sCode, DateTime dtOrderDate, string sInitiatorUser,
            string sNotes, int nStatus, int nWHSID)
        {
            // CREATION_DATE is left as inserted.
            oDB.nExecute("UPDATE WAM_ARCHIVING_ORDERS SET CODE = :CODE, ORDER_DATE = :ORDER_DATE, INITIATOR_USER = :INITIATOR_USER, " +
                "NOTES = :NOTES, STATUS = :STATUS, WHS_ID = :WHS_ID WHERE ID = :ID",
                "ID", nID, "CODE", sCode, "ORDER_DATE", dtOrderDate, "INITIATOR_USER", sInitiatorUser, "NOTES", sNotes,
                "STATUS", nStatus, "WHS_ID", nWHSID);
        }

        // the new status, recorded with its user in the order's transactions
        public void UpdateOrderStatus(int nOrderID, int nStatus, string sUserName)
        {
            // Both writes happen together in a single statement. If no order has that ID, the CTE
            // returns nothing and no log row is written. ACTION holds the status number, and the
            // date is the server's now().
            oDB.nExecute("WITH O AS (UPDATE WAM_ARCHIVING_ORDERS SET STATUS = :STATUS WHERE ID = :ID RETURNING ID) " +
                "INSERT INTO WAM_ORDER_TRANS (ORDER_ID, USERNAME, ACTION, ACTION_DATE) SELECT ID, :USERNAME, :STATUS, now() FROM O",
                "ID", nOrderID, "STATUS", nStatus, "USERNAME", sUserName);
        }

        // the box is put on the shelf by the order, recorded with its user
        public void vPutOrderBoxInShelve(string sUserName, int nOrderID, int nBoxID, int nShelveID)
        {
            // Overwrites any earlier shelf and order of the box; once SHELF_ID is set, the box
            // drops out of Boxes.dtBoxesDragGetAll.
            oDB.nExecute("UPDATE WAM_BOXES SET SHELF_ID = :SHELF_ID, ORDER_ID = :ORDER_ID, SHELVED_BY = :USERNAME, SHELVED_DATE = now() WHERE ID = :ID",
                "ID", nBoxID, "SHELF_ID", nShelveID, "ORDER_ID", nOrderID, "USERNAME", sUserName);
        }

        public DataTable dtWAMArchivingOrdersGet(int nID)
        {
            // The LEFT JOIN keeps an order with no matching warehouse, with WAREHOUSE_NAME NULL.
            return oDB.dtFill("SELECT O.*, W.NAME AS WAREHOUSE_NAME FROM WAM_ARCHIVING_ORDERS O LEFT JOIN WAM_WAREHOUSES W ON W.ID = O.WHS_ID " +
                "WHERE O.ID = :ID", "ID", nID);
        }

        public void vWAMArchivingOrdersDelete(int nID)
        {
            // Deletes only the order row; this statement does not touch its detail or log rows.
            oDB.nExecute("DELETE FROM WAM_ARCHIVING_ORDERS WHERE ID = :ID", "ID", nID);
        }

        // the envelopes of the archived orders (status 4)
        public DataTable dtWAMEnvelopArchivingGetAll()
        {
            // DISTINCT lists an envelope once even when several detail rows, such as one per
            // document, name it; BOX_NO is NULL when the detail has no box.
            return oDB.dtFill("SELECT DISTINCT E.*, D.ORDER_ID, O.CODE AS ORDER_CODE, B.CODE AS BOX_NO FROM WAM_ORDER_DETAILS D " +
                "JOIN WAM_ENVELOPS E ON E.ID = D.ENVELOP_ID JOIN WAM_ARCHIVING_ORDERS O ON O.ID = D.ORDER_ID " +
                "LEFT JOIN WAM_BOXES B ON B.ID = D.BOX_ID WHERE O.STATUS = 4 ORDER BY E.ID");
        }

        #endregion

        #region Details

        public void ArchivingOrdersDetailsInsert(int nOrderID, int? nDocumentID, int? nEnvelopID, int? nBoxID, string sCreatedBy, DateTime dtCreationDate)
        {
            // Each of the three links may be null; the CASTs give those parameters an integer type
            // so a null is stored as a NULL column.
            oDB.nExecute("INSERT INTO WAM_ORDER_DETAILS (ORDER_ID, DOCUMENT_ID, ENVELOP_ID, BOX_ID, CREATED_BY, CREATION_DATE) " +
                "VALUES (:ORDER_ID, CAST(:DOCUMENT_ID AS INTEGER), CAST(:ENVELOP_ID AS INTEGER), CAST(:BOX_ID AS INTEGER), :CREATED_BY, :CREATION_DATE)",
                "ORDER_ID", nOrderID, "DOCUMENT_ID", nDocumentID, "ENVELOP_ID", nEnvelopID, "BOX_ID", nBoxID,
                "CREATED_BY", sCreatedBy, "CREATION_DATE", dtCreationDate);
        }

        public void ArchivingOrdersDetailsDelete(int nOrderID)
        {
            // Removes all detail rows of the order at once.
            oDB.nExecute("DELETE FROM WAM_ORDER_DETAILS WHERE ORDER_ID = :ORDER_ID", "ORDER_ID", nOrderID);
        }

        public DataTable ArchivingOrdersDetailsSelect(int nOrderID)
        {
            // LEFT JOINs keep a detail that lacks a document, envelope or box, with that code
            // NULL.
            return oDB.dtFill("SELECT D.*, P.CODE AS DOCUMENT_NO, E.CODE AS ENVELOP_NO, B.CODE AS BOX_NO FROM WAM_ORDER_DETAILS D " +
                "LEFT JOIN WAM_DOCUMENTS P ON P.ID = D.DOCUMENT_ID LEFT JOIN WAM_ENVELOPS E ON E.ID = D.ENVELOP_ID " +
                "LEFT JOIN WAM_BOXES B ON B.ID = D.BOX_ID WHERE D.ORDER_ID = :ORDER_ID ORDER BY D.ID", "ORDER_ID", nOrderID);
        }

        public DataTable dtArchivingOrderOrderBoxs(int nOrderID)
        {
            // The IN subquery lists a box once even if several details of the order name it.
            return oDB.dtFill("SELECT B.*, S.CODE AS SHELF_CODE FROM WAM_BOXES B LEFT JOIN WAM_CAB_SHELVES S ON S.ID = B.SHELF_ID " +
                "WHERE B.ID IN (SELECT BOX_ID FROM WAM_ORDER_DETAILS WHERE ORDER_ID = :ORDER_ID) ORDER BY B.ID", "ORDER_ID", nOrderID);
        }

        #endregion

        #region Archiving Transactions

        public void ArchivingOrderTransactionInsert(int Order_ID, string UserName, int Action, DateTime ActionDate)
        {
            // Unlike UpdateOrderStatus, this leaves the order status unchanged and takes
            // ACTION_DATE from the caller.
            oDB.nExecute("INSERT INTO WAM_ORDER_TRANS (ORDER_ID, USERNAME, ACTION, ACTION_DATE) VALUES (:ORDER_ID, :USERNAME, :ACTION, :ACTION_DATE)",
                "ORDER_ID", Order_ID, "USERNAME", UserName, "ACTION", Action, "ACTION_DATE", ActionDate);
        }

        public DataTable ArchivingOrderTransactionsSelect(int nOrderID)
        {
            return oDB.dtFill("SELECT * FROM WAM_ORDER_TRANS WHERE ORDER_ID = :ORDER_ID ORDER BY ID", "ORDER_ID", nOrderID);
        }

        #endregion
    }
}
