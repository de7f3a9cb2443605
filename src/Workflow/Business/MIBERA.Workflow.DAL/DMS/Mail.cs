/*
 * Handles mail records in WDM_MAILS, their attachments and their routing transactions in
 * WDM_MAIL_TRANS. A mail is numbered per type and year through getMaxMailSerial and stored with
 * dates parsed from day-first text. It is then sent: SendInwardMail creates one transaction per
 * recipient, and each receiver's row moves through MailStatus until closed. The inbox and sent
 * listings share lstMails, which appends optional partial-text and date-range filters to a base
 * query and maps the rows to MailObject. sLike, sRange and sDate build those filters so that blank
 * input switches a condition off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Mibera.WorkFlow.DAL.DMS
{
    public class Mail
    {
        // a receiver's WDM_MAIL_TRANS.STATUS
        public enum MailStatus { New = 0, Read = 1, Transferred = 2 }

        private readonly DBHelper oDB = new DBHelper();

        private static string sTS(string sName)
        {
            // Empty text becomes NULL before parsing, so a blank date is stored as NULL. Any other
            // text must follow DD/MM/YYYY HH24:MI:SS.
            return "to_timestamp(NULLIF(:" + sName + ", ''), 'DD/MM/YYYY HH24:MI:SS')";
        }

        public int getMaxMailSerial(string sMailType, string sYear)
        {
            // Gives the highest serial so far for the type and year plus 1, or 1 when there is
            // none. Example: serials 1 to 7 give 8.
            return Convert.ToInt32(oDB.oScalar("SELECT COALESCE(MAX(MAIL_SERIAL), 0) + 1 FROM WDM_MAILS WHERE MAIL_TYPE = CAST(:T AS INTEGER) " +
                "AND MAIL_YEAR = CAST(:Y AS INTEGER)", "T", sMailType, "Y", sYear));
        }

        public long AddMail(int nType, string sMailDate, string sSubject, string sReceivedDate, string sDetails, string sCreatedBy, string sCreationDate,
            string sFrom, string sSentTo, string sReceivedBy, string sArchiveNo, int nYear, int nSerial, int nSenderSource)
        {
            // RETURNING MAIL_NO makes the scalar the generated mail number.
            return Convert.ToInt64(oDB.oScalar("INSERT INTO WDM_MAILS (MAIL_TYPE, MAIL_DATE, SUBJECT, RECEIVED_DATE, MAIL_DETAILS, CREATED_BY, CREATION_DATE, " +
                "MAIL_FROM, SENT_TO, RECEIVED_BY, ARCHIVE_NO, MAIL_YEAR, MAIL_SERIAL, SENDER_SOURCE) VALUES (:T, " + sTS("MD") + ", :S, " + sTS("RD") +
                ", :DT, :BY, " + sTS("CD") + ", :F, :TO, :RB, :A, :Y, :N, :SS) RETURNING MAIL_NO", "T", nType, "MD", sMailDate, "S", sSubject,
                "RD", sReceivedDate, "DT", sDetails, "BY", sCreatedBy, "CD", sCreationDate, "F", sFrom, "TO", sSentTo, "RB", sReceivedBy,
                "A", sArchiveNo, "Y", nYear, "N", nSerial, "SS", nSenderSource));
        }

        public int UpdateMail(int nMailNo, int nType, string sMailDate, string sSubject, string sReceivedDate, string sDetails, string sModifiedBy,
            string sModificationDate, string sFrom, string sSentTo, string sReceivedBy, int nSenderSource)
        {
            // ARCHIVE_NO, year and serial are left unchanged. The return is the affected row
            // count.
            return oDB.nExecute("UPDATE WDM_MAILS SET MAIL_TYPE = :T, MAIL_DATE = " + sTS("MD") + ", SUBJECT = :S, RECEIVED_DATE = " + sTS("RD") +
                ", MAIL_DETAILS = :DT, MODIFIED_BY = :BY, MODIFICATION_DATE = " + sTS("CD") + ", MAIL_FROM = :F, SENT_TO = :TO, RECEIVED_BY = :RB, " +
                "SENDER_SOURCE = :SS WHERE MAIL_NO = :NO", "NO", nMailNo, "T", nType, "MD", sMailDate, "S", sSubject, "RD", sReceivedDate,
                "DT", sDetails, "BY", sModifiedBy, "CD", sModificationDate, "F", sFrom, "TO", sSentTo, "RB", sReceivedBy, "SS", nSenderSource);
        }

        public int UpdateMail(int nMailNo, int nArchiveID)
        {
            // Links the mail to an archive record by its ID.
            return oDB.nExecute("UPDATE WDM_MAILS SET ARCHIVE_ID = :A WHERE MAIL_NO = :NO", "NO", nMailNo, "A", nArchiveID);
        }

        public DataTable getMail(string sMailNo)
        {
            return oDB.dtFill("SELECT * FROM WDM_MAILS WHERE MAIL_NO = CAST(:NO AS BIGINT)", "NO", sMailNo);
        }

        public void deleteMail(int nMailNo)
        {
            // The CTE removes the mail's transactions in the same statement as the mail.
            oDB.nExecute("WITH T AS (DELETE FROM WDM_MAIL_TRANS WHERE MAIL_NO = :NO) DELETE FROM WDM_MAILS WHERE MAIL_NO = :NO", "NO", nMailNo);
        }

        public DataTable getMailAtt(string sMailNo)
        {
            return oDB.dtFill("SELECT * FROM WDM_ATTACHMENTS WHERE MAIL_NO = CAST(:NO AS BIGINT) ORDER BY DOCUMENT_ID, SERIAL, VERSION_NO", "NO", sMailNo);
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
            // Removes every version of the highest serial, which is the attachment most recently
            // added under a new file name.
            oDB.nExecute("DELETE FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = CAST(:D AS INTEGER) AND SERIAL = " +
                "(SELECT MAX(SERIAL) FROM WDM_ATTACHMENTS WHERE DOCUMENT_ID = CAST(:D AS INTEGER))", "D", sDocumentID);
        }

        public void copy_mail_attachments(int nOldDocID, int nNewDocID)
        {
            // Copies each attachment row of the old document onto the new one, keeping serial,
            // version and path, so both documents point at the same files. MAIL_NO comes from the
            // new document.
            oDB.nExecute("INSERT INTO WDM_ATTACHMENTS (DOCUMENT_ID, MAIL_NO, FILE_NAME, FILE_PATH, VIRTUAL_PATH, SERIAL, VERSION_NO, CREATED_BY) " +
                "SELECT D.ID, D.MAIL_NO, FILE_NAME, FILE_PATH, VIRTUAL_PATH, SERIAL, VERSION_NO, A.CREATED_BY FROM WDM_ATTACHMENTS A, WDM_DOCUMENTS D " +
                "WHERE A.DOCUMENT_ID = :OLD AND D.ID = :NEW ORDER BY A.ID", "OLD", nOldDocID, "NEW", nNewDocID);
        }

        // how many other documents hold files of this one
        public int CheckMailcopies(int nDocumentID)
        {
            // Example: if files of document 4 also appear in documents 7 and 9, the result is 2. A
            // document sharing several files is counted once.
            return Convert.ToInt32(oDB.oScalar("SELECT COUNT(DISTINCT C.DOCUMENT_ID) FROM WDM_ATTACHMENTS A JOIN WDM_ATTACHMENTS C " +
                "ON C.FILE_PATH = A.FILE_PATH AND C.DOCUMENT_ID <> A.DOCUMENT_ID WHERE A.DOCUMENT_ID = :D", "D", nDocumentID));
        }

        // the mail's transactions; with a transaction ID, those passed on from it
        public DataTable checkMailTransExist(long nMailNo, int nTransID)
        {
            // A nTransID of -1 switches off the parent filter and returns all the mail's
            // transactions.
            return oDB.dtFill("SELECT * FROM WDM_MAIL_TRANS WHERE MAIL_NO = :NO AND (:T = -1 OR PARENT_TRANS_ID = :T) ORDER BY ID", "NO", nMailNo, "T", nTransID);
        }

        // a transaction for each To and Cc recipient (matching comma lists of IDs and user names)
        public void SendInwardMail(long nMailNo, string sSender, int nTransID, string sReceivedBy, string sToIDs, string sToNames,
            string sCcIDs, string sCcNames, string sComment)
        {
            // The ID and name lists are split and unnested in step, so the nth ID pairs with the
            // nth name. Blank names are dropped, and a blank ID is stored as NULL. Example: To
            // "4,9" with "u1,u2" and empty Cc lists give two TO rows. A nTransID of -1 leaves
            // PARENT_TRANS_ID NULL.
            oDB.nExecute("INSERT INTO WDM_MAIL_TRANS (MAIL_NO, SENDER, RECEIVER, RECEIVER_ID, TRANS_TYPE, PARENT_TRANS_ID, RECEIVED_BY, COMMENTS) " +
                "SELECT :NO, :S, trim(U), CAST(NULLIF(trim(I), '') AS INTEGER), T, NULLIF(:T, -1), :RB, :C FROM " +
                "(SELECT unnest(string_to_array(:TI, ',')) I, unnest(string_to_array(:TU, ',')) U, 'TO' T UNION ALL " +
                "SELECT unnest(string_to_array(:CI, ',')), unnest(string_to_array(:CU, ',')), 'CC') R WHERE trim(U) <> ''",
                "NO", nMailNo, "S", sSender, "T", nTransID, "RB", sReceivedBy, "C", sComment, "TI", sToIDs, "TU", sToNames, "CI", sCcIDs, "CU", sCcNames);
        }

        public void UpdateMailTransStatus(int nTransID, MailStatus status)
        {
            // ACTION_DATE is stamped with the time of the change.
            oDB.nExecute("UPDATE WDM_MAIL_TRANS SET STATUS = :S, ACTION_DATE = now() WHERE ID = :ID", "ID", nTransID, "S", (int)status);
        }

        public void SetMailStatusIsClosed(string sTransIDs)
        {
            // Closed transactions drop out of GetUserSideMail, which keeps only IS_CLOSED = 0.
            oDB.nExecute("UPDATE WDM_MAIL_TRANS SET IS_CLOSED = 1, ACTION_DATE = now() WHERE ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[]))", "IDS", sTransIDs);
        }

        public DataTable GetMailHistory(int nMailNo)
        {
            // The LEFT JOINs keep transactions whose sender or receiver has no employee row; their
            // names come back null.
            return oDB.dtFill("SELECT T.*, S.FULL_NAME AS SENDER_NAME, R.FULL_NAME AS RECEIVER_NAME FROM WDM_MAIL_TRANS T LEFT JOIN WFL_EMPLOYEES S " +
                "ON S.USERNAME = T.SENDER LEFT JOIN WFL_EMPLOYEES R ON R.USERNAME = T.RECEIVER WHERE T.MAIL_NO = :NO ORDER BY T.ID", "NO", nMailNo);
        }

        public List<MailObject> GetUserSideMail(string sUserName, string sFromDate, string sToDate, MailStatus status)
        {
            // All optional filters are null, so only the user, status and transaction date range
            // apply.
            return GetUserSideMail(sUserName, sFromDate, sToDate, null, null, null, null, null, null, null, null, null, status, null, null);
        }

        // the receiver's open mail; text filters match a part, an empty or 'dd-mm-yyyy' date is an open end
        public List<MailObject> GetUserSideMail(string sUserName, string sFromDate, string sToDate, string sSegmentNo, string sSubject, string sFrom,
            string sTo, string sDetails, string sArchivedFrom, string sArchivedTo, string sMailFrom, string sMailTo, MailStatus status,
            string sActionFrom, string sActionTo)
        {
            // lstMails binds :DF/:DT for TRANS_DATE. The :ADF/:ADT pair for ACTION_DATE is
            // appended through oMore.
            return lstMails("SELECT M.*, T.ID AS TRANS_ID FROM WDM_MAIL_TRANS T JOIN WDM_MAILS M ON M.MAIL_NO = T.MAIL_NO WHERE T.RECEIVER = :U " +
                "AND T.STATUS = :ST AND T.IS_CLOSED = 0" + sRange("T.TRANS_DATE", "D") + sRange("T.ACTION_DATE", "AD"), sUserName, (int)status,
                sFromDate, sToDate, sSegmentNo, sSubject, sFrom, sTo, sDetails, sArchivedFrom, sArchivedTo, sMailFrom, sMailTo, "ADF", sDate(sActionFrom), "ADT", sDate(sActionTo));
        }

        public List<MailObject> GetUserSentMail(string sFromDate, string sToDate, string sUserName, MailObject.MailTypeEnum mailType)
        {
            return GetUserSentMail(sFromDate, sToDate, sUserName, mailType, null, null, null, null, null, null, null, null, null);
        }

        // mail of the type that the user sent between the two dates
        public List<MailObject> GetUserSentMail(string sFromDate, string sToDate, string sUserName, MailObject.MailTypeEnum mailType, string sSegmentNo,
            string sSubject, string sFrom, string sTo, string sDetails, string sArchivedFrom, string sArchivedTo, string sMailFrom, string sMailTo)
        {
            // Here :ST carries the mail type, not a status. The user must have sent at least one
            // transaction on the mail within the date range, and TRANS_ID is 0 for every row.
            return lstMails("SELECT M.*, 0 AS TRANS_ID FROM WDM_MAILS M WHERE M.MAIL_TYPE = :ST AND EXISTS (SELECT 1 FROM WDM_MAIL_TRANS T " +
                "WHERE T.MAIL_NO = M.MAIL_NO AND T.SENDER = :U" + sRange("T.TRANS_DATE", "D") + ")", sUserName, (int)mailType,
                sFromDate, sToDate, sSegmentNo, sSubject, sFrom, sTo, sDetails, sArchivedFrom, sArchivedTo, sMailFrom, sMailTo);
        }

        private List<MailObject> lstMails(string sSQL, string sUserName, int nStatus, string sFromDate, string sToDate, string sSegmentNo, string sSubject,
            string sFrom, string sTo, string sDetails, string sArchivedFrom, string sArchivedTo, string sMailFrom, string sMailTo, params object[] oMore)
        {
            // These bind names pair with the placeholders in the base SQL and in the filters
            // below. Every date goes through sDate, so blanks and the dd-mm-yyyy placeholder
            // become null.
            object[] oParams = { "U", sUserName, "ST", nStatus, "DF", sDate(sFromDate), "DT", sDate(sToDate), "SN", sSegmentNo, "S", sSubject, "F", sFrom,
                "TO", sTo, "DE", sDetails, "CDF", sDate(sArchivedFrom), "CDT", sDate(sArchivedTo), "MDF", sDate(sMailFrom), "MDT", sDate(sMailTo) };
            // ORDER BY 1 sorts by the first selected column, then by TRANS_ID.
            DataTable dt = oDB.dtFill(sSQL + sLike("ARCHIVE_NO", "SN") + sLike("SUBJECT", "S") + sLike("MAIL_FROM", "F") + sLike("SENT_TO", "TO") +
                sLike("MAIL_DETAILS", "DE") + sRange("M.CREATION_DATE", "CD") + sRange("M.MAIL_DATE", "MD") + " ORDER BY 1, TRANS_ID", oParams.Concat(oMore).ToArray());
            List<MailObject> lst = new List<MailObject>();
            // n and d turn nulls into 0 and DateTime.MinValue, so numeric and date fields of
            // MailObject always get a value.
            foreach (DataRow r in dt.Rows)
                lst.Add(new MailObject { MailNo = n(r["MAIL_NO"]), MailType = (MailObject.MailTypeEnum)n(r["MAIL_TYPE"]), MailDate = d(r["MAIL_DATE"]),
                    Subject = r["SUBJECT"] as string, ReceivedDate = d(r["RECEIVED_DATE"]), MailDetails = r["MAIL_DETAILS"] as string,
                    MailFrom = r["MAIL_FROM"] as string, SentTo = r["SENT_TO"] as string, ReceivedBy = r["RECEIVED_BY"] as string,
                    SenderSource = n(r["SENDER_SOURCE"]), CreatedBy = r["CREATED_BY"] as string, CreationDate = d(r["CREATION_DATE"]),
                    ModifiedBy = r["MODIFIED_BY"] as string, ModificationDate = d(r["MODIFICATION_DATE"]), ArchiveNo = r["ARCHIVE_NO"] as string,
                    TransID = n(r["TRANS_ID"]) });
            return lst;
        }

        private static string sLike(string sColumn, string sName)
        {
            // Example: ("SUBJECT", "S") with :S = "fax" keeps subjects containing fax in any case;
            // a null or empty :S keeps all rows.
            return string.Format(" AND (COALESCE(:{1}, '') = '' OR M.{0} ILIKE '%' || :{1} || '%')", sColumn, sName);
        }

        // :<name>F to :<name>T, dd-mm-yyyy, both days in
        private static string sRange(string sColumn, string sName)
        {
            // The CAST lets a null parameter be tested. The upper bound is the day after :xT and
            // is exclusive, so times late on the end day still count.
            return string.Format(" AND (CAST(:{1}F AS TEXT) IS NULL OR {0} >= to_date(:{1}F, 'DD-MM-YYYY')) AND (CAST(:{1}T AS TEXT) IS NULL " +
                "OR {0} < to_date(:{1}T, 'DD-MM-YYYY') + 1)", sColumn, sName);
        }

        private static string sDate(string s)
        {
            // The placeholder dd-mm-yyyy, in any case, counts as no date.
            return string.IsNullOrEmpty(s) || s.ToLower() == "dd-mm-yyyy" ? null : s;
        }

        private static int n(object o)
        {
            // DBNull maps to 0; any other value goes through Convert.ToInt32.
            return o == DBNull.Value ? 0 : Convert.ToInt32(o);
        }

        private static DateTime d(object o)
        {
            // DBNull or any non-DateTime value becomes DateTime.MinValue.
            return o as DateTime? ?? DateTime.MinValue;
        }

        public DataTable getGroupUsers(string sGroupIDs)
        {
            // DISTINCT keeps a user who belongs to several of the listed groups only once.
            return oDB.dtFill("SELECT DISTINCT E.ID, E.USERNAME, E.FULL_NAME, E.FULL_NAME2, E.EMAIL FROM WFL_USER_GROUPS G JOIN WFL_EMPLOYEES E " +
                "ON E.USERNAME = G.USERNAME WHERE G.GROUP_ID = ANY(CAST(string_to_array(:IDS, ',') AS INTEGER[])) ORDER BY E.ID", "IDS", sGroupIDs);
        }

        public DataTable GetContactName(string sEmail)
        {
            // The email is compared case-insensitively, and several contacts can match.
            return oDB.dtFill("SELECT ID, NAME FROM WDM_CONTACTS WHERE lower(EMAIL) = lower(:E) ORDER BY ID", "E", sEmail);
        }
    }
}
