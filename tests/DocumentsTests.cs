using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Mibera.WorkFlow.DAL;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class DocumentsTests
    {
        private readonly Documents oDocs = new Documents();
        private readonly ProcessDocument oProc = new ProcessDocument();

        private static int[] IDs(DataTable dt, string sCol = "ID")
        {
            return dt.AsEnumerable().Select(r => (int)r[sCol]).ToArray();
        }

        [Fact]
        public void Mail_archive_and_workflow_documents_and_mail_attachments()
        {
            long nNo;
            Mail oMail = new Mail();
            oMail.AddMail(out nNo, 2, "", "", "", "", "", "", "", "", "", 2026, 0);
            int nDoc = oDocs.CreateDocument("Plan", (int)nNo, 2, null), nCopy = oDocs.CreateDocument("Copy", (int)nNo, 2, 5, 1);
            Assert.Equal(new[] { nDoc, nCopy }, IDs(oDocs.getDocuments(nNo.ToString(), "2")));
            Assert.Equal(nNo, oDocs.GetMailSegmentUsingDocID(nCopy.ToString()).Rows[0]["MAIL_NO"]);
            oDocs.AddDocumentFiles("/d6/a", "a.jpg", "", nDoc.ToString());
            oDocs.AddDocumentFiles("/d6/b", "b.jpg", "", nDoc.ToString());
            string sNo = nNo.ToString(), sID = oMail.getMailAttachments(sNo).Rows[0]["ID"].ToString();
            Assert.Equal("a.jpg", oMail.getMailAtt_byID(sID).Rows[0]["FILE_NAME"]);
            oMail.copy_mail_attachments(nDoc, nCopy);
            Assert.Equal(1, oMail.CheckMailcopies(nDoc));
            oMail.DeleteLastAttachmentSerial(nCopy.ToString());
            oMail.deleteAttachment(sID);
            Assert.Equal("b.jpg,a.jpg", string.Join(",", oMail.getMailAttachments(sNo).AsEnumerable().Select(r => r["FILE_NAME"])));
            int nWfl = (int)new DBHelper().oScalar("INSERT INTO WFL_DOCUMENTS (FORM_ID) VALUES (6) RETURNING ID");
            int nArc = oDocs.CreateDocument("Deed", 6601, null), nLinked = oDocs.CreateWflDocument_UpdateTblDocumnet("Form", 6601, null, nWfl);
            Assert.Equal(nLinked, new DBHelper().oScalar("SELECT DMS_DOCUMENT_ID FROM WFL_DOCUMENTS WHERE ID = :ID", "ID", nWfl));
            oDocs.DeleteDocument(nArc);
            Assert.Equal(new[] { nLinked }, IDs(oDocs.getDocuments(6601)));
        }

        [Fact]
        public void A_file_of_the_same_name_is_the_next_version_of_its_attachment()
        {
            int nDoc = oDocs.CreateDocument("Survey", 6602, null);
            oDocs.AddDocumentFiles("/d6/map1", "map.pdf", "", nDoc.ToString());
            oDocs.AddDocumentFiles("/d6/note", "note.txt", "", nDoc.ToString());
            oDocs.AddDocumentFiles("/d6/map2", "map.pdf", "", nDoc.ToString());
            DataTable dt = oDocs.getDocAttachments(nDoc);
            Assert.Equal(new[] { 2, 1 }, IDs(dt, "VERSION_NO"));
            Assert.Equal(3, oDocs.getDocAttachmentsWithVersions(nDoc).Rows.Count);
            Assert.Equal(new[] { 1, 2 }, IDs(oProc.GetDocumentVersions(nDoc, 1), "VERSION_NO"));
            Assert.Equal("/d6/map1", oDocs.sGetVersionPath(nDoc, 1, "1"));
            oDocs.updateAttachmentPAth((int)dt.Rows[1]["ID"], "/d6/n", "");
            Assert.Equal("/d6/n", oDocs.GetAttachementInfo("note.txt").Rows[0]["FILE_PATH"]);
        }

        [Fact]
        public void Check_out_locks_for_the_first_user_until_check_in()
        {
            oProc.CheckOutDocument(6603, 1, "d6.ann");
            oProc.CheckOutDocument(6603, 1, "d6.bob");
            Assert.Equal("d6.ann", oProc.GetDocumentLock(6603, 1).Rows[0]["LOCKED_BY"]);
            oProc.CheckInDocument(6603, 1);
            Assert.Equal(0, oProc.GetDocumentLock(6603, 1).Rows.Count);
        }

        [Fact]
        public void Annotations_stay_with_their_author_until_committed()
        {
            oProc.SaveAttachmentAnnotation(6604, 1, 1, "ok", "", "d6.ann", 1, 0);
            oProc.SaveAttachmentAnnotation(6604, 1, 1, "no", "", "d6.bob", 2, 0);
            Assert.Equal(1, oProc.GetAttachmentAnnotations(6604, 1, "d6.ann", null).Rows.Count);
            oProc.UndoChanges(6604, 1, "d6.bob");
            oProc.CommitDocumentComments(6604, 1);
            oProc.SaveAttachmentAnnotation(6604, 1, 1, "re", "", "d6.bob", 2, 0);
            Assert.Equal("ok", oProc.GetAttachmentAnnotations(6604, 1, "d6.bob", 1).Rows[0]["ANNOTATION_VALUE"]);
            Assert.Equal("re", oProc.dtGetAnnotationsByVersion(6604, 1, "d6.bob", null, 2).Rows[0]["ANNOTATION_VALUE"]);
            Assert.Equal(new[] { 1, 2 }, IDs(oProc.GetVersions(6604, 1, null), "VERSION_NO"));
            Assert.Equal(2, oProc.GetAnnotationsByDocumentId(6604).Rows.Count);
        }
    }
}
