/*
 * Supplies an email and an access token, plus an authorization code and an ID token for a given
 * server client id.
 */
namespace GooglePlayGames
{
    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();
        
        string GetAuthorizationCode(string serverClientId);

        string GetIdToken(string serverClientId);

    }
}
