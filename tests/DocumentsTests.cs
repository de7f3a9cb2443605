/*
 * Covers DMS documents and their processing. Documents hang off a mail or a workflow document, and
 * attachments are versioned by file name. The tests also copy and delete mail attachments, check
 * that a check-out holds one lock, and check that annotations stay with their author until
 * committed. Fixed IDs in the 66xx range keep these tests off each other's rows.
 */
using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class DocumentsTests
    {
        private readonly Documents oDocs = new Documents();
        private readonly ProcessDocument oProc = new ProcessDocument();

        /// <summary>
        /// Reads an integer column, ID by default, from every row in order.
        /// </summary>
        private static int[] IDs(DataTable dt, string sCol = "ID") => dt.AsEnumerable().Select(r => (int)r[sCol]).ToArray();

        [Fact]
        public void Mail_archive_and_workflow_documents_and_attachments()
        {
            var oMail = new Mail();
            oMail.AddMail(out long nNo, 2, "", "", "", "", "", "", "", "", "", 2026, 0);
            int nDoc = oDocs.CreateDocument("Plan", (int)nNo, 2, null), nCopy = oDocs.CreateDocument("Copy", (int)nNo, 2, 5, 1);
            Assert.Equal(new[] { nDoc, nCopy }, IDs(oDocs.getDocuments("" + nNo, "2")));
            Assert.Equal(nNo, oDocs.GetMailSegmentUsingDocID("" + nCopy).Rows[0]["MAIL_NO"]);
            oDocs.AddDocumentFiles("/d6/a1", "a.jpg", "", "" + nDoc);
            oDocs.AddDocumentFiles("/d6/b", "b.jpg", "", "" + nDoc);
            // a.jpg added twice becomes version 2 of one file. getDocAttachments then gives a.jpg
            // version 2 (/d6/a2) in row 0 and b.jpg version 1 in row 1, while the versioned
            // listing keeps all three rows.
            oDocs.AddDocumentFiles("/d6/a2", "a.jpg", "", "" + nDoc);
            var dt = oDocs.getDocAttachments(nDoc);
            Assert.Equal(new[] { 2, 1 }, IDs(dt, "VERSION_NO"));
            Assert.Equal(3, oDocs.getDocAttachmentsWithVersions(nDoc).Rows.Count);
            Assert.Equal(new[] { 1, 2 }, IDs(oProc.GetDocumentVersions(nDoc, 1), "VERSION_NO"));
            Assert.Equal("/d6/a1", oDocs.sGetVersionPath(nDoc, 1, "1"));
            oDocs.updateAttachmentPAth((int)dt.Rows[1]["ID"], "/d6/c", "");
            Assert.Equal("/d6/c", oDocs.GetAttachementInfo("b.jpg").Rows[0]["FILE_PATH"]);
            Assert.Equal("/d6/a2", oMail.getMailAtt_byID("" + dt.Rows[0]["ID"]).Rows[0]["FILE_PATH"]);
            // After this copy, and once the copy's last serial and a.jpg version 2 are deleted,
            // the mail's attachments across both documents number 4.
            oMail.copy_mail_attachments(nDoc, nCopy);
            Assert.Equal(1, oMail.CheckMailcopies(nDoc));
            oMail.DeleteLastAttachmentSerial("" + nCopy);
            oMail.deleteAttachment("" + dt.Rows[0]["ID"]);
            Assert.Equal(4, oMail.getMailAttachments("" + nNo).Rows.Count);
            var oDB = new Mibera.WorkFlow.DAL.DBHelper();
            oDB.nExecute("INSERT INTO WFL_DOCUMENTS (ID) VALUES (6601)");
            // The second call also writes the new document's ID into WFL_DOCUMENTS row 6601, as
            // checked below.
            int nArc = oDocs.CreateDocument("Deed", 6601, null), nLinked = oDocs.CreateWflDocument_UpdateTblDocumnet("Form", 6601, null, 6601);
            Assert.Equal(nLinked, oDB.oScalar("SELECT DMS_DOCUMENT_ID FROM WFL_DOCUMENTS WHERE ID = 6601"));
            oDocs.DeleteDocument(nArc);
            Assert.Equal(new[] { nLinked }, IDs(oDocs.getDocuments(6601)));
        }

        [Fact]
        public void Check_out_locks_for_the_first_user_until_check_in()
        {
            oProc.CheckOutDocument(6603, 1, "ann");
            // The second check-out doesn't replace the first user's lock.
            oProc.CheckOutDocument(6603, 1, "bob");
            Assert.Equal("ann", oProc.GetDocumentLock(6603, 1).Rows[0]["LOCKED_BY"]);
            oProc.CheckInDocument(6603, 1);
            Assert.Empty(oProc.GetDocumentLock(6603, 1).Rows);
        }

        [Fact]
        public void Annotations_stay_with_their_author_until_committed()
        {
            oProc.SaveAttachmentAnnotation(6604, 1, 1, "ok", "", "ann", 1, 0);
            oProc.CommitDocumentComments(6604, 1);
            oProc.SaveAttachmentAnnotation(6604, 1, 1, "re", "", "bob", 2, 0);
            // Of the two annotations only one row reaches user cy, since bob's is still
            // uncommitted.
            Assert.Single(oProc.GetAttachmentAnnotations(6604, 1, "cy", null).Rows);
            Assert.Single(oProc.dtGetAnnotationsByVersion(6604, 1, "bob", null, 2).Rows);
            Assert.Equal(new[] { 1, 2 }, IDs(oProc.GetVersions(6604, 1, null), "VERSION_NO"));
            Assert.Single(oProc.GetAnnotationsByDocumentId(6604).Rows);
            // Undoing bob's changes leaves the count by document at one.
            oProc.UndoChanges(6604, 1, "bob");
            Assert.Single(oProc.GetAnnotationsByDocumentId(6604).Rows);
        }
    }
}
