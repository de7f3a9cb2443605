using System;
using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;
using MailObject = Mibera.WorkFlow.DAL.DMS.MailObject;
using Status = Mibera.WorkFlow.DAL.DMS.Mail.MailStatus;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class MailTests
    {
        private readonly Mail oMail = new Mail();

        private long nAdd(string sSubject)
        {
            long nNo;
            oMail.AddMail(new MailObject { MailType = MailObject.MailTypeEnum.Inward, Subject = sSubject, CreationDate = DateTime.Now }, out nNo);
            return nNo;
        }

        [Fact]
        public void Mail_goes_to_group_users_who_read_pass_on_and_close_it()
        {
            new Mibera.WorkFlow.DAL.DBHelper().nExecute("INSERT INTO WFL_EMPLOYEES (ID, USERNAME) VALUES (6101, 'm6.ann'), (6102, 'm6.bob'); " +
                "INSERT INTO WFL_USER_GROUPS VALUES (6101, 'm6.ann'), (6101, 'm6.bob'), (6102, 'm6.ann')");
            Assert.Equal(2, oMail.getGroupUsers("6101,6102").Rows.Count);
            long nNo = nAdd("Harbour fees");
            oMail.UpdateMail(new MailObject { MailNo = (int)nNo, Subject = "Harbour dues" });
            oMail.UpdateMail((int)nNo, 77);
            oMail.SendInwardMail(nNo, "m6.clerk", -1, "", "6101,6102", "m6.ann,m6.bob", "3", "m6.cy", "");
            Assert.Equal("m6.cy", oMail.GetMailHistory((int)nNo).Rows[2]["RECEIVER"]);
            MailObject o = oMail.GetUserSideMail("m6.ann", "", "", Status.New).Single();
            oMail.UpdateMailTransStatus(o.TransID, Status.Read);
            Assert.Equal("Harbour dues", oMail.GetUserSideMail("m6.ann", null, null, "MIBERA", "dues", "", "", "", "dd-mm-yyyy", "", "", "", Status.Read,
                DateTime.Now.ToString("dd-MM-yyyy"), "").Single().Subject);
            oMail.SendInwardMail(nNo, "m6.ann", o.TransID, "", "4", "m6.dan", "", "", "");
            Assert.Equal("m6.dan", oMail.checkMailTransExist(nNo, o.TransID).Rows[0]["RECEIVER"]);
            Assert.Equal(4, oMail.checkMailTransExist(nNo).Rows.Count);
            oMail.SetMailStatusIsClosed(o.TransID.ToString());
            Assert.Empty(oMail.GetUserSideMail("m6.ann", "", "", Status.Read));
            oMail.deleteMail((int)nNo);
            Assert.Empty(oMail.getMail(nNo.ToString()).Rows);
        }

        [Fact]
        public void Serial_and_archive_number_count_per_type_and_year()
        {
            long n = 0;
            int nYear = DateTime.Now.Year;
            Func<int, int, int> add = (nType, nMailYear) => oMail.AddMail(out n, nType, "", "", "", "", "", "", "", "", "", nMailYear, 0);
            int nIn = add(1, nYear), nOut = add(2, nYear);
            Assert.Equal(nIn + 1, add(1, nYear));
            Assert.Equal(nOut + 1, add(2, nYear));
            Assert.Equal(nIn + 2, add(1, nYear - 1));
            Assert.Equal(nIn + 2, add(1, nYear));
            Assert.Equal("MIBERA - " + nYear + "/1/" + (nIn + 2), oMail.getMail(n.ToString()).Rows[0]["ARCHIVE_NO"]);
        }

        [Fact]
        public void Sent_mail_dates_leave_an_empty_end_open()
        {
            oMail.SendInwardMail(nAdd("Dock lease"), "m6.eve", -1, "", "5", "m6.fay", "", "", "");
            Func<string, string, int> count = (sFrom, sTo) => oMail.GetUserSentMail(sFrom, sTo, "m6.eve", MailObject.MailTypeEnum.Inward).Count;
            string sToday = DateTime.Now.ToString("dd-MM-yyyy");
            Assert.Equal(1, count("", "dd-mm-yyyy") * count(sToday, sToday));
            Assert.Equal(0, count("", DateTime.Now.AddDays(-1).ToString("dd-MM-yyyy")) + count(DateTime.Now.AddDays(1).ToString("dd-MM-yyyy"), ""));
            Assert.Empty(oMail.GetUserSentMail("", "", "m6.eve", MailObject.MailTypeEnum.Inward, null, "rent", null, null, null, null, null, sToday, ""));
        }
    }
}
