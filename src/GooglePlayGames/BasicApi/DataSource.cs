/*
 * Read sources, cache-or-network or network only; the first is 0 and therefore the default.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
