namespace PosTables.Core
{
    /// <summary>
    /// Named in the catalog and invoicing contracts that the host program implements; this
    /// library reads none of its members.
    /// </summary>
    public class TableLinkerItemDto
    {
    }
}
