// Stand-in for Furion's Oops: the exception to throw, with the given message.
namespace Furion.FriendlyException;

public static class Oops
{
    public static Exception Bah(string errorMessage) => new(errorMessage);
}
