/*
 * Runs the archiving-order business layer against the database. Helpers create an order, or a
 * one-box batch, and read its ID back by code. One test carries an order from details through
 * shelving to deletion; the other walks the status steps and checks the user and action logged for
 * each. Both share one ArchivingOrders instance, and the Database collection keeps them from
 * running in parallel with other tests of that collection.
 */
using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class ArchivingOrdersTests
    {
        private static readonly BLL.WMS.ArchivingOrders oOrders = new BLL.WMS.ArchivingOrders();

        /// <summary>
        /// Lists the ID column as ints in the table's row order; BoxesTests imports it statically.
        /// </summary>
        internal static int[] nIDs(DataTable dt) => dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray();

        internal static int nOrder(string sCode)
        {
            // MAX(ID) over the code picks the newest order carrying it, so an order with the same
            // code left from an earlier run does not hide the one just inserted.
            oOrders.ArchivingOrdersInsert(sCode, DateTime.Today, "clerk", "", 0, 1, DateTime.Now);
            return Convert.ToInt32(new DBHelper().oScalar("SELECT MAX(ID) FROM WAM_ARCHIVING_ORDERS WHERE CODE = :C", "C", sCode));
        }

        internal static int nBox(string sCode)
        {
            // The last argument is the batch size, so one box is made. Its code is also passed as
            // the third argument, which dtBoxesGet filters on, and the first ID is taken.
            new BLL.WMS.Boxes().vBoxesInsert(sCode, 1, sCode, DateTime.Now, "clerk", 1);
            return nIDs(new BLL.WMS.Boxes().dtBoxesGet(0, sCode))[0];
        }

        [Fact]
        public void Orders_keep_details_and_shelve_their_boxes()
        {
            int nID = nOrder("AO-1"), nBoxID = nBox("AO-BOX");
            oOrders.ArchivingOrdersUpdate(nID, "AO-1B", DateTime.Today, "clerk", "urgent", 0, 2);
            Assert.Equal("urgent", oOrders.dtWAMArchivingOrdersGet(nID).Rows[0]["NOTES"]);
            oOrders.ArchivingOrdersDetailsInsert(nID, null, null, nBoxID, "clerk", DateTime.Now);
            var oWH = new BLL.WMS.WareHouse();
            int nCab = oWH.nCabinetsInsert(0, "AO-CAB", 9301, 1, 1, 1, DateTime.Now, "admin");
            oWH.vCABShelvesInsert(nCab, "AO-S", DateTime.Now, "admin");
            int nShelf = nIDs(oWH.dtWAMCABShelvesGetByCAbinetID(nCab))[0];
            // After shelving, the order's box row carries SHELF_ID and the box leaves the drag
            // list. A search by the 9301 given to the cabinet then finds just this box.
            oOrders.vPutOrderBoxInShelve("keeper", nID, nBoxID, nShelf);
            Assert.Equal(nShelf, oOrders.ArchivingOrderOrderBoxs(nID).Rows[0]["SHELF_ID"]);
            Assert.DoesNotContain(nBoxID, nIDs(new BLL.WMS.Boxes().dtBoxesDragGetAll()));
            Assert.Equal(new[] { nBoxID }, nIDs(new BLL.WMS.Boxes().dtBoxesSearch(null, null, 9301)));
            oOrders.ArchivingOrdersDetailsDelete(nID);
            Assert.Empty(nIDs(oOrders.ArchivingOrdersDetailsSelect(nID)));
            oOrders.vWAMArchivingOrdersDelete(nID);
            Assert.Empty(nIDs(oOrders.dtWAMArchivingOrdersGet(nID)));
        }

        [Fact]
        public void Status_steps_are_recorded_with_their_users()
        {
            new BLL.WMS.Envelops().vEnvelopsInsert("AO-ENV", 2, "AO-ENV", DateTime.Now, "clerk", 1);
            int nID = nOrder("AO-2"), nEnv = nIDs(new BLL.WMS.Envelops().dtEnvelopsGet(0, "AO-ENV"))[0];
            // Only the envelope is attached. The four status calls that follow log actions 1 to 4
            // in call order, and once the order is archived the envelope shows in the envelope
            // archiving list.
            oOrders.ArchivingOrdersDetailsInsert(nID, null, nEnv, null, "clerk", DateTime.Now);
            oOrders.PackageOrder(nID, "packer");
            oOrders.DispatchOrder(nID, "driver");
            oOrders.DeliveredOrder(nID, "keeper");
            oOrders.ArchivedOrder(nID, "archivist");
            Assert.Contains(nEnv, nIDs(oOrders.dtWAMEnvelopArchivingGetALL()));
            // A manual entry logs whatever action number is given, here 9, after the four status
            // entries.
            oOrders.dtWAMArchivingInsertOrderTransaction(nID, "auditor", 9, DateTime.Now);
            Assert.Equal(new[] { "packer 1", "driver 2", "keeper 3", "archivist 4", "auditor 9" },
                oOrders.dtWAMArchivingGetOrderTransactions(nID).AsEnumerable().Select(r => r["USERNAME"] + " " + r["ACTION"]));
        }
    }
}
