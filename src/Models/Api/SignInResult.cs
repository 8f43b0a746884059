/*
 * Pairs a username with a public key and a secret key.
 */
namespace DraraZo.WebApi.Models.Api
{
    public class SignInResult
    {
        public string Username { get; set; }
        public string PublicKey { get; set; }
        public string SecretKey { get; set; }
    }
}
