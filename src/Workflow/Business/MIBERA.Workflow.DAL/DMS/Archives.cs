/*
 * Keeps archive records in WDM_ARCHIVES. Each record is placed in a cabinet and folder and may be
 * tied to a workflow document. The three public add methods all go through nAdd, each with its own
 * defaults for the workflow document ID and the integration flag. Deletion is soft: DeleteArcive
 * flags the row, RestoreArcive clears the flag, and only DeleteArchivePermanently removes it.
 * Queries built on sDocs see rows that are not flagged. getAllDocuments adds a prefix from
 * Cabinet.sTree that defines the set T of folder numbers.
 */
using System;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    // Documents archived in the cabinets and folders; a deleted one stays (IS_DELETED = 1) until deleted permanently.
    public class Archives
    {
        private readonly DBHelper oDB = new DBHelper();
        /// <summary>
        /// The string ends with AND so each caller appends its own condition. getDocument and
        /// GetArchiveDocumentID do not use it and return flagged rows as well.
        /// </summary>
        private const string sDocs = "SELECT * FROM WDM_ARCHIVES WHERE IS_DELETED = 0 AND ";

        private int nAdd(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username,
            int CAB_NO, int FOLDER_NO, int? WFL_DOCUMENTS_ID, int is_integrated)
        {
            // The cast gives the workflow document parameter a column type; two of the add paths
            // bind it as null. RETURNING ID makes the scalar the new archive ID.
            return Convert.ToInt32(oDB.oScalar("INSERT INTO WDM_ARCHIVES (REF_NO, DOC_PATH, ARCHIVE_DATE, TITLE, ACCESS_LEVEL, KEYWORDS, CREATED_BY, " +
                "CAB_NO, FOLDER_NO, WFL_DOCUMENTS_ID, IS_INTEGRATED) VALUES (:REF, :PATH, :ADATE, :TITLE, :AL, :KW, :U, :CAB, :NO, CAST(:DOC AS INTEGER), :INTEG) RETURNING ID",
                "REF", RefNo, "PATH", Path, "ADATE", Archivedate, "TITLE", Title, "AL", AccessLevel, "KW", Keywords, "U", username,
                "CAB", CAB_NO, "NO", FOLDER_NO, "DOC", WFL_DOCUMENTS_ID, "INTEG", is_integrated));
        }

        public int AddArchive(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int CAB_NO, int FOLDER_NO)
        {
            // Stores the archive with no workflow document, and IS_INTEGRATED is 0.
            return nAdd(RefNo, Path, Archivedate, Title, AccessLevel, Keywords, username, CAB_NO, FOLDER_NO, null, 0);
        }

        public int AddArchive(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int CAB_NO, int FOLDER_NO, int WFL_DOCUMENTS_ID)
        {
            return nAdd(RefNo, Path, Archivedate, Title, AccessLevel, Keywords, username, CAB_NO, FOLDER_NO, WFL_DOCUMENTS_ID, 0);
        }

        public int AddArchiveIntegration(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string KEYWORDS, string username, int CAB_NO, int FOLDER_NO, int is_integrated)
        {
            // The integration flag is stored as passed, and no workflow document is linked.
            return nAdd(RefNo, Path, Archivedate, Title, AccessLevel, KEYWORDS, username, CAB_NO, FOLDER_NO, null, is_integrated);
        }

        // moves the archive to another folder
        public int UpdateArchive(string path, string USERNAME, int folderID, int cabID, int archiveID)
        {
            // Only the path, folder, cabinet and modifier stamps change. The return is the
            // affected row count, which is 0 for an unknown ID.
            return oDB.nExecute("UPDATE WDM_ARCHIVES SET DOC_PATH = :PATH, FOLDER_NO = :NO, CAB_NO = :CAB, MODIFIED_BY = :U, MODIFICATION_DATE = now() WHERE ID = :ID",
                "ID", archiveID, "PATH", path, "NO", folderID, "CAB", cabID, "U", USERNAME);
        }

        public int UpdateArchive(string RefNo, string DocPath, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int DocNo)
        {
            // Edits the descriptive fields in place and leaves the cabinet and folder as they are.
            return oDB.nExecute("UPDATE WDM_ARCHIVES SET REF_NO = :REF, DOC_PATH = :PATH, ARCHIVE_DATE = :ADATE, TITLE = :TITLE, ACCESS_LEVEL = :AL, " +
                "KEYWORDS = :KW, MODIFIED_BY = :U, MODIFICATION_DATE = now() WHERE ID = :ID", "ID", DocNo, "REF", RefNo, "PATH", DocPath,
                "ADATE", Archivedate, "TITLE", Title, "AL", AccessLevel, "KW", Keywords, "U", username);
        }

        public void DeleteArcive(int nArchID, string sUserName)
        {
            // The row stays in the table but drops out of every sDocs query; who deleted it and
            // when are recorded.
            oDB.nExecute("UPDATE WDM_ARCHIVES SET IS_DELETED = 1, DELETED_BY = :U, DELETION_DATE = now() WHERE ID = :ID", "ID", nArchID, "U", sUserName);
        }

        public void RestoreArcive(int nArchID, string sUserName)
        {
            // Clears the deletion stamps and records the restore as a modification.
            oDB.nExecute("UPDATE WDM_ARCHIVES SET IS_DELETED = 0, DELETED_BY = NULL, DELETION_DATE = NULL, MODIFIED_BY = :U, MODIFICATION_DATE = now() WHERE ID = :ID",
                "ID", nArchID, "U", sUserName);
        }

        public void DeleteArchivePermanently(int nArchID)
        {
            // Removes the row outright, whether or not it was soft-deleted first.
            oDB.nExecute("DELETE FROM WDM_ARCHIVES WHERE ID = :ID", "ID", nArchID);
        }

        // the folder's archives and those of its sub-folders
        public DataTable getAllDocuments(int folderNo)
        {
            // The sTree prefix receives the root condition on :NO and must define T with a
            // FOLDER_NO column, which the IN subquery reads.
            return oDB.dtFill(Cabinet.sTree("FOLDER_NO = :NO") + sDocs + "FOLDER_NO IN (SELECT FOLDER_NO FROM T) ORDER BY ID", "NO", folderNo);
        }

        public DataTable getFolderDocuments(int folderNo)
        {
            return oDB.dtFill(sDocs + "FOLDER_NO = :NO ORDER BY ID", "NO", folderNo);
        }

        public DataTable getAllDocumentsByCabinet(string CabNo)
        {
            // int.Parse throws on a non-numeric CabNo before any query runs.
            return oDB.dtFill(sDocs + "CAB_NO = :CAB ORDER BY ID", "CAB", int.Parse(CabNo));
        }

        public DataTable getDocument(string sID)
        {
            // No IS_DELETED filter here, so a soft-deleted archive is still returned.
            return oDB.dtFill("SELECT * FROM WDM_ARCHIVES WHERE ID = :ID", "ID", int.Parse(sID));
        }

        // the folder's archives of the mail (its own archive or its documents')
        public DataTable GetArchiveByMailNoAndFolderNo(int nMailNo, int nFolderNo)
        {
            // A mail's archives come either from WDM_MAILS.ARCHIVE_ID or from the ARCHIVE_ID of
            // its documents. UNION removes duplicates, and the folder filter applies on top.
            return oDB.dtFill(sDocs + "FOLDER_NO = :NO AND ID IN (SELECT ARCHIVE_ID FROM WDM_MAILS WHERE MAIL_NO = :MAIL " +
                "UNION SELECT ARCHIVE_ID FROM WDM_DOCUMENTS WHERE MAIL_NO = :MAIL) ORDER BY ID",
                "MAIL", nMailNo, "NO", nFolderNo);
        }

        public DataTable GetArchiveDocumentID(int nArchiveID)
        {
            // The row comes back even when soft-deleted, and WFL_DOCUMENTS_ID may be null.
            return oDB.dtFill("SELECT WFL_DOCUMENTS_ID FROM WDM_ARCHIVES WHERE ID = :ID", "ID", nArchiveID);
        }

        // the archives of a workflow document
        public DataTable CheckDocumentDMS(int nDocumentID)
        {
            // An empty table means the workflow document has no archive that is not flagged as
            // deleted.
            return oDB.dtFill(sDocs + "WFL_DOCUMENTS_ID = :DOC ORDER BY ID", "DOC", nDocumentID);
        }
    }
}
