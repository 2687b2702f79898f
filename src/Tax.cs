/*
 * One tax rate, Ddv, found by the DdvID a product carries.
 */
namespace PosTables.Core
{
    public class Tax : ITax
    {
        public short DdvID { get; set; }
        public decimal Ddv { get; set; }
    }
}
