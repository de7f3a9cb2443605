/*
 * Tests DMS mail. Inward mail goes to the users of groups and to named users, who read it, pass it
 * on and close it. Mail serials and archive numbers count per type and year, and sent-mail search
 * treats an empty end date as open.
 */
using System;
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

        /// <summary>
        /// Adds an inward mail with only a subject and returns its number as int.
        /// </summary>
        private int nAdd(string sSubject) { oMail.AddMail(new MailObject { MailType = MailObject.MailTypeEnum.Inward, Subject = sSubject }, out long n); return (int)n; }

        [Fact]
        public void Mail_goes_to_group_users_who_read_pass_on_and_close_it()
        {
            new Mibera.WorkFlow.DAL.DBHelper().nExecute("INSERT INTO WFL_EMPLOYEES (USERNAME) VALUES ('m6.ann'), ('m6.bob'); " +
                "INSERT INTO WFL_USER_GROUPS VALUES (6101, 'm6.ann'), (6101, 'm6.bob'), (6102, 'm6.ann')");
            // m6.ann is in both groups but is counted once, giving two users.
            Assert.Equal(2, oMail.getGroupUsers("6101,6102").Rows.Count);
            int nNo = nAdd("Fees");
            oMail.UpdateMail(new MailObject { MailNo = nNo, Subject = "Dues" });
            oMail.UpdateMail(nNo, 77);
            // Sent with -1 here, and with ann's transaction ID when she passes it on below; the
            // third history row goes to the named receiver m6.cy.
            oMail.SendInwardMail(nNo, "m6.clerk", -1, "", "1,2", "m6.ann,m6.bob", "3", "m6.cy", "");
            Assert.Equal("m6.cy", oMail.GetMailHistory(nNo).Rows[2]["RECEIVER"]);
            var o = Assert.Single(oMail.GetUserSideMail("m6.ann", "", "", Status.New));
            oMail.UpdateMailTransStatus(o.TransID, Status.Read);
            // Found by the part Due of the subject, the Read status and today's date.
            Assert.Equal("Dues", oMail.GetUserSideMail("m6.ann", null, null, "", "Due", "", "", "", "dd-mm-yyyy", "", "", "", Status.Read,
                $"{DateTime.Now:dd-MM-yyyy}", "")[0].Subject);
            oMail.SendInwardMail(nNo, "m6.ann", o.TransID, "", "4", "m6.dan", "", "", "");
            Assert.Equal("m6.dan", oMail.checkMailTransExist(nNo, o.TransID).Rows[0]["RECEIVER"]);
            // Closing her transaction removes the mail from ann's read list.
            oMail.SetMailStatusIsClosed("" + o.TransID);
            Assert.Empty(oMail.GetUserSideMail("m6.ann", "", "", Status.Read));
            oMail.deleteMail(nNo);
            Assert.Empty(oMail.getMail("" + nNo).Rows);
        }

        [Fact]
        public void Serial_and_archive_number_count_per_type_and_year()
        {
            long n = 0;
            int nYear = DateTime.Now.Year;
            Func<int, int, int> add = (nType, nYearsBack) => oMail.AddMail(out n, nType, "", "", "", "", "", "", "", "", "", nYear - nYearsBack, 0);
            int nIn = add(1, 0);
            add(2, 0);
            // The type 2 mail in between doesn't advance the type 1 serial.
            Assert.Equal(nIn + 1, add(1, 0));
            Assert.Equal(nIn + 2, add(1, 1));
            // The past-year mail leaves this year's type 1 count alone, so this mail also gets nIn
            // + 2; the archive number carries the year, the type and that serial.
            Assert.Equal(nIn + 2, add(1, 0));
            Assert.Equal($"MIBERA - {nYear}/1/{nIn + 2}", oMail.getMail("" + n).Rows[0]["ARCHIVE_NO"]);
        }

        [Fact]
        public void Sent_mail_dates_leave_an_empty_end_open()
        {
            oMail.SendInwardMail(nAdd("Lease"), "m6.eve", -1, "", "5", "m6.fay", "", "", "");
            var t = MailObject.MailTypeEnum.Inward;
            Assert.Single(oMail.GetUserSentMail("", "dd-mm-yyyy", "m6.eve", t));
            // An end date of yesterday excludes today's mail, and below the subject filter rent
            // doesn't match Lease.
            Assert.Empty(oMail.GetUserSentMail("", $"{DateTime.Now.AddDays(-1):dd-MM-yyyy}", "m6.eve", t));
            Assert.Empty(oMail.GetUserSentMail("", "", "m6.eve", t, null, "rent", null, null, null, null, null, null, null));
        }
    }
}
