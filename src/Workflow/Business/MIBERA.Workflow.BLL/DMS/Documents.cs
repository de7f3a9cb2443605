/*
 * Business-layer entry point for document and attachment records. Every method builds a new
 * data-layer Documents object, makes one call on it and returns its result, so no state is kept
 * between calls. The CreateDocument overloads separate mail-linked documents from archive
 * documents. The remaining methods read, add, repath, version and delete attachments and
 * documents.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL.DMS;

namespace Mibera.WorkFlow.BLL.DMS
{
    public class Documents
    {
        public Documents()
        {
        }

        /// <summary>
        /// save new mail document
        /// </summary>
        /// <returns>Mail Document ID</returns>
        public int CreateDocument(string documentName, int mailNo, int mailType, Nullable<int> ArchivedID)
        {
            // Overload resolution picks this version for four arguments, e.g. CreateDocument(name,
            // 12, 1, null). The result is whatever id AddMailDocument returns.
            Mibera.WorkFlow.DAL.DMS.Documents documentDal = new Mibera.WorkFlow.DAL.DMS.Documents();
            return documentDal.AddMailDocument(documentName, mailNo, mailType, ArchivedID);
        }

        /// <summary>
        /// save new Archive document
        /// </summary>
        /// <returns>Document ID</returns>
        public int CreateDocument(string documentName, int arcID, Nullable<int> ArchivedID)
        {
            // No mail number is taken for archive documents. The fixed -1 fills that slot of
            // AddDocument, and arcID is passed after it.
            Mibera.WorkFlow.DAL.DMS.Documents documentDal = new Mibera.WorkFlow.DAL.DMS.Documents();
            return documentDal.AddDocument(documentName, -1, arcID, ArchivedID);
        }

        /// <summary>
        /// Uses the same fixed -1 mail-number slot as the archive overload. The extra nullable
        /// nTBL_DOC_ID is passed straight through with the rest.
        /// </summary>
        public int CreateWflDocument_UpdateTblDocumnet(string documentName, int arcID, Nullable<int> ArchivedID, Nullable<int> nTBL_DOC_ID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents documentDal = new Mibera.WorkFlow.DAL.DMS.Documents();
            return documentDal.CreateWflDocument_UpdateTblDocumnet(documentName, -1, arcID, ArchivedID, nTBL_DOC_ID);
        }

        public System.Data.DataTable GetMailSegmentUsingDocID(string sMailDocID)
        {
            // This placeholder table is overwritten two lines later, so the caller receives
            // exactly what the data layer returns.
            System.Data.DataTable dt = new System.Data.DataTable();
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            dt = doc.GetMailSegmentUsingDocID(sMailDocID);
            return dt;
        }
        /// <summary>
        /// Two lookups share this name. This one takes the mail number and type as strings; the
        /// next one takes an archive id as an int.
        /// </summary>
        public System.Data.DataTable getDocuments(string sMailNo, string sMailType)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            dt = doc.getDocuments(sMailNo, sMailType);
            return dt;
        }
        public System.Data.DataTable getDocuments(int nArcID)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            Mibera.WorkFlow.DAL.DMS.Documents doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            dt = doc.getDocuments(nArcID);
            return dt;
        }


        /// <summary>
        /// get attachment information for passed document
        /// </summary>
        /// <param name="nDocID">Document ID</param>
        /// <returns></returns>
        public DataTable getDocAttachments(long nDocID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents attachments = new Mibera.WorkFlow.DAL.DMS.Documents();
            DataTable dt = attachments.getDocAttachments(nDocID);
            return dt;
        }

        /// <summary>
        /// documentID arrives as a string and goes to InsertAttachment unchanged, together with
        /// both paths and the file name as given.
        /// </summary>
        public void AddDocumentFiles(string _filePath, string _fileName, string _fileVirtualPath, string _documentID)
        {
            Mibera.WorkFlow.DAL.DMS.Documents Doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            Doc.InsertAttachment(_filePath, _fileName, _fileVirtualPath, _documentID);
        }
        public void updateAttachmentPAth(int AttID, string physicalPath, string virtualPath)
        {
            Mibera.WorkFlow.DAL.DMS.Documents Doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            Doc.updateAttachmentPAth(AttID, physicalPath, virtualPath);
        }
        public DataTable GetAttachementInfo(string sAttachementName)
        {
            Mibera.WorkFlow.DAL.DMS.Documents Doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return Doc.GetAttachementInfo(sAttachementName);
        }

        /// <summary>
        /// Returns the path string the data layer resolves for the given document id, attachment
        /// serial and version name.
        /// </summary>
        public string sGetVersionPath(int nDocumentID, int nSerial, string sVersionName)
        {
            Mibera.WorkFlow.DAL.DMS.Documents Doc = new Mibera.WorkFlow.DAL.DMS.Documents();
            return Doc.sGetVersionPath(nDocumentID, nSerial, sVersionName);
        }
        /// <summary>
        /// get attachment information For passed document with Versions
        /// </summary>
        /// <param name="nDocID">Document ID</param>
        /// <returns></returns>
        public DataTable getDocAttachmentsWithVersions(long nDocID)
        {
            // Unlike getDocAttachments, this calls the versions-aware data method for the same
            // document id.
            Mibera.WorkFlow.DAL.DMS.Documents attachments = new Mibera.WorkFlow.DAL.DMS.Documents();
            DataTable dt = attachments.getDocAttachmentsWithVersions(nDocID);
            return dt;
        }

        /// <summary>
        /// delete inward/outward document
        /// </summary>
        /// <param name="DocumentID">Document ID</param>
        public void DeleteDocument(int DocumentID)
        { 
            Mibera.WorkFlow.DAL.DMS.Documents documentDal = new Mibera.WorkFlow.DAL.DMS.Documents();
            documentDal.DeleteDocument(DocumentID);
        }

        /// <summary>
        /// Five-argument mail overload. It works like the four-argument one but also forwards
        /// InwardOutwardAdded to AddMailDocument.
        /// </summary>
        public int CreateDocument(string documentName, int mailNo, int mailType, Nullable<int> ArchivedID, int InwardOutwardAdded)
        {
            Mibera.WorkFlow.DAL.DMS.Documents documentDal = new Mibera.WorkFlow.DAL.DMS.Documents();
            return documentDal.AddMailDocument(documentName, mailNo, mailType, ArchivedID, InwardOutwardAdded);  
        }
    } 
} 
