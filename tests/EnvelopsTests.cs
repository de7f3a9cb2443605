/*
 * Runs envelopes and their capacities through the WMS envelope class. A batch BT-E of envelopes is
 * inserted, one envelope is updated, and the other is placed in an archiving order box and found
 * by search. A capacity is added, updated, read and deleted, and finally the whole batch is
 * deleted.
 */
using System;
using Xunit;
using static Mibera.Workflow.Tests.ArchivingOrdersTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class EnvelopsTests
    {
        [Fact]
        public void Envelopes_are_kept_and_given_a_capacity()
        {
            var oEnv = new BLL.WMS.Envelops();
            oEnv.vEnvelopsInsert("ENA", 3, "BT-E", DateTime.Now, "packer", 2);
            // The insert with 2 yields two envelopes under BT-E, n[0] and n[1].
            int[] n = nIDs(oEnv.dtEnvelopsGet(0, "BT-E"));
            oEnv.vEnvelopsUpdate(n[0], "ENA-X", 4, "BT-E", DateTime.Now, "packer");
            Assert.Contains(n[1], nIDs(oEnv.dtEnvelopsGetAll()));
            new BLL.WMS.ArchivingOrders().ArchivingOrdersDetailsInsert(nOrder("AO-E"), null, n[1], nBox("ENB"), "packer", DateTime.Now);
            // n[0] now has code ENA-X and 4 and sits in no box, so only n[1] matches ENA, 3 and
            // box ENB.
            Assert.Equal(new[] { n[1] }, nIDs(oEnv.dtEnvelopsSearch("ENA", 3, null, "ENB")));
            oEnv.vEnvelopsCapacityInsert(n[1], null, 1, 50, DateTime.Now, "packer");
            int nCap = nIDs(oEnv.dtEnvelopsGetCapcityByEnvID(n[1]))[0];
            oEnv.vEnvelopsCapacityUpdate(nCap, n[1], 2, 40, DateTime.Now, "packer");
            Assert.Equal(40, oEnv.dtEnvelopsCapacityGet(nCap).Rows[0]["PAPERS_ALLOWED"]);
            Assert.Equal(new[] { nCap }, nIDs(oEnv.dtEnvelopsCapacityGetByEnvelopID(0, "BT-E")));
            oEnv.vEnvelopsCapacityDelete(nCap, null);
            Assert.Empty(nIDs(oEnv.dtEnvelopsGetCapcityByEnvID(n[1])));
            oEnv.vEnvelopsDelete(0, "BT-E");
            Assert.Empty(nIDs(oEnv.dtEnvelopsGet(0, "BT-E")));
        }
    }
}
