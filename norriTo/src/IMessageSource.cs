/*
 * Enums for local bubble colors and for local versus remote bubble type.
 */
namespace norriTo
{
    public enum BubbleColorLocal
    {
        Mint,
        Pink,
    }

    public enum BubbleType
    {
        Local,
        Remote
    }
}
