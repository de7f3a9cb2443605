/*
 * Checks that a stamp inserted for a seeded employee is readable through Stamps and through a
 * DMSUserObjects for the same ID, and that deletes show there too; the stamp serial read back from
 * GetStamps drives update, lookup and delete.
 */
using System.Data;
using Mibera.WorkFlow.BLL.DMS;
using Xunit;

namespace Mibera.Workflow.Tests
{
    [Collection("Database")]
    public class StampsTests
    {
        [Fact]
        public void Stamps_signature_and_names_of_a_user()
        {
            new Mibera.WorkFlow.DAL.DBHelper().nExecute("INSERT INTO WFL_EMPLOYEES (ID, FULL_NAME, FULL_NAME2) VALUES (6201, 'Kim', 'كيم'); " +
                "INSERT INTO HRS_SIGNATURES (EMP_ID, SIGNATURE_IMAGE) VALUES (6201, '/s6/kim')");
            Stamps oStamps = new Stamps();
            oStamps.InsertStamp("Received", "/s6/r", "6201");
            DataTable dt = new DataTable();
            oStamps.GetStamps(dt, "6201");
            string sSerial = dt.Rows[0]["SERIAL"].ToString();
            oStamps.UpdateStamp(sSerial, "Approved");
            oStamps.GetStampInfo(dt = new DataTable(), sSerial);
            Assert.Equal("Approved", dt.Rows[0]["STAMP_NAME"]);
            DMSUserObjects oUser = new DMSUserObjects(6201, "s6.kim");
            Assert.Equal(sSerial, oUser.UserStamps.Rows[0]["SERIAL"].ToString());
            Assert.Equal("/s6/kim", oUser.UserSignature.Rows[0]["SIGNATURE_IMAGE"]);
            Assert.Equal("Kim كيم", oUser.UserFullName(0) + " " + oUser.UserFullName(1));
            oStamps.DeleteStamp(sSerial);
            oStamps.DeleteSignature("6201");
            // The same oUser is read after the deletes, so both tables must be queried afresh on
            // each access for this sum to reach zero.
            Assert.Equal(0, oUser.UserStamps.Rows.Count + oUser.UserSignature.Rows.Count);
        }
    }
}
