/*
 * Business-layer front for contact records. Every call goes to one data-layer Contacts object,
 * which the constructor creates and the object reuses for its whole lifetime. Lookups return
 * DataTables and writes return nothing. The duplicate check reports email and fax matches
 * separately through two out flags.
 */
using Mibera.WorkFlow.DAL.DMS;
using System.Data;

namespace Mibera.WorkFlow.BLL.DMS
{
    public class Contacts
    {
        private Mibera.WorkFlow.DAL.DMS.Contacts contactsDal = null;

        public Contacts()
        {
            contactsDal = new Mibera.WorkFlow.DAL.DMS.Contacts();
        } 

        /// <summary>
        /// The fax number is an int here, a decimal when adding or checking duplicates, and a long
        /// when updating, so callers convert between these widths themselves.
        /// </summary>
        public DataTable GetContacts(string name, string email, int faxNo, int sendByType)
        {
            DataTable dtContacts = contactsDal.GetContacts(name, email, faxNo, sendByType);
            return dtContacts;
        } 

        public DataTable GetContact(int contactID)
        {
            DataTable dtContact = contactsDal.GetContact(contactID);
            return dtContact;
        }

        public void AddContact(string name, string email, decimal faxNo, string description, string createdBy)
        {
            contactsDal.AddContact(name, email, faxNo, description, createdBy);
        }

        public void ContactExists(string email, decimal faxNo, out bool bEmail, out bool bFax)
        {
            contactsDal.ContactExists(email, faxNo, out bEmail, out bFax);
        }

        public void UpdateContact(int contactID, string name, string email, long faxNo, string description)
        {
            contactsDal.UpdateContact(contactID, name, email, faxNo, description);
        }

        public void DeleteContact(int contactID)
        {
            contactsDal.DeleteContact(contactID, false);
        }

        /// <summary>
        /// Every id goes through the same data-layer instance with the flag set to true.
        /// CloseConnection runs once after the loop, even for an empty array. The single delete
        /// passes false and makes no CloseConnection call.
        /// </summary>
        public void DeleteContacts(int[] contactsIDs)
        {
            for (int i = 0; i < contactsIDs.Length; i++)
            {
                contactsDal.DeleteContact(contactsIDs[i], true);
            }
            contactsDal.CloseConnection();
        }

        /// <summary>
        /// Faxes and emails come from the same data call and differ only in the SendType passed.
        /// Both return one string from the data layer.
        /// </summary>
        public string GetContactsFaxes(string contactCsvIDs)
        {
            return contactsDal.GetContactsSendAddres(contactCsvIDs, SendType.Fax);
        }

        public string GetContactsEmails(string contactCsvIDs)
        {
            return contactsDal.GetContactsSendAddres(contactCsvIDs, SendType.Email);
        }

        public string FilterContacts(int[] contactsIDs, SendType sendType)
        {
           return contactsDal.FilterContacts(contactsIDs, sendType);
        }
    }
}
