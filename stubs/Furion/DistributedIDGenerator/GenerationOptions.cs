// Stand-in for Furion's GenerationOptions of ShortIDGen.
namespace Furion.DistributedIDGenerator;

public class GenerationOptions
{
    public int Length { get; set; } = 8;
    public bool UseNumbers { get; set; }
    public bool UseSpecialCharacters { get; set; }
}
