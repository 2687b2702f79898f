/*
 * Contract pairing a short DdvID key with its decimal Ddv value.
 */
namespace PosTables.Core
{
    public interface ITax 
    {
        short DdvID { get; set; }
        decimal Ddv { get; set; }
    }
}
