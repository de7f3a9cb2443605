using System;

namespace Mibera.WorkFlow.DAL.DMS
{
    // One mail as the DMS pages show it: a row of WDM_MAILS.
    public class MailObject
    {
        public enum MailTypeEnum
        {
            Inward = 1,
            Outward = 2,
            Internal = 3
        }

        public int MailNo { get; set; }
        public MailTypeEnum MailType { get; set; }
        public DateTime MailDate { get; set; }
        public string Subject { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string MailDetails { get; set; }
        public string MailFrom { get; set; }
        public string SentTo { get; set; }
        public string ReceivedBy { get; set; }
        public int SenderSource { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime ModificationDate { get; set; }
        public string ArchiveNo { get; set; }
        // the receiver's transaction, in a user's mail lists
        public int TransID { get; set; }
    }
}
