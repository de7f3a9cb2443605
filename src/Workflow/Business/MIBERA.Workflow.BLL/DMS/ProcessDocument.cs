/*
 * Business-layer front for working on a document's attachment: lock status, check-in and
 * check-out, annotations and versions. One data-layer ProcessDocument object, made in the
 * constructor, serves every call. Each method passes its arguments straight through and identifies
 * the attachment by document id plus attachment serial.
 */
using System;
using System.Data;
using Mibera.WorkFlow.DAL.DMS;
 

namespace Mibera.WorkFlow.BLL.DMS
{
    public class ProcessDocument
    {
        private Mibera.WorkFlow.DAL.DMS.ProcessDocument processObj = null;
        public ProcessDocument()
        {
            processObj = new Mibera.WorkFlow.DAL.DMS.ProcessDocument();
        }

        
        public void CommitDocumentComments(long documentID, int AttSerial)
        {
            try
            {
                // Any exception from committing comments is caught and thrown again, so it still
                // reaches the caller.
                processObj.CommitDocumentCommnets(documentID, AttSerial);
            }
            catch (Exception e) {
                throw e;
            }
        }


        /// <summary>
        /// Returns the lock information as a DataTable. This layer does not interpret it and does
        /// not block later check-out calls.
        /// </summary>
        public DataTable GetDocumentLock(long nDocumentID, int nAttachmentSerial)
        {
            DataTable documentStatus = processObj.GetDocumentLock(nDocumentID, nAttachmentSerial);
            return documentStatus;
        }
        public void CheckInDocument(long CurrentDocumentID, int CurrentDocumentSerialID)
        { 
            processObj.CheckInDocument(CurrentDocumentID,CurrentDocumentSerialID);
             
        }
        /// <summary>
        /// LockedBy is passed along with the check-out. CheckInDocument takes no user, only the
        /// document id and serial.
        /// </summary>
        public void CheckOutDocument(long CurrentDocumentID, int CurrentDocumentSerialID, string LockedBy)
        {
            processObj.CheckOutDocument(CurrentDocumentID, CurrentDocumentSerialID,LockedBy);
        }

        /// <summary>
        /// Annotation type, value, location, user, version number and nIS_PUBLISHED all go to
        /// vSaveAnnotaion in the same order.
        /// </summary>
        public void SaveAttachmentAnnotation(long CurrentDocumentID, int CurrentDocumentSerialID,
                                                int AnnotationType, string AnnotaionValue,
                                                string AnnotationLocation,string UserName,int VersionNO,int nIS_PUBLISHED)
        {
            processObj.vSaveAnnotaion(CurrentDocumentID, CurrentDocumentSerialID, AnnotationType,
                                        AnnotaionValue, AnnotationLocation,UserName,VersionNO,nIS_PUBLISHED);

        }
        /// <summary>
        /// The undo is scoped by user name as well as by document id and serial.
        /// </summary>
        public void UndoChanges(long CurrentDocumentID, int CurrentDocumentSerialID, string UserName)
        {
            processObj.vUndoAnnotaion(CurrentDocumentID, CurrentDocumentSerialID, UserName);
        }


        /// <summary>
        /// IsPublished is nullable and forwarded as is. dtGetAnnotationsByVersion below adds a
        /// version number to the same filters.
        /// </summary>
        public DataTable GetAttachmentAnnotations(long CurrentDocumentID, int CurrentDocumentSerialID, string UserName, int? IsPublished)
        {
            
           return  processObj.dtGetDocumentAnnotations(CurrentDocumentID, CurrentDocumentSerialID, UserName, IsPublished);
        }
        public DataTable dtGetAnnotationsByVersion(long CurrentDocumentID, int CurrentDocumentSerialID,
                                                    string UserName, int? IsPublished, int VersionNO)
        {
            return processObj.dtGetAnnotationsByVersion(CurrentDocumentID, CurrentDocumentSerialID, UserName, IsPublished, VersionNO);
        }

        public DataTable GetAnnotationsByDocumentId(int nDocId)
        {
            return processObj.GetAnnotationsByDocumentId(nDocId); 
        }

        public DataTable GetDocumentVersions(long DocumentID, int DocumentSerial)
        {
            return processObj.GetDocumentVersions(DocumentID, DocumentSerial); 
        }

        /// <summary>
        /// Works like GetDocumentVersions but also forwards the nullable IsPublished filter.
        /// </summary>
        public DataTable GetVersions(long DocumentID, int DocumentSerial, int? IsPublished)
        {
            return processObj.GetVersions(DocumentID, DocumentSerial, IsPublished); 
        } 
    }
}
