// Stand-in for the adapter to the remote ordering service, which cannot be had: one ordered line.
namespace RemoteTableServiceAdapter
{
    public class RemoteProduct
    {
        public int Id { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
    }
}
