namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Sets whether loading of data should allow retrieving cached data before making
    /// a network request to retrieve fresh data.
    /// </summary>
	public enum DataSource
	{
		/// <summary>
		/// ReadCacheOrNetwork is 0, so it is the default when no source is given.
		/// </summary>
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
