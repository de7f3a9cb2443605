/*
 * Runs a delivery record through insert, search by name, update, lookup, search by the updated
 * values, full listing and delete, reading IDs with nIDs from ArchivingOrdersTests.
 */
using System;
using Xunit;
using static Mibera.Workflow.Tests.ArchivingOrdersTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class DeliveryTests
    {
        [Fact]
        public void Deliveries_are_kept_and_searched()
        {
            var oDel = new BLL.WMS.Delivery();
            oDel.vWAMDeliveryInsert(0, "Rania Haddad", 3, 0);
            int nID = nIDs(oDel.dtWAMDeliverySearch(null, "Rania", null, null))[0];
            oDel.vWAMDeliveryUpdate(nID, 77, "Rania Haddad", 4, 1);
            Assert.Equal(4, oDel.dtWAMDeliveryGet(nID).Rows[0]["WHS_ID"]);
            // The name is left empty, so the search finds the row by 77, 4 and 1 alone.
            Assert.Equal(new[] { nID }, nIDs(oDel.dtWAMDeliverySearch(77, "", 4, 1)));
            Assert.Contains(nID, nIDs(oDel.dtWAMDeliveryGetAll()));
            oDel.vWAMDeliveryDelete(nID, 77, null, 4, 1);
            Assert.Empty(nIDs(oDel.dtWAMDeliveryGet(nID)));
        }
    }
}
