/*
 * Exercises the DMS contact store and the fax settings store against the shared database. Contacts
 * are added, then listed by name, fax or send type. The tests also check for an existing email or
 * fax, join contacts into email and fax strings, and update and delete them. Fax settings go
 * through insert, lookup by name, update and delete.
 */
using System.Data;
using System.Linq;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class ContactsTests
    {
        [Fact]
        public void Contacts_are_kept_searched_and_give_their_fax_or_email()
        {
            Contacts oC = new Contacts();
            oC.AddContact("c6 Nile", "nile@c6.test", 0, "", "");
            oC.AddContact("c6 Delta", "", 2025550106, "", "");
            // nIDs[0] must be the Delta contact and nIDs[1] the Nile one, as the fax lookup and
            // the single-row filter below show.
            int[] nIDs = oC.GetContacts("c6 ", null, 0, 0).AsEnumerable().Select(r => (int)r["ID"]).ToArray();
            Assert.Equal(nIDs[0], oC.GetContacts("", "", 2025550106, 1).Rows[0]["ID"]);
            Assert.Equal(nIDs[1], oC.GetContacts("c6", null, 0, 2).Rows.Cast<DataRow>().Single()["ID"]);
            bool bEmail, bFax;
            // The email matches despite its upper case, while 2025550107 belongs to no contact
            // until the update below, so bFax stays false.
            oC.ContactExists("NILE@c6.test", 2025550107, out bEmail, out bFax);
            Assert.True(bEmail && !bFax);
            Assert.Equal("c6 Nile", new Mail().GetContactName("NILE@c6.test").Rows[0]["NAME"]);
            Assert.Null(new Mail().GetContactName("no@c6.test"));
            string sIDs = string.Join(",", nIDs);
            Assert.Equal("nile@c6.test", oC.GetContactsEmails(sIDs));
            Assert.Equal(nIDs[0].ToString(), oC.FilterContacts(nIDs, Mibera.WorkFlow.DAL.DMS.SendType.Fax));
            oC.UpdateContact(nIDs[1], "c6 Nile", "", 2025550107, "");
            // Faxes are joined with semicolons, here with the updated contact's fax first.
            Assert.Equal("2025550107;2025550106", oC.GetContactsFaxes(sIDs));
            oC.DeleteContact(nIDs[1]);
            Assert.Equal(0, oC.GetContact(nIDs[1]).Rows.Count);
            oC.DeleteContacts(nIDs);
            // With no contacts left the fax string is null, not empty.
            Assert.Null(oC.GetContactsFaxes(sIDs));
        }

        [Fact]
        public void Fax_settings_are_kept()
        {
            FaxSettings oFax = new FaxSettings();
            oFax.Insert("10.6.0.1", "c6 fax", "Legal", "");
            int nID = oFax.GetAllFaxes().AsEnumerable().Where(r => (string)r["NAME"] == "c6 fax").Select(r => (int)r["ID"]).Single();
            oFax.Update(nID, "10.6.0.2", "c6 fax", "Sales");
            Assert.Equal("10.6.0.2", oFax.GetOneFax(nID).Rows[0]["IP"]);
            oFax.Delete(nID);
            Assert.Equal(0, oFax.GetOneFax(nID).Rows.Count);
        }
    }
}
