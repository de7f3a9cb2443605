/*
 * Keeps WAM_DELIVERY rows, each naming an archiving order, a recipient, a warehouse and a status
 * number, with insert, update, delete, lookup and a filtered search.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL;

namespace DAL.WMS
{
    public class Delivery
    {
        private readonly DBHelper oDB = new DBHelper();

        public void vWAMDeliveryInsert(int nOrderID, string sRecipient, int nWHSID, int nStatus)
        {
            oDB.nExecute("INSERT INTO WAM_DELIVERY (ORDER_ID, RECIPIENT, WHS_ID, STATUS) VALUES (:ORDER_ID, :RECIPIENT, :WHS_ID, :STATUS)",
                "ORDER_ID", nOrderID, "RECIPIENT", sRecipient, "WHS_ID", nWHSID, "STATUS", nStatus);
        }

        public void vWAMDeliveryUpdate(int nID, int nOrderID, string sRecipient, int nWHSID, int nStatus)
        {
            // Rewrites every field of the row with that ID.
            oDB.nExecute("UPDATE WAM_DELIVERY SET ORDER_ID = :ORDER_ID, RECIPIENT = :RECIPIENT, WHS_ID = :WHS_ID, STATUS = :STATUS WHERE ID = :ID",
                "ID", nID, "ORDER_ID", nOrderID, "RECIPIENT", sRecipient, "WHS_ID", nWHSID, "STATUS", nStatus);
        }

        public void vWAMDeliveryDelete(int nID)
        {
            oDB.nExecute("DELETE FROM WAM_DELIVERY WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWAMDeliveryGet(int nID)
        {
            return oDB.dtFill("SELECT * FROM WAM_DELIVERY WHERE ID = :ID", "ID", nID);
        }

        public DataTable dtWAMDeliveryGetAll()
        {
            // The LEFT JOIN keeps a delivery whose order is missing, with ORDER_CODE NULL.
            return oDB.dtFill("SELECT D.*, O.CODE AS ORDER_CODE FROM WAM_DELIVERY D LEFT JOIN WAM_ARCHIVING_ORDERS O ON O.ID = D.ORDER_ID ORDER BY D.ID");
        }

        // a null or empty filter matches all
        public DataTable dtWAMDeliverySearch(int? nOrderID, string sRecipient, int? nWHSID, int? nStatus)
        {
            // Filters combine with AND, so nStatus 2 with all others null returns every delivery
            // in status 2. The recipient is a case-sensitive substring match through LIKE. The
            // CASTs let a null number be tested with IS NULL.
            return oDB.dtFill("SELECT * FROM WAM_DELIVERY WHERE (CAST(:ORDER_ID AS INTEGER) IS NULL OR ORDER_ID = :ORDER_ID) " +
                "AND (COALESCE(:RECIPIENT, '') = '' OR RECIPIENT LIKE '%' || :RECIPIENT || '%') " +
                "AND (CAST(:WHS_ID AS INTEGER) IS NULL OR WHS_ID = :WHS_ID) " +
                "AND (CAST(:STATUS AS INTEGER) IS NULL OR STATUS = :STATUS) ORDER BY ID",
                "ORDER_ID", nOrderID, "RECIPIENT", sRecipient, "WHS_ID", nWHSID, "STATUS", nStatus);
        }
    }
}
