using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // Check-in/out locks of a document's attachment (document ID and serial) and its annotations;
    // unpublished annotations are seen by their author only.
    public class ProcessDocument
    {
        private readonly DBHelper oDB = new DBHelper();

        private const string sAnnotations = "SELECT * FROM WDM_ANNOTATIONS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL " +
            "AND (CAST(:IS_PUBLISHED AS INTEGER) IS NULL OR IS_PUBLISHED = :IS_PUBLISHED) AND (IS_PUBLISHED = 1 OR USERNAME = :USERNAME) " +
            "AND (CAST(:VERSION_NO AS INTEGER) IS NULL OR VERSION_NO = :VERSION_NO) ORDER BY ID";

        #region Locks

        // a locked attachment stays with its first holder
        public void CheckOutDocument(long nDocumentID, int nSerial, string sLockedBy)
        {
            oDB.nExecute("INSERT INTO WDM_DOCUMENT_LOCKS (DOCUMENT_ID, SERIAL, LOCKED_BY) VALUES (:DOCUMENT_ID, :SERIAL, :LOCKED_BY) ON CONFLICT DO NOTHING",
                "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "LOCKED_BY", sLockedBy);
        }

        public void CheckInDocument(long nDocumentID, int nSerial)
        {
            oDB.nExecute("DELETE FROM WDM_DOCUMENT_LOCKS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL", "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial);
        }

        public DataTable GetDocumentLock(long nDocumentID, int nSerial)
        {
            return oDB.dtFill("SELECT L.*, E.FULL_NAME FROM WDM_DOCUMENT_LOCKS L LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = L.LOCKED_BY " +
                "WHERE L.DOCUMENT_ID = :DOCUMENT_ID AND L.SERIAL = :SERIAL", "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial);
        }

        #endregion

        #region Annotations

        public void vSaveAnnotaion(long nDocumentID, int nSerial, int nType, string sValue, string sLocation, string sUserName, int nVersionNo, int nIsPublished)
        {
            oDB.nExecute("INSERT INTO WDM_ANNOTATIONS (DOCUMENT_ID, SERIAL, ANNOTATION_TYPE, ANNOTATION_VALUE, ANNOTATION_LOCATION, USERNAME, VERSION_NO, IS_PUBLISHED) " +
                "VALUES (:DOCUMENT_ID, :SERIAL, :TYPE, :VALUE, :LOCATION, :USERNAME, :VERSION_NO, :IS_PUBLISHED)", "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial,
                "TYPE", nType, "VALUE", sValue, "LOCATION", sLocation, "USERNAME", sUserName, "VERSION_NO", nVersionNo, "IS_PUBLISHED", nIsPublished);
        }

        // drops the user's unpublished annotations
        public void vUndoAnnotaion(long nDocumentID, int nSerial, string sUserName)
        {
            oDB.nExecute("DELETE FROM WDM_ANNOTATIONS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL AND USERNAME = :USERNAME AND IS_PUBLISHED = 0",
                "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "USERNAME", sUserName);
        }

        // publishes the attachment's annotations
        public void CommitDocumentCommnets(long nDocumentID, int nSerial)
        {
            oDB.nExecute("UPDATE WDM_ANNOTATIONS SET IS_PUBLISHED = 1 WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL", "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial);
        }

        public DataTable dtGetDocumentAnnotations(long nDocumentID, int nSerial, string sUserName, int? nIsPublished)
        {
            return oDB.dtFill(sAnnotations, "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "USERNAME", sUserName, "IS_PUBLISHED", nIsPublished, "VERSION_NO", null);
        }

        public DataTable dtGetAnnotationsByVersion(long nDocumentID, int nSerial, string sUserName, int? nIsPublished, int nVersionNo)
        {
            return oDB.dtFill(sAnnotations, "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "USERNAME", sUserName, "IS_PUBLISHED", nIsPublished, "VERSION_NO", nVersionNo);
        }

        public DataTable GetAnnotationsByDocumentId(int nDocID)
        {
            return oDB.dtFill("SELECT * FROM WDM_ANNOTATIONS WHERE DOCUMENT_ID = :DOCUMENT_ID ORDER BY SERIAL, ID", "DOCUMENT_ID", nDocID);
        }

        #endregion

        #region Versions

        // the versions of the attachment file
        public DataTable GetDocumentVersions(long nDocumentID, int nSerial)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL ORDER BY VERSION_NO",
                "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial);
        }

        // the versions that hold annotations, published or not (null: both)
        public DataTable GetVersions(long nDocumentID, int nSerial, int? nIsPublished)
        {
            return oDB.dtFill("SELECT DISTINCT VERSION_NO FROM WDM_ANNOTATIONS WHERE DOCUMENT_ID = :DOCUMENT_ID AND SERIAL = :SERIAL " +
                "AND (CAST(:IS_PUBLISHED AS INTEGER) IS NULL OR IS_PUBLISHED = :IS_PUBLISHED) ORDER BY VERSION_NO",
                "DOCUMENT_ID", nDocumentID, "SERIAL", nSerial, "IS_PUBLISHED", nIsPublished);
        }

        #endregion
    }
}
