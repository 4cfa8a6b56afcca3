// Stand-in for Google Play Games' result codes: success is a positive value, failures are zero or negative.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        Failed = 0,
        NotAuthorized = -1,
        Timeout = -2,
        InternalError = -3
    }
}
