/*
 * Stores and reads the locks and annotations of one attachment of a document, each picked by
 * document ID and serial through the shared sOf condition. A lock row marks the attachment as held
 * by one user until check-in removes it. Annotations are saved with a published flag, unpublished
 * ones can be withdrawn by their author, and publishing covers the whole attachment at once;
 * readers get published rows and their own.
 */
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // Locks and annotations of a document's attachment (:D document ID, :S serial);
    // unpublished annotations are seen by their author only.
    public class ProcessDocument
    {
        private readonly DBHelper oDB = new DBHelper();
        private const string sOf = " WHERE DOCUMENT_ID = :D AND SERIAL = :S";

        // a locked attachment stays with its holder
        public void CheckOutDocument(long nDocumentID, int nSerial, string sLockedBy)
        {
            // With ON CONFLICT DO NOTHING, an insert that the table's keys reject is skipped
            // without error and the existing holder stays.
            oDB.nExecute("INSERT INTO WDM_DOCUMENT_LOCKS (DOCUMENT_ID, SERIAL, LOCKED_BY) VALUES (:D, :S, :U) ON CONFLICT DO NOTHING", "D", nDocumentID, "S", nSerial, "U", sLockedBy);
        }

        public void CheckInDocument(long nDocumentID, int nSerial)
        {
            // Removes the lock whoever holds it.
            oDB.nExecute("DELETE FROM WDM_DOCUMENT_LOCKS" + sOf, "D", nDocumentID, "S", nSerial);
        }

        public DataTable GetDocumentLock(long nDocumentID, int nSerial)
        {
            // LEFT JOIN keeps the lock when the holder has no employee row, with FULL_NAME null.
            return oDB.dtFill("SELECT L.*, E.FULL_NAME FROM WDM_DOCUMENT_LOCKS L LEFT JOIN WFL_EMPLOYEES E ON E.USERNAME = L.LOCKED_BY" + sOf, "D", nDocumentID, "S", nSerial);
        }

        public void vSaveAnnotaion(long nDocumentID, int nSerial, int nType, string sValue, string sLocation, string sUserName, int nVersionNo, int nIsPublished)
        {
            oDB.nExecute("INSERT INTO WDM_ANNOTATIONS (DOCUMENT_ID, SERIAL, ANNOTATION_TYPE, ANNOTATION_VALUE, ANNOTATION_LOCATION, USERNAME, VERSION_NO, IS_PUBLISHED) " +
                "VALUES (:D, :S, :T, :V, :L, :U, :VN, :P)", "D", nDocumentID, "S", nSerial, "T", nType, "V", sValue, "L", sLocation, "U", sUserName, "VN", nVersionNo, "P", nIsPublished);
        }

        public void vUndoAnnotaion(long nDocumentID, int nSerial, string sUserName)
        {
            // Deletes all of this user's unpublished annotations on the attachment at once, in
            // every version; published ones stay.
            oDB.nExecute("DELETE FROM WDM_ANNOTATIONS" + sOf + " AND USERNAME = :U AND IS_PUBLISHED = 0", "D", nDocumentID, "S", nSerial, "U", sUserName);
        }

        public void CommitDocumentCommnets(long nDocumentID, int nSerial)
        {
            // Publishes every annotation on the attachment, whoever wrote it.
            oDB.nExecute("UPDATE WDM_ANNOTATIONS SET IS_PUBLISHED = 1" + sOf, "D", nDocumentID, "S", nSerial);
        }

        public DataTable dtGetDocumentAnnotations(long nDocumentID, int nSerial, string sUserName, int? nIsPublished)
        {
            return dtGetAnnotationsByVersion(nDocumentID, nSerial, sUserName, nIsPublished, null);
        }

        public DataTable dtGetAnnotationsByVersion(long nDocumentID, int nSerial, string sUserName, int? nIsPublished, int? nVersionNo)
        {
            // A null :P or :VN skips that filter; unpublished rows show only when USERNAME is the
            // given user. Example: P = 0 returns only that user's own unpublished annotations.
            return oDB.dtFill("SELECT * FROM WDM_ANNOTATIONS" + sOf + " AND (CAST(:P AS INTEGER) IS NULL OR IS_PUBLISHED = :P) AND (IS_PUBLISHED = 1 OR USERNAME = :U) " +
                "AND (CAST(:VN AS INTEGER) IS NULL OR VERSION_NO = :VN) ORDER BY ID", "D", nDocumentID, "S", nSerial, "U", sUserName, "P", nIsPublished, "VN", nVersionNo);
        }

        // the published ones: no user is named
        public DataTable GetAnnotationsByDocumentId(int nDocID)
        {
            return oDB.dtFill("SELECT * FROM WDM_ANNOTATIONS WHERE DOCUMENT_ID = :D AND IS_PUBLISHED = 1 ORDER BY SERIAL, ID", "D", nDocID);
        }

        // the versions of the attachment's file
        public DataTable GetDocumentVersions(long nDocumentID, int nSerial)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS" + sOf + " ORDER BY VERSION_NO", "D", nDocumentID, "S", nSerial);
        }

        // the versions with annotations, published or not (null: both)
        public DataTable GetVersions(long nDocumentID, int nSerial, int? nIsPublished)
        {
            return oDB.dtFill("SELECT DISTINCT VERSION_NO FROM WDM_ANNOTATIONS" + sOf + " AND (CAST(:P AS INTEGER) IS NULL OR IS_PUBLISHED = :P) ORDER BY VERSION_NO",
                "D", nDocumentID, "S", nSerial, "P", nIsPublished);
        }
    }
}
