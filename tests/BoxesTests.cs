/*
 * Drives one box batch through insert, rename, capacity edits and deletion, checking each list a
 * step changes.
 */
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
        [Fact]
        public void A_batch_of_boxes_is_inserted_given_a_capacity_and_deleted_together()
        {
            var oBoxes = new BLL.WMS.Boxes();
            // A count of 3 makes three boxes whose codes are the prefix followed by a dash and 1
            // to 3.
            oBoxes.vBoxesInsert("BXA", 1, "BT-A", DateTime.Now, "boxer", 3);
            Assert.Equal(new[] { "BXA-1", "BXA-2", "BXA-3" }, oBoxes.dtBoxesGet(0, "BT-A").AsEnumerable().Select(r => r["CODE"]));
            int[] n = nIDs(oBoxes.dtBoxesGet(0, "BT-A"));
            oBoxes.vBoxesUpdate(n[0], "BXS", 2, "BT-A");
            Assert.Contains(n[0], nIDs(oBoxes.dtBoxesGetAll()));
            Assert.Contains(n[0], nIDs(oBoxes.dtBoxesDragGetAll()));
            Assert.Equal(new[] { n[0] }, nIDs(oBoxes.dtBoxesSearch("BXS", 2, null)));
            // Given box ID 0 and the batch code, one capacity row goes to each of the three boxes,
            // so deleting one of them leaves two.
            oBoxes.vBoxesCapacityInsert(0, "BT-A", 5, 20, DateTime.Now, "boxer");
            int nCap = nIDs(oBoxes.dtBoxesGetByBoxID(n[0]))[0];
            oBoxes.vBoxesCapacityUpdate(nCap, n[0], 6, 9, DateTime.Now, "boxer");
            Assert.Equal(9, oBoxes.dtBoxesCapacityGet(nCap, null).Rows[0]["ENVELOPS_ALLOWED"]);
            oBoxes.vBoxesCapacityDelete(nCap, null);
            Assert.Equal(2, oBoxes.dtBoxesCapacityGet(0, "BT-A").Rows.Count);
            oBoxes.vBoxesDelete(n[0], null);
            Assert.Equal(2, oBoxes.dtBoxesGet(0, "BT-A").Rows.Count);
            // ID 0 together with the batch code deletes every box still in the batch.
            oBoxes.vBoxesDelete(0, "BT-A");
            Assert.Empty(nIDs(oBoxes.dtBoxesGet(0, "BT-A")));
        }
    }
}
