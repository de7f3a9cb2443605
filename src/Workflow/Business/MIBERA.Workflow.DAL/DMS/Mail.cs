using System;
using System.Collections.Generic;
using System.Data;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Mail
    {
        // status of a mail in a receiver's box (WDM_MAIL_TRANS.STATUS)
        public enum MailStatus
        {
            New = 0,
            Read = 1,
            Transferred = 2
        }

        private readonly DBHelper oDB = new DBHelper();
        private const string sTS = "'DD/MM/YYYY HH24:MI:SS'";

        #region Mails

        public int getMaxMailSerial(string sMailType, string sYear)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COALESCE(MAX(MAIL_SERIAL), 0) + 1 FROM WDM_MAILS " +
                "WHERE MAIL_TYPE = CAST(:MAIL_TYPE AS INTEGER) AND MAIL_YEAR = CAST(:MAIL_YEAR AS INTEGER)",
                "MAIL_TYPE", sMailType, "MAIL_YEAR", sYear));
        }

        public long AddMail(int nMailType, string sMailDate, string sSubject, string sReceivedDate, string sMailDetails,
            string sCreatedBy, string sCreationDate, string sMailFrom, string sSentTo, string sReceivedBy,
            string sArchiveNo, int nMailYear, int nMailSerial, int nSenderSource)
        {
            return Convert.ToInt64(oDB.oScalar("INSERT INTO WDM_MAILS (MAIL_TYPE, MAIL_DATE, SUBJECT, RECEIVED_DATE, MAIL_DETAILS, " +
                "CREATED_BY, CREATION_DATE, MAIL_FROM, SENT_TO, RECEIVED_BY, ARCHIVE_NO, MAIL_YEAR, MAIL_SERIAL, SENDER_SOURCE) " +
                "VALUES (:MAIL_TYPE, to_timestamp(NULLIF(:MAIL_DATE, ''), " + sTS + "), :SUBJECT, to_timestamp(NULLIF(:RECEIVED_DATE, ''), " + sTS + "), " +
                ":MAIL_DETAILS, :CREATED_BY, to_timestamp(NULLIF(:CREATION_DATE, ''), " + sTS + "), :MAIL_FROM, :SENT_TO, :RECEIVED_BY, " +
                ":ARCHIVE_NO, :MAIL_YEAR, :MAIL_SERIAL, :SENDER_SOURCE) RETURNING MAIL_NO",
                "MAIL_TYPE", nMailType, "MAIL_DATE", sMailDate, "SUBJECT", sSubject, "RECEIVED_DATE", sReceivedDate,
                "MAIL_DETAILS", sMailDetails, "CREATED_BY", sCreatedBy, "CREATION_DATE", sCreationDate, "MAIL_FROM", sMailFrom,
                "SENT_TO", sSentTo, "RECEIVED_BY", sReceivedBy, "ARCHIVE_NO", sArchiveNo, "MAIL_YEAR", nMailYear,
                "MAIL_SERIAL", nMailSerial, "SENDER_SOURCE", nSenderSource));
        }

        public int UpdateMail(int nMailNo, int nMailType, string sMailDate, string sSubject, string sReceivedDate, string sMailDetails,
            string sModifiedBy, string sModificationDate, string sMailFrom, string sSentTo, string sReceivedBy, int nSenderSource)
        {
            return oDB.nExecute("UPDATE WDM_MAILS SET MAIL_TYPE = :MAIL_TYPE, MAIL_DATE = to_timestamp(NULLIF(:MAIL_DATE, ''), " + sTS + "), " +
                "SUBJECT = :SUBJECT, RECEIVED_DATE = to_timestamp(NULLIF(:RECEIVED_DATE, ''), " + sTS + "), MAIL_DETAILS = :MAIL_DETAILS, " +
                "MODIFIED_BY = :MODIFIED_BY, MODIFICATION_DATE = to_timestamp(NULLIF(:MODIFICATION_DATE, ''), " + sTS + "), " +
                "MAIL_FROM = :MAIL_FROM, SENT_TO = :SENT_TO, RECEIVED_BY = :RECEIVED_BY, SENDER_SOURCE = :SENDER_SOURCE WHERE MAIL_NO = :MAIL_NO",
                "MAIL_NO", nMailNo, "MAIL_TYPE", nMailType, "MAIL_DATE", sMailDate, "SUBJECT", sSubject, "RECEIVED_DATE", sReceivedDate,
                "MAIL_DETAILS", sMailDetails, "MODIFIED_BY", sModifiedBy, "MODIFICATION_DATE", sModificationDate, "MAIL_FROM", sMailFrom,
                "SENT_TO", sSentTo, "RECEIVED_BY", sReceivedBy, "SENDER_SOURCE", nSenderSource);
        }

        public int UpdateMail(int nMailNo, int nArchiveID)
        {
            return oDB.nExecute("UPDATE WDM_MAILS SET ARCHIVE_ID = :ARCHIVE_ID WHERE MAIL_NO = :MAIL_NO", "MAIL_NO", nMailNo, "ARCHIVE_ID", nArchiveID);
        }

        public DataTable getMail(string sMailNo)
        {
            return oDB.dtFill("SELECT * FROM WDM_MAILS WHERE MAIL_NO = CAST(:MAIL_NO AS BIGINT)", "MAIL_NO", sMailNo);
        }

        // the mail and its transactions
        public void deleteMail(int nMailNo)
        {
            oDB.nExecute("WITH T AS (DELETE FROM WDM_MAIL_TRANS WHERE MAIL_NO = :MAIL_NO) DELETE FROM WDM_MAILS WHERE MAIL_NO = :MAIL_NO", "MAIL_NO", nMailNo);
        }

        #endregion

        #region Attachments

        public DataTable getMailAtt(string sMailNo)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE MAIL_NO = CAST(:MAIL_NO AS BIGINT) ORDER BY DOCUMENT_ID, SERIAL, VERSION_NO", "MAIL_NO", sMailNo);
        }

        public DataTable getMailAtt_byID(string sID)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE ID = CAST(:ID AS INTEGER)", "ID", sID);
        }

        public void deleteAttachment(string sAttID)
        {
            oDB.nExecute("DELETE FROM WDM_ATTACHMENTS WHERE ID = CAST(:ID AS INTEGER)", "ID", sAttID);
        }

        public void DeleteLastAttachmentSerial(string sDocumentID)
        {
            oDB.nExecute("DELETE FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = CAST(:DOCUMENT_ID AS INTEGER) AND SERIAL = " +
                "(SELECT MAX(SERIAL) FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = CAST(:DOCUMENT_ID AS INTEGER))", "DOCUMENT_ID", sDocumentID);
        }

        // the new document holds the same files as the old one
        public void copy_mail_attachments(int nOldDocID, int nNewDocID)
        {
            oDB.nExecute("INSERT INTO WDM_ATTACHMENTS (DOCUMENT_ID, MAIL_NO, FILE_NAME, FILE_PATH, VIRTUAL_PATH, SERIAL, VERSION_NO, CREATED_BY) " +
                "SELECT D.ID, D.MAIL_NO, A.FILE_NAME, A.FILE_PATH, A.VIRTUAL_PATH, A.SERIAL, A.VERSION_NO, A.CREATED_BY " +
                "FROM WDM_ATTACHMENTS A, WDM_DOCUMENTS D WHERE A.DOCUMENT_ID = :OLD_ID AND D.ID = :NEW_ID ORDER BY A.ID",
                "OLD_ID", nOldDocID, "NEW_ID", nNewDocID);
        }

        // how many other documents hold files of this document
        public int CheckMailcopies(int nDocumentID)
        {
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(DISTINCT C.DOCUMENT_ID) FROM WDM_ATTACHMENTS A JOIN WDM_ATTACHMENTS C " +
                "ON C.FILE_PATH = A.FILE_PATH AND C.DOCUMENT_ID <> A.DOCUMENT_ID WHERE A.DOCUMENT_ID = :DOCUMENT_ID", "DOCUMENT_ID", nDocumentID));
        }

        #endregion

        #region Transactions

        // transactions of the mail; with a transaction ID, those passed on from it
        public DataTable checkMailTransExist(long nMailNo, int nTransID)
        {
            return oDB.dtFill("SELECT * FROM WDM_MAIL_TRANS WHERE MAIL_NO = :MAIL_NO AND (:TRANS_ID = -1 OR PARENT_TRANS_ID = :TRANS_ID) ORDER BY ID",
                "MAIL_NO", nMailNo, "TRANS_ID", nTransID);
        }

        // one transaction for each To and Cc recipient; IDs and user names are matching comma lists
        public void SendInwardMail(long nMailNo, string sSender, int nTransID, string sReceivedBy, string sToIDs, string sToUserNames,
            string sCcIDs, string sCcUserNames, string sComment)
        {
            oDB.nExecute("INSERT INTO WDM_MAIL_TRANS (MAIL_NO, SENDER, RECEIVER, RECEIVER_ID, TRANS_TYPE, PARENT_TRANS_ID, RECEIVED_BY, COMMENTS) " +
                "SELECT :MAIL_NO, :SENDER, trim(R.U), CAST(NULLIF(trim(R.I), '') AS INTEGER), R.T, NULLIF(:TRANS_ID, -1), :RECEIVED_BY, :COMMENTS FROM " +
                "(SELECT unnest(string_to_array(:TO_IDS, ',')) I, unnest(string_to_array(:TO_NAMES, ',')) U, 'TO' T UNION ALL " +
                "SELECT unnest(string_to_array(:CC_IDS, ',')), unnest(string_to_array(:CC_NAMES, ',')), 'CC') R WHERE trim(R.U) <> ''",
                "MAIL_NO", nMailNo, "SENDER", sSender, "TRANS_ID", nTransID, "RECEIVED_BY", sReceivedBy, "COMMENTS", sComment,
                "TO_IDS", sToIDs, "TO_NAMES", sToUserNames, "CC_IDS", sCcIDs, "CC_NAMES", sCcUserNames);
        }

        public void UpdateMailTransStatus(int nTransID, MailStatus status)
        {
            oDB.nExecute("UPDATE WDM_MAIL_TRANS SET STATUS = :STATUS, ACTION_DATE = now() WHERE ID = :ID", "ID", nTransID, "STATUS", (int)status);
        }

        public void SetMailStatusIsClosed(string sTransIDs)
        {
            oDB.nExecute("UPDATE WDM_MAIL_TRANS SET IS_CLOSED = 1, ACTION_DATE = now() WHERE ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[]))", "IDS", sTransIDs);
        }

        public DataTable GetMailHistory(int nMailNo)
        {
            return oDB.dtFill("SELECT T.*, S.FULL_NAME AS SENDER_NAME, R.FULL_NAME AS RECEIVER_NAME FROM WDM_MAIL_TRANS T " +
                "LEFT JOIN WFL_EMPLOYEES S ON S.USERNAME = T.SENDER LEFT JOIN WFL_EMPLOYEES R ON R.USERNAME = T.RECEIVER " +
                "WHERE T.MAIL_NO = :MAIL_NO ORDER BY T.ID", "MAIL_NO", nMailNo);
        }

        #endregion

        #region User mail

        // the open mail of a receiver with the given status
        public List<MailObject> GetUserSideMail(string sUserName, string sFromDate, string sToDate, MailStatus status)
        {
            return GetUserSideMail(sUserName, sFromDate, sToDate, null, null, null, null, null, null, null, null, null, status, null, null);
        }

        // text filters match a part; empty or 'dd-mm-yyyy' dates leave that end open
        public List<MailObject> GetUserSideMail(string sUserName, string sFromDate, string sToDate, string sSegmentNo, string sSubject,
            string sFromSender, string sToRecipent, string sDetails, string sArchivedFromDate, string sArchivedToDate,
            string sMailFromDate, string sMailToDate, MailStatus status, string sActionFromDate, string sActionToDate)
        {
            return lstMails(oDB.dtFill("SELECT M.*, T.ID AS TRANS_ID FROM WDM_MAIL_TRANS T JOIN WDM_MAILS M ON M.MAIL_NO = T.MAIL_NO " +
                "WHERE T.RECEIVER = :USERNAME AND T.STATUS = :STATUS AND T.IS_CLOSED = 0" + sRange("T.TRANS_DATE", "D") + sRange("T.ACTION_DATE", "AD") +
                sFilters + " ORDER BY T.ID",
                "USERNAME", sUserName, "STATUS", (int)status, "DF", sDate(sFromDate), "DT", sDate(sToDate), "ADF", sDate(sActionFromDate),
                "ADT", sDate(sActionToDate), "SEGMENT_NO", sSegmentNo, "SUBJECT", sSubject, "MAIL_FROM", sFromSender, "SENT_TO", sToRecipent,
                "DETAILS", sDetails, "CDF", sDate(sArchivedFromDate), "CDT", sDate(sArchivedToDate), "MDF", sDate(sMailFromDate), "MDT", sDate(sMailToDate)));
        }

        public List<MailObject> GetUserSentMail(string sFromDate, string sToDate, string sUserName, MailObject.MailTypeEnum mailType)
        {
            return GetUserSentMail(sFromDate, sToDate, sUserName, mailType, null, null, null, null, null, null, null, null, null);
        }

        // mail of the type that the user sent between the two dates
        public List<MailObject> GetUserSentMail(string sFromDate, string sToDate, string sUserName, MailObject.MailTypeEnum mailType,
            string sSegmentNo, string sSubject, string sFromSender, string sToRecipent, string sDetails,
            string sArchivedFromDate, string sArchivedToDate, string sMailFromDate, string sMailToDate)
        {
            return lstMails(oDB.dtFill("SELECT M.*, CAST(NULL AS INTEGER) AS TRANS_ID FROM WDM_MAILS M WHERE M.MAIL_TYPE = :MAIL_TYPE " +
                "AND EXISTS (SELECT 1 FROM WDM_MAIL_TRANS T WHERE T.MAIL_NO = M.MAIL_NO AND T.SENDER = :USERNAME" + sRange("T.TRANS_DATE", "D") + ")" +
                sFilters + " ORDER BY M.MAIL_NO",
                "USERNAME", sUserName, "MAIL_TYPE", (int)mailType, "DF", sDate(sFromDate), "DT", sDate(sToDate),
                "SEGMENT_NO", sSegmentNo, "SUBJECT", sSubject, "MAIL_FROM", sFromSender, "SENT_TO", sToRecipent, "DETAILS", sDetails,
                "CDF", sDate(sArchivedFromDate), "CDT", sDate(sArchivedToDate), "MDF", sDate(sMailFromDate), "MDT", sDate(sMailToDate)));
        }

        private static readonly string sFilters = sLike("M.ARCHIVE_NO", "SEGMENT_NO") + sLike("M.SUBJECT", "SUBJECT") + sLike("M.MAIL_FROM", "MAIL_FROM") +
            sLike("M.SENT_TO", "SENT_TO") + sLike("M.MAIL_DETAILS", "DETAILS") + sRange("M.CREATION_DATE", "CD") + sRange("M.MAIL_DATE", "MD");

        private static string sLike(string sColumn, string sName)
        {
            return string.Format(" AND (COALESCE(:{1}, '') = '' OR {0} ILIKE '%' || :{1} || '%')", sColumn, sName);
        }

        // :<name>F and :<name>T, text dates dd-mm-yyyy, both days included
        private static string sRange(string sColumn, string sName)
        {
            return string.Format(" AND (CAST(:{1}F AS TEXT) IS NULL OR {0} >= to_date(:{1}F, 'DD-MM-YYYY'))" +
                " AND (CAST(:{1}T AS TEXT) IS NULL OR {0} < to_date(:{1}T, 'DD-MM-YYYY') + 1)", sColumn, sName);
        }

        private static string sDate(string s)
        {
            return string.IsNullOrEmpty(s) || s.ToLower() == "dd-mm-yyyy" ? null : s;
        }

        private static List<MailObject> lstMails(DataTable dt)
        {
            List<MailObject> lst = new List<MailObject>();
            foreach (DataRow dr in dt.Rows)
                lst.Add(new MailObject
                {
                    MailNo = Convert.ToInt32(dr["MAIL_NO"]), MailType = (MailObject.MailTypeEnum)Convert.ToInt32(dr["MAIL_TYPE"]),
                    MailDate = dtDate(dr["MAIL_DATE"]), Subject = dr["SUBJECT"] as string, ReceivedDate = dtDate(dr["RECEIVED_DATE"]),
                    MailDetails = dr["MAIL_DETAILS"] as string, MailFrom = dr["MAIL_FROM"] as string, SentTo = dr["SENT_TO"] as string,
                    ReceivedBy = dr["RECEIVED_BY"] as string, SenderSource = dr["SENDER_SOURCE"] == DBNull.Value ? 0 : Convert.ToInt32(dr["SENDER_SOURCE"]),
                    CreatedBy = dr["CREATED_BY"] as string, CreationDate = dtDate(dr["CREATION_DATE"]), ModifiedBy = dr["MODIFIED_BY"] as string,
                    ModificationDate = dtDate(dr["MODIFICATION_DATE"]), ArchiveNo = dr["ARCHIVE_NO"] as string,
                    TransID = dr["TRANS_ID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["TRANS_ID"])
                });
            return lst;
        }

        private static DateTime dtDate(object o)
        {
            return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;
        }

        #endregion

        #region Users and contacts

        // the users of the groups (comma list of group IDs)
        public DataTable getGroupUsers(string sGroupIDs)
        {
            return oDB.dtFill("SELECT DISTINCT E.ID, E.USERNAME, E.FULL_NAME, E.FULL_NAME2, E.EMAIL FROM WFL_USER_GROUPS G " +
                "JOIN WFL_EMPLOYEES E ON E.USERNAME = G.USERNAME WHERE G.GROUP_ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[])) ORDER BY E.ID",
                "IDS", sGroupIDs);
        }

        public DataTable GetContactName(string sEmail)
        {
            return oDB.dtFill("SELECT ID, NAME FROM WDM_CONTACTS WHERE lower(EMAIL) = lower(:EMAIL) ORDER BY ID", "EMAIL", sEmail);
        }

        #endregion
    }
}
