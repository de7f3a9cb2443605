using System;
using System.Data;
using System.Linq;
using Xunit;
using static Mibera.Workflow.Tests.ArchivingOrdersTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class BoxesTests
    {
        private readonly BLL.WMS.Boxes oBoxes = new BLL.WMS.Boxes();

        [Fact]
        public void A_batch_of_boxes_is_inserted_and_deleted_together()
        {
            oBoxes.vBoxesInsert("BXA", 1, "BT-A", DateTime.Now, "boxer", 3);
            Assert.Equal(new[] { "BXA-1", "BXA-2", "BXA-3" }, oBoxes.dtBoxesGet(0, "BT-A").AsEnumerable().Select(r => r["CODE"]));
            int[] n = nIDs(oBoxes.dtBoxesGet(0, "BT-A"));
            oBoxes.vBoxesUpdate(n[0], "BXA-X", 2, "BT-A");
            Assert.Equal(2, oBoxes.dtBoxesGet(n[0], null).Rows[0]["BOX_TYPE"]);
            Assert.Contains(n[1], nIDs(oBoxes.dtBoxesGetAll()));
            oBoxes.vBoxesDelete(n[0], null);
            Assert.Equal(2, oBoxes.dtBoxesGet(0, "BT-A").Rows.Count);
            oBoxes.vBoxesDelete(0, "BT-A");
            Assert.Empty(nIDs(oBoxes.dtBoxesGet(0, "BT-A")));
        }

        [Fact]
        public void Shelved_boxes_leave_the_drag_list_and_are_found_by_warehouse()
        {
            int[] n = nShelf("Box House");
            int nShelved = nBox("BXS"), nOther = nBox("BXT");
            Assert.Contains(nShelved, nIDs(oBoxes.dtBoxesDragGetAll()));
            new BLL.WMS.ArchivingOrders().vPutOrderBoxInShelve("keeper", nOrder("AO-B"), nShelved, n[1]);
            Assert.DoesNotContain(nShelved, nIDs(oBoxes.dtBoxesDragGetAll()));
            Assert.Equal(new[] { nShelved }, nIDs(oBoxes.dtBoxesSearch(null, null, n[0])));
            Assert.Equal(new[] { nOther }, nIDs(oBoxes.dtBoxesSearch("BXT", 1, null)));
            Assert.Contains(nOther, nIDs(oBoxes.dtBoxesSearch("", null, null)));
            Assert.Empty(nIDs(oBoxes.dtBoxesSearch("BXS", 2, null)));
        }

        [Fact]
        public void Capacity_is_set_for_a_box_or_its_whole_batch()
        {
            oBoxes.vBoxesInsert("BXC", 1, "BT-C", DateTime.Now, "boxer", 2);
            int[] n = nIDs(oBoxes.dtBoxesGet(0, "BT-C"));
            oBoxes.vBoxesCapacityInsert(0, "BT-C", 5, 20, DateTime.Now, "boxer");
            oBoxes.vBoxesCapacityInsert(n[0], null, 6, 8, DateTime.Now, "boxer");
            int nCap = nIDs(oBoxes.dtBoxesGetByBoxID(n[0]))[1];
            oBoxes.vBoxesCapacityUpdate(nCap, n[0], 6, 9, DateTime.Now, "boxer");
            Assert.Equal(9, oBoxes.dtBoxesCapacityGet(nCap, null).Rows[0]["ENVELOPS_ALLOWED"]);
            Assert.Equal(3, oBoxes.dtBoxesCapacityGet(0, "BT-C").Rows.Count);
            oBoxes.vBoxesCapacityDelete(nCap, null);
            Assert.Equal(2, oBoxes.dtBoxesCapacityGet(0, "BT-C").Rows.Count);
            oBoxes.vBoxesCapacityDelete(0, "BT-C");
            Assert.Empty(nIDs(oBoxes.dtBoxesGetByBoxID(n[1])));
        }
    }
}
