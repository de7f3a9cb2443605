/*
 * Business-layer front for inward and outward mail, with one data-layer Mail object, made in the
 * constructor, serving every call. Adding mail first fetches a serial for the mail type and
 * current year, then builds an archive number from that serial, then stores the mail. The
 * MailObject overloads turn dates into text and feed the string-based versions. Other methods send
 * mail to recipients, change transfer status, search received and sent mail, and handle
 * attachments and history.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Collections.Generic;
using MIBERA.Workflow.Configuration;
using Mibera.WorkFlow.DAL.DMS;

namespace Mibera.WorkFlow.BLL.DMS
{
    public class Mail
    {
        private Mibera.WorkFlow.DAL.DMS.Mail dms;

        public Mail()
        {
            dms = new Mibera.WorkFlow.DAL.DMS.Mail();
        } 

        public DataTable getMail(string sMAIL_NO)
        {
            DataTable dt = dms.getMail(sMAIL_NO);
            return dt;
        }

        public int AddMail(out long mailNo, int mailType, string mailDate,
            string subject, string receivedDate, string mailDetails, string createdBy, string creationDate,
                string mailFrom, string sentTo, string receivedBy, int mailYear, int senderSource)
        {
            // The serial comes from getMaxMailSerial for this mail type and the current year. It
            // is used unchanged, both inside the archive number and as the method's return value.
            int mailsArchived = Convert.ToInt32(dms.getMaxMailSerial(mailType.ToString(), DateTime.Now.Year.ToString()));

            // Worked example: with mail type 2 and serial 15, the archive number is the configured
            // customer text, then " - ", then the current year, then "/2/15".
            string mailArchiveNo = DmsConfig.Customer + " - " + DateTime.Now.Year + "/" + mailType + "/" + mailsArchived; 

            // The new mail number comes back through the out parameter, and the return value is
            // the serial, not the mail number. mailYear is stored as passed, so it can differ from
            // the year used in the archive number.
            mailNo = dms.AddMail(mailType, mailDate, subject, receivedDate, mailDetails, createdBy, creationDate,
                mailFrom, sentTo, receivedBy, mailArchiveNo, mailYear, mailsArchived, senderSource);
            return mailsArchived;
        }

        public int UpdateMail(int mailNo, int mailType, string mailDate,
            string subject, string receivedDate, string mailDetails, string modifiedBy, string modificationDate,
                string mailFrom, string sentTo, string receivedBy, int senderSource)
        {
            return dms.UpdateMail(mailNo, mailType, mailDate, subject, receivedDate,
                mailDetails, modifiedBy, modificationDate, mailFrom, sentTo, receivedBy, senderSource);
        }

        public int UpdateMail(int mailNo, int Archive_ID)
        {
            return dms.UpdateMail(mailNo, Archive_ID);
        }

        // To retrieve mail Attachment
        public DataTable getMailAttachments(string sMailNo)
        {
            DataTable dt = dms.getMailAtt(sMailNo);
            return dt;
        }

        //To retrieve mail Attachment details
        public DataTable getMailAtt_byID(string sID)
        {
            DataTable dt = dms.getMailAtt_byID(sID);
            return dt;
        } 
        public void deleteAttachment(string attID)//بيحذف المرفقات
        {
            dms.deleteAttachment(attID);
        } 

        //This function delete mail
        public void deleteMail(int MailID)
        {
            dms.deleteMail(MailID);
        } 
        //to check if the mail is transferred to somebody else or not
        public DataTable checkMailTransExist(long MailNo)
        {
            // Passes -1 as the transfer id, so both overloads end in the same data-layer check.
            return checkMailTransExist(MailNo, -1);
        }
        //to check if the mail is transferred to somebody else or not
        public DataTable checkMailTransExist(long MailNo, int transID)
        {
            return dms.checkMailTransExist(MailNo, transID);
        }

        public int AddMail(MailObject mailObject, out long mailNo)
        {
            // Dates become text with the pattern dd/MM/yyyy HH:mm:ss. In .NET, the / and : in a
            // custom pattern are replaced by the current culture's separators. On this path,
            // mailYear is always the current year.
            return AddMail(out mailNo, (int)mailObject.MailType, mailObject.MailDate.ToString("dd/MM/yyyy HH:mm:ss"),
                mailObject.Subject, mailObject.ReceivedDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.MailDetails,
                mailObject.CreatedBy, mailObject.CreationDate.ToString("dd/MM/yyyy HH:mm:ss"),
                mailObject.MailFrom, mailObject.SentTo, mailObject.ReceivedBy, DateTime.Now.Year, mailObject.SenderSource);
        }

        public int UpdateMail(MailObject mailObject)
        {
            // Uses the same date pattern as the add path and takes the mail number from the object
            // itself.
            return UpdateMail(mailObject.MailNo, (int)mailObject.MailType, mailObject.MailDate.ToString("dd/MM/yyyy HH:mm:ss"),
                mailObject.Subject, mailObject.ReceivedDate.ToString("dd/MM/yyyy HH:mm:ss"), mailObject.MailDetails,
                mailObject.ModifiedBy, mailObject.ModificationDate.ToString("dd/MM/yyyy HH:mm:ss"),
                mailObject.MailFrom, mailObject.SentTo, mailObject.ReceivedBy, mailObject.SenderSource);
        }

        /// <summary>
        /// To and cc recipients each arrive as an id string plus a user-name string. They are
        /// forwarded untouched, along with the sender, transfer id and comment.
        /// </summary>
        public void SendInwardMail(long mailNo, string senderUserName, int transID, string receivedBy,
            string toRecepientIDs, string toRecepientUserNames,
            string ccRecepientIDs, string ccRecepientUserNames, string sComment)
        {
            dms.SendInwardMail(mailNo, senderUserName, transID, receivedBy, toRecepientIDs,
                    toRecepientUserNames, ccRecepientIDs, ccRecepientUserNames, sComment);
        }

        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate, Mibera.WorkFlow.DAL.DMS.Mail.MailStatus status)
        {
            return dms.GetUserSideMail(userName, fromDate, toDate, status);
        }

        /// <summary>
        /// The long overload adds text, segment, archived, mail and action date filters. All are
        /// forwarded as given, with no date defaults applied here, unlike GetUserSentMail.
        /// </summary>
        public List<MailObject> GetUserSideMail(string userName, string fromDate, string toDate,
            string segmentNo, string mailSubject, string fromSender, string toRecipent,
            string details, string archivedFromDate, string archivedToDate, string mailFromDate, string mailToDate,
            Mibera.WorkFlow.DAL.DMS.Mail.MailStatus status, string ActionFromDate, string ActionToDate)
        {
            return dms.GetUserSideMail(userName, fromDate, toDate, segmentNo, mailSubject, fromSender,
                toRecipent, details, archivedFromDate, archivedToDate, mailFromDate, mailToDate, status, ActionFromDate, ActionToDate);
        }

        /// <summary>
        /// Sets the status of the one transfer picked by transID to the given MailStatus value.
        /// </summary>
        public void UpdateMailTransStatus(int transID, Mibera.WorkFlow.DAL.DMS.Mail.MailStatus mailStatus)
        {
            dms.UpdateMailTransStatus(transID, mailStatus);
        }

        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType,
            string segmentNo, string mailSubject, string fromSender, string toRecipent, string details,
            string archivedFromDate, string archivedToDate, string mailFromDate, string mailToDate)
        {
            // An empty or placeholder fromDate, matched regardless of case (e.g. DD-MM-YYYY),
            // widens to 1-1-1900. The same case for toDate becomes today's date in dd-MM-yyyy. A
            // search with no dates therefore covers all mail up to now.
            if (string.IsNullOrEmpty(fromDate) || fromDate.ToLower() == "dd-mm-yyyy") { fromDate = "1-1-1900"; }
            if (string.IsNullOrEmpty(toDate) || toDate.ToLower() == "dd-mm-yyyy") { toDate = DateTime.Now.ToString("dd-MM-yyyy"); } 

            return dms.GetUserSentMail(fromDate, toDate, userName, mailType, segmentNo, mailSubject,
                fromSender, toRecipent, details, archivedFromDate, archivedToDate, mailFromDate, mailToDate);
        }

        public List<MailObject> GetUserSentMail(string fromDate, string toDate, string userName, MailObject.MailTypeEnum mailType)
        {
            // Applies the same date defaults as the longer overload.
            if (string.IsNullOrEmpty(fromDate) || fromDate.ToLower() == "dd-mm-yyyy") { fromDate = "1-1-1900"; }
            if (string.IsNullOrEmpty(toDate) || toDate.ToLower() == "dd-mm-yyyy") { toDate = DateTime.Now.ToString("dd-MM-yyyy"); }

            return dms.GetUserSentMail(fromDate, toDate, userName, mailType);
        }

        public void SetMailStatusIsClosed(string sTransIDs)
        {
            dms.SetMailStatusIsClosed(sTransIDs);
        }
        public void DeleteLastAttachmentSerial(string documentID)
        {
            dms.DeleteLastAttachmentSerial(documentID);
        }

        public DataTable getGroupUsers(string groupIds)
        {
            return dms.getGroupUsers(groupIds);
        }

        public DataTable GetMailHistory(int nMailNo)
        {
            return dms.GetMailHistory(nMailNo);
        }
        public void copy_mail_attachments(int old_doc_id, int new_doc_id)
        {
            dms.copy_mail_attachments(old_doc_id, new_doc_id);
        }

        public DataTable GetContactName(string sEmail)
        {
            
            DataTable dt = new DataTable();
            dt = dms.GetContactName(sEmail);
            // An empty result is turned into null, so callers test for null rather than for zero
            // rows.
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
        }
        public int CheckMailcopies(int p_document_ID)
        {
            return dms.CheckMailcopies(p_document_ID);

        }
}
}
