using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using MailObject = Mibera.WorkFlow.DAL.DMS.MailObject;
using Xunit;
using Status = Mibera.WorkFlow.DAL.DMS.Mail.MailStatus;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class MailTests
    {
        private readonly Mail oMail = new Mail();
        private static readonly int nYear = DateTime.Now.Year;

        private long nAdd(string sSubject, MailObject.MailTypeEnum type = MailObject.MailTypeEnum.Inward)
        {
            long nMailNo;
            oMail.AddMail(new MailObject { MailType = type, MailDate = DateTime.Now, Subject = sSubject, ReceivedDate = DateTime.Now,
                MailFrom = "Port Authority", SentTo = "Mail Desk", CreatedBy = "m6.clerk", CreationDate = DateTime.Now }, out nMailNo);
            return nMailNo;
        }

        [Fact]
        public void Mail_is_added_updated_archived_and_deleted()
        {
            long nMailNo;
            int nSerial = oMail.AddMail(new MailObject { MailType = MailObject.MailTypeEnum.Internal, MailDate = new DateTime(2024, 5, 6, 7, 8, 9),
                Subject = "Budget", CreatedBy = "m6.clerk", CreationDate = DateTime.Now }, out nMailNo);
            DataRow dr = oMail.getMail(nMailNo.ToString()).Rows[0];
            Assert.Equal("MIBERA - " + nYear + "/3/" + nSerial, dr["ARCHIVE_NO"]);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), dr["MAIL_DATE"]);
            oMail.UpdateMail(new MailObject { MailNo = (int)nMailNo, MailType = MailObject.MailTypeEnum.Internal, Subject = "Budget 2",
                ModifiedBy = "m6.chief", ModificationDate = DateTime.Now });
            Assert.Equal(1, oMail.UpdateMail((int)nMailNo, 77));
            dr = oMail.getMail(nMailNo.ToString()).Rows[0];
            Assert.Equal("Budget 2", dr["SUBJECT"]);
            Assert.Equal(77, dr["ARCHIVE_ID"]);
            oMail.deleteMail((int)nMailNo);
            Assert.Equal(0, oMail.getMail(nMailNo.ToString()).Rows.Count);
        }

        [Fact]
        public void Serial_counts_per_type_and_year()
        {
            long n = 0;
            Func<int, int, int> add = (nType, nMailYear) => oMail.AddMail(out n, nType, "", "S" + nType, "", "", "m6.clerk", "", "", "", "", nMailYear, 0);
            int nIn = add(1, nYear);
            int nOut = add(2, nYear);
            Assert.Equal(nIn + 1, add(1, nYear));
            Assert.Equal(nOut + 1, add(2, nYear));
            Assert.Equal(nIn + 2, add(1, nYear - 1));
            Assert.Equal(nIn + 2, add(1, nYear));
            Assert.Equal("MIBERA - " + nYear + "/1/" + (nIn + 2), oMail.getMail(n.ToString()).Rows[0]["ARCHIVE_NO"]);
        }

        [Fact]
        public void Inward_mail_goes_to_to_and_cc_recipients_who_read_pass_on_and_close_it()
        {
            long nMailNo = nAdd("Harbour fees");
            oMail.SendInwardMail(nMailNo, "m6.clerk", -1, "m6.clerk", "1,2", "m6.ann,m6.bob", "3", "m6.cy", "urgent");
            Assert.Equal(new[] { "TO", "TO", "CC" }, oMail.GetMailHistory((int)nMailNo).AsEnumerable().Select(r => (string)r["TRANS_TYPE"]));
            MailObject o = oMail.GetUserSideMail("m6.ann", "", "", Status.New).Single(m => m.MailNo == nMailNo);
            Assert.Equal("Harbour fees", o.Subject);
            oMail.UpdateMailTransStatus(o.TransID, Status.Read);
            Assert.DoesNotContain(oMail.GetUserSideMail("m6.ann", "", "", Status.New), m => m.MailNo == nMailNo);
            Assert.Single(oMail.GetUserSideMail("m6.ann", null, null, "MIBERA - ", "fees", "Port", "Desk", null, "dd-mm-yyyy", "",
                DateTime.Now.ToString("dd-MM-yyyy"), null, Status.Read, DateTime.Now.ToString("dd-MM-yyyy"), null), m => m.MailNo == nMailNo);
            Assert.Empty(oMail.GetUserSideMail("m6.ann", "", "", null, "Tax", null, null, null, null, null, null, null, Status.Read, null, null));

            Assert.Empty(oMail.checkMailTransExist(nMailNo, o.TransID).Rows);
            oMail.SendInwardMail(nMailNo, "m6.ann", o.TransID, "m6.clerk", "4", "m6.dan", "", "", "");
            Assert.Equal("m6.dan", oMail.checkMailTransExist(nMailNo, o.TransID).Rows[0]["RECEIVER"]);
            Assert.Equal(4, oMail.checkMailTransExist(nMailNo).Rows.Count);
            oMail.SetMailStatusIsClosed(o.TransID.ToString());
            Assert.Empty(oMail.GetUserSideMail("m6.ann", "", "", Status.Read));
        }

        [Fact]
        public void Sent_mail_dates_leave_an_empty_end_open()
        {
            long nMailNo = nAdd("Dock lease");
            oMail.SendInwardMail(nMailNo, "m6.eve", -1, "", "5", "m6.fay", "", "", "");
            Func<string, string, int> count = (sFrom, sTo) =>
                oMail.GetUserSentMail(sFrom, sTo, "m6.eve", MailObject.MailTypeEnum.Inward).Count(m => m.MailNo == nMailNo);
            string sToday = DateTime.Now.ToString("dd-MM-yyyy");
            Assert.Equal(1, count("", "dd-mm-yyyy"));
            Assert.Equal(1, count(sToday, sToday));
            Assert.Equal(0, count("", DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy")));
            Assert.Equal(0, count(DateTime.Now.AddDays(1).ToString("dd-MM-yyyy"), "DD-MM-YYYY"));
            Assert.Empty(oMail.GetUserSentMail("", "", "m6.eve", MailObject.MailTypeEnum.Outward));
            Assert.Single(oMail.GetUserSentMail("", "", "m6.eve", MailObject.MailTypeEnum.Inward, null, "lease", null, null, null, null, null, sToday, ""));
            Assert.Empty(oMail.GetUserSentMail("", "", "m6.eve", MailObject.MailTypeEnum.Inward, "2001/", null, null, null, null, null, null, null, null));
        }

        [Fact]
        public void Attachments_are_listed_copied_and_deleted()
        {
            long nMailNo = nAdd("Crane photos");
            Documents oDocs = new Documents();
            int nDoc = oDocs.CreateDocument("Photos", (int)nMailNo, 1, null);
            oDocs.AddDocumentFiles("/m6/a.jpg", "a.jpg", "~/m6/a.jpg", nDoc.ToString());
            oDocs.AddDocumentFiles("/m6/b.jpg", "b.jpg", "~/m6/b.jpg", nDoc.ToString());
            DataTable dt = oMail.getMailAttachments(nMailNo.ToString());
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("b.jpg", oMail.getMailAtt_byID(dt.Rows[1]["ID"].ToString()).Rows[0]["FILE_NAME"]);

            int nCopy = oDocs.CreateDocument("Copy", (int)nMailNo, 1, null);
            Assert.Equal(0, oMail.CheckMailcopies(nDoc));
            oMail.copy_mail_attachments(nDoc, nCopy);
            Assert.Equal(1, oMail.CheckMailcopies(nDoc));
            Assert.Equal(2, oDocs.getDocAttachments(nCopy).Rows.Count);
            oMail.DeleteLastAttachmentSerial(nCopy.ToString());
            oMail.deleteAttachment(dt.Rows[0]["ID"].ToString());
            Assert.Equal(new[] { "b.jpg", "a.jpg" }, oMail.getMailAttachments(nMailNo.ToString()).AsEnumerable().Select(r => (string)r["FILE_NAME"]));
        }

        [Fact]
        public void Group_users_and_contact_names_are_found()
        {
            new Mibera.WorkFlow.DAL.DBHelper().nExecute("INSERT INTO WFL_EMPLOYEES (ID, USERNAME, FULL_NAME) VALUES (6101, 'm6.gus', 'Gus'), (6102, 'm6.hal', 'Hal'); " +
                "INSERT INTO WFL_USER_GROUPS VALUES (6101, 'm6.gus'), (6102, 'm6.hal'), (6102, 'm6.gus')");
            Assert.Equal(new[] { "m6.gus", "m6.hal" }, oMail.getGroupUsers("6101, 6102").AsEnumerable().Select(r => (string)r["USERNAME"]));
            new Contacts().AddContact("Ivy Shipping", "ivy@m6.test", 0, "", "m6.clerk");
            Assert.Equal("Ivy Shipping", oMail.GetContactName("IVY@m6.test").Rows[0]["NAME"]);
            Assert.Null(oMail.GetContactName("nobody@m6.test"));
        }
    }
}
