using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Documents
    {
        private readonly DBHelper oDB = new DBHelper();

        private const string sInsert = "INSERT INTO WDM_DOCUMENTS (NAME, MAIL_NO, MAIL_TYPE, ARCHIVE_ID, ARCHIVED_ID, INWARD_OUTWARD_ADDED) " +
            "VALUES (:NAME, NULLIF(:MAIL_NO, -1), CAST(:MAIL_TYPE AS INTEGER), NULLIF(:ARCHIVE_ID, -1), CAST(:ARCHIVED_ID AS INTEGER), :ADDED) RETURNING ID";

        #region Documents

        public int AddMailDocument(string sName, int nMailNo, int nMailType, int? nArchivedID)
        {
            return AddMailDocument(sName, nMailNo, nMailType, nArchivedID, 0);
        }

        public int AddMailDocument(string sName, int nMailNo, int nMailType, int? nArchivedID, int nInwardOutwardAdded)
        {
            return Convert.ToInt32(oDB.oScalar(sInsert, "NAME", sName, "MAIL_NO", nMailNo, "MAIL_TYPE", nMailType, "ARCHIVE_ID", -1,
                "ARCHIVED_ID", nArchivedID, "ADDED", nInwardOutwardAdded));
        }

        // a mail number of -1: a document of the archive only
        public int AddDocument(string sName, int nMailNo, int nArcID, int? nArchivedID)
        {
            return Convert.ToInt32(oDB.oScalar(sInsert, "NAME", sName, "MAIL_NO", nMailNo, "MAIL_TYPE", null, "ARCHIVE_ID", nArcID,
                "ARCHIVED_ID", nArchivedID, "ADDED", 0));
        }

        // the new document is linked to the workflow document nTblDocID
        public int CreateWflDocument_UpdateTblDocumnet(string sName, int nMailNo, int nArcID, int? nArchivedID, int? nTblDocID)
        {
            return Convert.ToInt32(oDB.oScalar("WITH D AS (" + sInsert + "), W AS (UPDATE WFL_DOCUMENTS SET DMS_DOCUMENT_ID = (SELECT ID FROM D) " +
                "WHERE ID = CAST(:TBL_DOC_ID AS INTEGER)) SELECT ID FROM D", "NAME", sName, "MAIL_NO", nMailNo, "MAIL_TYPE", null,
                "ARCHIVE_ID", nArcID, "ARCHIVED_ID", nArchivedID, "ADDED", 0, "TBL_DOC_ID", nTblDocID));
        }

        public DataTable getDocuments(string sMailNo, string sMailType)
        {
            return oDB.dtFill("SELECT * FROM WDM_DOCUMENTS WHERE MAIL_NO = CAST(:MAIL_NO AS BIGINT) AND MAIL_TYPE = CAST(:MAIL_TYPE AS INTEGER) ORDER BY ID",
                "MAIL_NO", sMailNo, "MAIL_TYPE", sMailType);
        }

        public DataTable getDocuments(int nArcID)
        {
            return oDB.dtFill("SELECT * FROM WDM_DOCUMENTS WHERE ARCHIVE_ID = :ARCHIVE_ID ORDER BY ID", "ARCHIVE_ID", nArcID);
        }

        // the mail of the document, with its archive number as SEGMENT_NO
        public DataTable GetMailSegmentUsingDocID(string sDocID)
        {
            return oDB.dtFill("SELECT M.*, M.ARCHIVE_NO AS SEGMENT_NO FROM WDM_DOCUMENTS D JOIN WDM_MAILS M ON M.MAIL_NO = D.MAIL_NO " +
                "WHERE D.ID = CAST(:ID AS INTEGER)", "ID", sDocID);
        }

        public void DeleteDocument(int nDocumentID)
        {
            oDB.nExecute("WITH A AS (DELETE FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :ID) DELETE FROM WDM_DOCUMENTS WHERE ID = :ID", "ID", nDocumentID);
        }

        #endregion

        #region Attachments

        // a file name already in the document adds a version of that attachment, another name the next serial
        public void InsertAttachment(string sFilePath, string sFileName, string sVirtualPath, string sDocumentID)
        {
            oDB.nExecute("INSERT INTO WDM_ATTACHMENTS (DOCUMENT_ID, MAIL_NO, FILE_NAME, FILE_PATH, VIRTUAL_PATH, SERIAL, VERSION_NO) " +
                "SELECT D.ID, D.MAIL_NO, :FILE_NAME, :FILE_PATH, :VIRTUAL_PATH, " +
                "COALESCE(V.SERIAL, (SELECT COALESCE(MAX(SERIAL), 0) + 1 FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = D.ID)), COALESCE(V.VERSION_NO + 1, 1) " +
                "FROM WDM_DOCUMENTS D LEFT JOIN LATERAL (SELECT SERIAL, VERSION_NO FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = D.ID " +
                "AND FILE_NAME = :FILE_NAME ORDER BY VERSION_NO DESC LIMIT 1) V ON TRUE WHERE D.ID = CAST(:DOCUMENT_ID AS INTEGER)",
                "FILE_PATH", sFilePath, "FILE_NAME", sFileName, "VIRTUAL_PATH", sVirtualPath, "DOCUMENT_ID", sDocumentID);
        }

        // the last version of each attachment
        public DataTable getDocAttachments(long nDocID)
        {
            return oDB.dtFill("SELECT DISTINCT ON (SERIAL) * FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :ID ORDER BY SERIAL, VERSION_NO DESC", "ID", nDocID);
        }

        public DataTable getDocAttachmentsWithVersions(long nDocID)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :ID ORDER BY SERIAL, VERSION_NO", "ID", nDocID);
        }

        public void updateAttachmentPAth(int nAttID, string sPhysicalPath, string sVirtualPath)
        {
            oDB.nExecute("UPDATE WDM_ATTACHMENTS SET FILE_PATH = :FILE_PATH, VIRTUAL_PATH = :VIRTUAL_PATH WHERE ID = :ID",
                "ID", nAttID, "FILE_PATH", sPhysicalPath, "VIRTUAL_PATH", sVirtualPath);
        }

        public DataTable GetAttachementInfo(string sAttachementName)
        {
            return oDB.dtFill("SELECT A.*, D.NAME AS DOCUMENT_NAME, D.ARCHIVE_ID FROM WDM_ATTACHMENTS A JOIN WDM_DOCUMENTS D ON D.ID = A.DOCUMENT_ID " +
                "WHERE A.FILE_NAME = :FILE_NAME ORDER BY A.ID", "FILE_NAME", sAttachementName);
        }

        // the version name is its number
        public string sGetVersionPath(int nDocumentID, int nSerial, string sVersionName)
        {
            return (string)oDB.oScalar("SELECT FILE_PATH FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL " +
                "AND VERSION_NO = CAST(:VERSION AS INTEGER)", "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "VERSION", sVersionName);
        }

        #endregion
    }
}
