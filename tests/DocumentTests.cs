/*
 * Tests WMS documents. One document is inserted, updated, linked to a DMS archive ID, given a
 * check-out transaction and deleted. A second test shows that listing with true leaves out
 * documents already placed in an archiving order. nOrder, nBox and nIDs come from
 * ArchivingOrdersTests.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using static Mibera.Workflow.Tests.ArchivingOrdersTests;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class DocumentTests
    {
        private readonly BLL.WMS.Document oDoc = new BLL.WMS.Document();

        /// <summary>
        /// Inserts a document with code sCode and 7, then returns the first ID found by searching
        /// that code and 7, so each test needs its own code.
        /// </summary>
        private int nDocument(string sCode)
        {
            oDoc.vWAMDocumentsInsert(sCode, 7, 3, DateTime.Now, "clerk");
            return nIDs(oDoc.dtWAMDocumentsSearch(sCode, 7))[0];
        }

        [Fact]
        public void Documents_are_kept_with_their_history()
        {
            int nID = nDocument("DOC-A");
            oDoc.vWAMDocumentsUpdate(nID, "DOC-A2", 8, 5);
            oDoc.vLinkWithDMS(nID, 42);
            Assert.Equal(42, oDoc.dtWAMDocumentsGet(nID).Rows[0]["ARCHIVE_ID"]);
            Assert.Equal(new[] { nID }, nIDs(oDoc.dtWAMDocumentsSearch("DOC-A2", null)));
            oDoc.vWAMInsertDocumentTransaction(nID, BLL.WMS.Document.DocumentStatus.CheckOut, DateTime.Now, "reader", "lent");
            // The CheckOut status is stored and read back as 3.
            Assert.Equal(new[] { "3 lent" }, oDoc.dtGetDocumentHistory(nID).AsEnumerable().Select(r => r["STATUS"] + " " + r["COMMENTS"]));
            oDoc.vWAMDocumentsDelete(nID);
            Assert.Empty(nIDs(oDoc.dtWAMDocumentsGet(nID)));
        }

        [Fact]
        public void Documents_in_an_order_are_used()
        {
            int nUsed = nDocument("DOC-U1"), nFree = nDocument("DOC-U2");
            new BLL.WMS.ArchivingOrders().ArchivingOrdersDetailsInsert(nOrder("AO-D"), nUsed, null, nBox("DUB"), "clerk", DateTime.Now);
            Assert.DoesNotContain(nUsed, nIDs(oDoc.dtWAMDocumentsGetAll(true)));
            Assert.Contains(nFree, nIDs(oDoc.dtWAMDocumentsGetAll(true)));
            Assert.Contains(nUsed, nIDs(oDoc.dtWAMDocumentsGetAll(false)));
            // Searching by box code DUB and document code finds the document through its order
            // detail.
            Assert.Equal(new[] { nUsed }, nIDs(oDoc.dtGetDocuments(null, "", "DUB", "DOC-U1")));
        }
    }
}
