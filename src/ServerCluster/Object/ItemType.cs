namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>The kind of an item (activity or record) that can be related to an entity.</summary>
    public enum ItemType
    {
        None = 0,
        Task = 1,
        Note = 2,
        PhoneCall = 3,
        Email = 4,
        Opportunity = 5,
        Invoice = 6,
        Waybill = 7,
        Ticket = 8,
        Calendar = 9,
        Document = 10,
        Scan = 11
    }
}
