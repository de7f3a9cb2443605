/*
 * Manages WDM_DOCUMENTS, the documents filed under a mail or an archive, and their
 * WDM_ATTACHMENTS. The four add methods go through nAdd. nAdd inserts the document and can, in the
 * same statement, stamp the new ID onto a workflow document. Attachments are grouped by SERIAL,
 * each with a rising VERSION_NO. InsertAttachment chooses both numbers, and the readers return
 * either the latest or every version.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Documents
    {
        private readonly DBHelper oDB = new DBHelper();

        // a mail number or archive of -1 is none
        private int nAdd(string sName, int nMailNo, int? nMailType, int nArcID, int? nArchivedID, int nAdded, int? nTblDocID)
        {
            // The data-modifying CTE W runs even though the outer SELECT reads only D. When :W is
            // null its WHERE matches nothing, so no workflow row changes. The scalar is the new
            // document ID.
            return Convert.ToInt32(oDB.oScalar("WITH D AS (INSERT INTO WDM_DOCUMENTS (NAME, MAIL_NO, MAIL_TYPE, ARCHIVE_ID, ARCHIVED_ID, INWARD_OUTWARD_ADDED) " +
                "VALUES (:N, NULLIF(:M, -1), CAST(:T AS INTEGER), NULLIF(:A, -1), CAST(:AD AS INTEGER), :IO) RETURNING ID), " +
                "W AS (UPDATE WFL_DOCUMENTS SET DMS_DOCUMENT_ID = (SELECT ID FROM D) WHERE ID = CAST(:W AS INTEGER)) SELECT ID FROM D",
                "N", sName, "M", nMailNo, "T", nMailType, "A", nArcID, "AD", nArchivedID, "IO", nAdded, "W", nTblDocID));
        }

        public int AddMailDocument(string sName, int nMailNo, int nMailType, int? nArchivedID)
        {
            // An archive of -1 is stored as NULL ARCHIVE_ID through NULLIF.
            return nAdd(sName, nMailNo, nMailType, -1, nArchivedID, 0, null);
        }

        public int AddMailDocument(string sName, int nMailNo, int nMailType, int? nArchivedID, int nInwardOutwardAdded)
        {
            return nAdd(sName, nMailNo, nMailType, -1, nArchivedID, nInwardOutwardAdded, null);
        }

        public int AddDocument(string sName, int nMailNo, int nArcID, int? nArchivedID)
        {
            // No mail type is stored; a nMailNo of -1 leaves MAIL_NO NULL.
            return nAdd(sName, nMailNo, null, nArcID, nArchivedID, 0, null);
        }

        // links the new document to the workflow document nTblDocID
        public int CreateWflDocument_UpdateTblDocumnet(string sName, int nMailNo, int nArcID, int? nArchivedID, int? nTblDocID)
        {
            return nAdd(sName, nMailNo, null, nArcID, nArchivedID, 0, nTblDocID);
        }

        public DataTable getDocuments(string sMailNo, string sMailType)
        {
            // The string arguments are cast inside SQL, so a non-numeric value fails in the
            // database.
            return oDB.dtFill("SELECT * FROM WDM_DOCUMENTS WHERE MAIL_NO = CAST(:M AS BIGINT) AND MAIL_TYPE = CAST(:T AS INTEGER) ORDER BY ID", "M", sMailNo, "T", sMailType);
        }

        public DataTable getDocuments(int nArcID)
        {
            return oDB.dtFill("SELECT * FROM WDM_DOCUMENTS WHERE ARCHIVE_ID = :A ORDER BY ID", "A", nArcID);
        }

        // the document's mail, its archive number as SEGMENT_NO
        public DataTable GetMailSegmentUsingDocID(string sDocID)
        {
            // The inner join on MAIL_NO means a document without a mail yields no row.
            return oDB.dtFill("SELECT M.*, M.ARCHIVE_NO AS SEGMENT_NO FROM WDM_DOCUMENTS D JOIN WDM_MAILS M ON M.MAIL_NO = D.MAIL_NO WHERE D.ID = CAST(:ID AS INTEGER)", "ID", sDocID);
        }

        public void DeleteDocument(int nDocumentID)
        {
            // The CTE deletes the document's attachments in the same statement as the document.
            oDB.nExecute("WITH A AS (DELETE FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :ID) DELETE FROM WDM_DOCUMENTS WHERE ID = :ID", "ID", nDocumentID);
        }

        // a file name already in the document is its next version, another name the next serial
        public void InsertAttachment(string sFilePath, string sFileName, string sVirtualPath, string sDocumentID)
        {
            // Example: a document holds a.pdf at serial 1 version 2 and b.pdf at serial 2.
            // Inserting a.pdf again gives serial 1 version 3, and inserting c.pdf gives serial 3
            // version 1. MAIL_NO is copied from the document, and nothing is inserted when the
            // document ID doesn't exist.
            oDB.nExecute("INSERT INTO WDM_ATTACHMENTS (DOCUMENT_ID, MAIL_NO, FILE_NAME, FILE_PATH, VIRTUAL_PATH, SERIAL, VERSION_NO) SELECT D.ID, D.MAIL_NO, :N, :P, :V, " +
                "COALESCE(A.SERIAL, (SELECT COALESCE(MAX(SERIAL), 0) + 1 FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = D.ID)), COALESCE(A.VERSION_NO + 1, 1) " +
                "FROM WDM_DOCUMENTS D LEFT JOIN LATERAL (SELECT SERIAL, VERSION_NO FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = D.ID AND FILE_NAME = :N " +
                "ORDER BY VERSION_NO DESC LIMIT 1) A ON TRUE WHERE D.ID = CAST(:D AS INTEGER)", "P", sFilePath, "N", sFileName, "V", sVirtualPath, "D", sDocumentID);
        }

        // the last version of each attachment
        public DataTable getDocAttachments(long nDocID)
        {
            // DISTINCT ON keeps the first row of each SERIAL in ORDER BY order, which is the row
            // with the highest VERSION_NO.
            return oDB.dtFill("SELECT DISTINCT ON (SERIAL) * FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :D ORDER BY SERIAL, VERSION_NO DESC", "D", nDocID);
        }

        public DataTable getDocAttachmentsWithVersions(long nDocID)
        {
            // Every version is returned, oldest first within each serial.
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :D ORDER BY SERIAL, VERSION_NO", "D", nDocID);
        }

        public void updateAttachmentPAth(int nAttID, string sPhysicalPath, string sVirtualPath)
        {
            oDB.nExecute("UPDATE WDM_ATTACHMENTS SET FILE_PATH = :P, VIRTUAL_PATH = :V WHERE ID = :ID", "ID", nAttID, "P", sPhysicalPath, "V", sVirtualPath);
        }

        public DataTable GetAttachementInfo(string sAttachementName)
        {
            // Matches the exact file name across all documents, so several rows can come back.
            return oDB.dtFill("SELECT A.*, D.NAME AS DOCUMENT_NAME, D.ARCHIVE_ID FROM WDM_ATTACHMENTS A JOIN WDM_DOCUMENTS D ON D.ID = A.DOCUMENT_ID " +
                "WHERE A.FILE_NAME = :N ORDER BY A.ID", "N", sAttachementName);
        }

        // a version's name is its number
        public string sGetVersionPath(int nDocumentID, int nSerial, string sVersionName)
        {
            // sVersionName must hold a number such as "2", since it is cast to INTEGER.
            return (string)oDB.oScalar("SELECT FILE_PATH FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :D AND SERIAL = :S AND VERSION_NO = CAST(:V AS INTEGER)",
                "D", nDocumentID, "S", nSerial, "V", sVersionName);
        }
    }
}
