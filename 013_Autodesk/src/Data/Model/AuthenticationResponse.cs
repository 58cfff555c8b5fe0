/*
 * Plain holder for a token reply: token type, expiry value and access token.
 */
namespace Autodesk.Data.Model
{
public class AuthenticationResponse
{
    public string token_type;
    public int expires_in;
    public string access_token;
    public AuthenticationResponse()
    {
    }
}




}
