/*
 * Business layer for archived documents in the DMS, forwarding each call to DAL.DMS.Archives and
 * returning its result unchanged. Every method creates its own DAL object, so an Archives instance
 * carries no state and calls need no particular order. Some methods reach DAL members under other
 * names: getAllArchives calls getAllDocuments, getDocumentsByFolder calls getFolderDocuments and
 * getArchive calls getDocument. There are three ways to add an archive: a plain add, an add tied
 * to a workflow document ID, and an integration add with an is_integrated flag. All three return
 * an int from the DAL.
 */
using System;
using System.Data;
namespace Mibera.WorkFlow.BLL.DMS
{
    public class Archives
    {
        public Archives()
        { }
        /// <summary>
        /// Takes a folder number yet calls the DAL's getAllDocuments, while getDocumentsByFolder
        /// below calls getFolderDocuments; the two are separate DAL queries.
        /// </summary>
        public DataTable getAllArchives(int folderNo)
        {
            DAL.DMS.Archives objDAL = new DAL.DMS.Archives();
            DataTable archives = objDAL.getAllDocuments(folderNo);
            return archives;
        }
        public DataTable getAllDocumentsByCabinet(string CabNo)
        {
            DAL.DMS.Archives objDAL = new DAL.DMS.Archives();
            DataTable archives = objDAL.getAllDocumentsByCabinet(CabNo);
            return archives;
        }
        public DataTable getDocumentsByFolder(int folderNo)
        {
            DAL.DMS.Archives objDAL = new DAL.DMS.Archives();
            DataTable archives = objDAL.getFolderDocuments(folderNo);
            return archives;
        }
        public DataTable getArchive(string sID)
        {
            DAL.DMS.Archives objDAL = new DAL.DMS.Archives();
            DataTable archive = objDAL.getDocument(sID);
            return archive;
        }
        /// <summary>
        /// The basic add; it differs from the workflow overload only by the WFL_DOCUMENTS_ID
        /// argument.
        /// </summary>
        public int AddArchive(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int CAB_NO, int FOLDER_NO)
        {
            DAL.DMS.Archives ptr = new DAL.DMS.Archives();
            return ptr.AddArchive(RefNo, Path, Archivedate, Title, AccessLevel, Keywords, username, CAB_NO, FOLDER_NO);
        }
        public DataTable GetArchiveByMailNoAndFolderNo(int nMailNo, int nFolderNo)
        {
             DAL.DMS.Archives objDAL = new DAL.DMS.Archives();
             return objDAL.GetArchiveByMailNoAndFolderNo(nMailNo, nFolderNo);
        }
        /// <summary>
        /// This overload relocates an archive: it sends the new path, folder and cabinet for
        /// archiveID together with the acting user name.
        /// </summary>
        public int UpdateArchive(string path, string USERNAME, int folderID, int cabID, int archiveID)
        {
            DAL.DMS.Archives ptr = new DAL.DMS.Archives();
            return ptr.UpdateArchive(path, USERNAME, folderID, cabID, archiveID);
        }
        /// <summary>
        /// This overload edits the document's metadata (reference, path, date, title, access level,
        /// keywords), keyed by DocNo.
        /// </summary>
        public int UpdateArchive(string RefNo, string DocPath, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int DocNo)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            return objArhive.UpdateArchive(RefNo, DocPath, Archivedate, Title, AccessLevel, Keywords, username, DocNo);
        }
        /// <summary>
        /// DeleteArcive and RestoreArcive both take the acting user name; DeleteArchivePermanently
        /// below takes only the ID.
        /// </summary>
        public void DeleteArcive(int nArchID, string sUserName)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            objArhive.DeleteArcive(nArchID, sUserName);
        }
        public void RestoreArcive(int nArchID, string sUserName)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            objArhive.RestoreArcive(nArchID, sUserName);
        }
        public void DeleteArchivePermanently(int nArchID)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            objArhive.DeleteArchivePermanently(nArchID);
        }

        /// <summary>
        /// Method to Add Archive From workflow
        /// </summary>
        /// <returns>Archive ID</returns>
        public int AddArchive(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string Keywords, string username, int CAB_NO, int FOLDER_NO, int WFL_DOCUMENTS_ID)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            return objArhive.AddArchive(RefNo, Path, Archivedate, Title, AccessLevel, Keywords, username, CAB_NO, FOLDER_NO, WFL_DOCUMENTS_ID);
        }
        public DataTable GetArchiveDocumentID(int nArchiveID)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            return objArhive.GetArchiveDocumentID(nArchiveID);
        }

        public DataTable CheckDocumentDMS(int nDocumentID)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            return objArhive.CheckDocumentDMS(nDocumentID);
        }

        /// <summary>
        /// Method to Add Integration Archive 
        /// </summary>
        /// <returns>Archive ID</returns>
        public int AddArchiveIntegration(string RefNo, string Path, DateTime Archivedate, string Title, int AccessLevel, string KEYWORDS, string username, int CAB_NO, int FOLDER_NO, int is_integrated)
        {
            DAL.DMS.Archives objArhive = new DAL.DMS.Archives();
            return objArhive.AddArchiveIntegration(RefNo, Path, Archivedate, Title, AccessLevel, KEYWORDS, username, CAB_NO, FOLDER_NO, is_integrated);
        }
    }
}
