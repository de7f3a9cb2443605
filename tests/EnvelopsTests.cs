using System;
using System.Linq;
using Xunit;
using static Mibera.Workflow.Tests.ArchivingOrdersTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class EnvelopsTests
    {
        private readonly BLL.WMS.Envelops oEnv = new BLL.WMS.Envelops();

        [Fact]
        public void A_batch_of_envelopes_is_kept_and_searched_by_its_box()
        {
            oEnv.vEnvelopsInsert("ENA", 3, "BT-E", DateTime.Now, "packer", 2);
            int[] n = nIDs(oEnv.dtEnvelopsGet(0, "BT-E"));
            oEnv.vEnvelopsUpdate(n[0], "ENA-X", 4, "BT-E", DateTime.Now, "packer");
            Assert.Equal("ENA-X", oEnv.dtEnvelopsGet(n[0], null).Rows[0]["CODE"]);
            Assert.Contains(n[1], nIDs(oEnv.dtEnvelopsGetAll()));
            new BLL.WMS.ArchivingOrders().ArchivingOrdersDetailsInsert(nOrder("AO-E"), null, n[1], nBox("ENB"), "packer", DateTime.Now);
            Assert.Equal(new[] { n[1] }, nIDs(oEnv.dtEnvelopsSearch("ENA", null, null, "ENB")));
            Assert.Equal(new[] { n[0] }, nIDs(oEnv.dtEnvelopsSearch("ENA", 4, null, "")));
            Assert.Equal(n, nIDs(oEnv.dtEnvelopsSearch("ENA", null, null, null)));
            oEnv.vEnvelopsDelete(0, "BT-E");
            Assert.Empty(nIDs(oEnv.dtEnvelopsGet(0, "BT-E")));
        }

        [Fact]
        public void Papers_allowed_are_set_for_an_envelope_or_its_batch()
        {
            oEnv.vEnvelopsInsert("ENC", 3, "BT-EC", DateTime.Now, "packer", 2);
            int[] n = nIDs(oEnv.dtEnvelopsGet(0, "BT-EC"));
            oEnv.vEnvelopsCapacityInsert(0, "BT-EC", 1, 50, DateTime.Now, "packer");
            int nCap = nIDs(oEnv.dtEnvelopsGetCapcityByEnvID(n[1]))[0];
            oEnv.vEnvelopsCapacityUpdate(nCap, n[1], 2, 40, DateTime.Now, "packer");
            Assert.Equal(40, oEnv.dtEnvelopsCapacityGet(nCap).Rows[0]["PAPERS_ALLOWED"]);
            Assert.Equal(2, oEnv.dtEnvelopsCapacityGetByEnvelopID(0, "BT-EC").Rows.Count);
            Assert.Equal(new[] { nCap }, nIDs(oEnv.dtEnvelopsCapacityGetByEnvelopID(n[1], null)));
            oEnv.vEnvelopsCapacityDelete(0, "BT-EC");
            Assert.Empty(nIDs(oEnv.dtEnvelopsGetCapcityByEnvID(n[0])));
        }
    }
}
