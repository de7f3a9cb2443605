namespace Mibera.WorkFlow.DAL.DMS
{
    // how a contact is sent mail: by fax number or by email address
    public enum SendType
    {
        Fax = 1,
        Email = 2
    }
}
