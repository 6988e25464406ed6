/*
 * Pairs a numeric GPS precision level with the name shown for it.
 */
namespace GarleRex.ViewModels
{
    public class GpsPrecisionItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
