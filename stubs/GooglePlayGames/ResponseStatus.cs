// Stand-in for Google Play Games' result codes: success is a positive value, a failure a negative one.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        Timeout = -1
    }
}
