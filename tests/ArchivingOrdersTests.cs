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
        private readonly BLL.WMS.ArchivingOrders oOrders = new BLL.WMS.ArchivingOrders();

        internal static int[] nIDs(DataTable dt) => dt.AsEnumerable().Select(r => Convert.ToInt32(r["ID"])).ToArray();

        internal static int nOrder(string sCode)
        {
            new BLL.WMS.ArchivingOrders().ArchivingOrdersInsert(sCode, DateTime.Today, "clerk", "", 0, 1, DateTime.Now);
            return Convert.ToInt32(new DBHelper().oScalar("SELECT MAX(ID) FROM WAM_ARCHIVING_ORDERS WHERE CODE = :C", "C", sCode));
        }

        // one box (or envelope) in a batch of its own code
        internal static int nBox(string sCode)
        {
            new BLL.WMS.Boxes().vBoxesInsert(sCode, 1, sCode, DateTime.Now, "clerk", 1);
            return nIDs(new BLL.WMS.Boxes().dtBoxesGet(0, sCode))[0];
        }

        internal static int nEnvelop(string sCode)
        {
            new BLL.WMS.Envelops().vEnvelopsInsert(sCode, 2, sCode, DateTime.Now, "clerk", 1);
            return nIDs(new BLL.WMS.Envelops().dtEnvelopsGet(0, sCode))[0];
        }

        // { warehouse, shelf }
        internal static int[] nShelf(string sName)
        {
            var oWH = new BLL.WMS.WareHouse();
            oWH.vWarehousesInsert(sName, sName, 1, "", 1, 1, 1, DateTime.Now, "admin");
            int nWHS = nIDs(oWH.dtWarehousesSearch(sName, null, null, null))[0];
            int nCab = oWH.nCabinetsInsert(0, sName, nWHS, 1, 1, 1, DateTime.Now, "admin");
            oWH.vCABShelvesInsert(nCab, sName, DateTime.Now, "admin");
            return new[] { nWHS, nIDs(oWH.dtWAMCABShelvesGetByCAbinetID(nCab))[0] };
        }

        [Fact]
        public void Orders_keep_details_and_put_their_boxes_on_shelves()
        {
            int nID = nOrder("AO-1");
            oOrders.ArchivingOrdersUpdate(nID, "AO-1B", DateTime.Today, "clerk2", "urgent", 0, 2);
            Assert.Equal("urgent", oOrders.dtWAMArchivingOrdersGet(nID).Rows[0]["NOTES"]);
            int nBoxID = nBox("AO-BOX"), nShelfID = nShelf("AO House")[1];
            oOrders.ArchivingOrdersDetailsInsert(nID, null, null, nBoxID, "clerk", DateTime.Now);
            Assert.Equal("AO-BOX", oOrders.ArchivingOrdersDetailsSelect(nID).Rows[0]["BOX_NO"]);
            oOrders.vPutOrderBoxInShelve("keeper", nID, nBoxID, nShelfID);
            DataRow dr = oOrders.ArchivingOrderOrderBoxs(nID).Rows[0];
            Assert.Equal(nShelfID, dr["SHELF_ID"]);
            Assert.Equal("keeper", dr["SHELVED_BY"]);
            oOrders.ArchivingOrdersDetailsDelete(nID);
            Assert.Empty(nIDs(oOrders.ArchivingOrdersDetailsSelect(nID)));
            oOrders.vWAMArchivingOrdersDelete(nID);
            Assert.Empty(nIDs(oOrders.dtWAMArchivingOrdersGet(nID)));
        }

        [Fact]
        public void Status_steps_are_recorded_with_their_users_and_archive_the_envelopes()
        {
            int nID = nOrder("AO-2"), nEnv = nEnvelop("AO-ENV");
            oOrders.ArchivingOrdersDetailsInsert(nID, null, nEnv, null, "clerk", DateTime.Now);
            oOrders.PackageOrder(nID, "packer");
            oOrders.DispatchOrder(nID, "driver");
            oOrders.DeliveredOrder(nID, "keeper");
            Assert.DoesNotContain(nEnv, nIDs(oOrders.dtWAMEnvelopArchivingGetALL()));
            oOrders.ArchivedOrder(nID, "archivist");
            Assert.Contains(nEnv, nIDs(oOrders.dtWAMEnvelopArchivingGetALL()));
            Assert.Equal(4, oOrders.dtWAMArchivingOrdersGet(nID).Rows[0]["STATUS"]);
            oOrders.dtWAMArchivingInsertOrderTransaction(nID, "auditor", 9, DateTime.Now);
            Assert.Equal(new[] { "packer 1", "driver 2", "keeper 3", "archivist 4", "auditor 9" },
                oOrders.dtWAMArchivingGetOrderTransactions(nID).AsEnumerable().Select(r => r["USERNAME"] + " " + r["ACTION"]));
        }
    }
}
