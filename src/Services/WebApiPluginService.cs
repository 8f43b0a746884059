/*
 * Gives a customer a new enabled key pair and adds it to the collection returned by
 * WebApiCachingUserData.Data(). The public key is 32 and the secret key 64 random lowercase hex
 * characters.
 */
using DraraZo.Web.Framework.WebApi.Caching;
using System;
using System.Security.Cryptography;

namespace DraraZo.WebApi.Services
{
    public class WebApiPluginService : IWebApiPluginService
    {
        /// <summary>
        /// Makes a new enabled key pair for the customer; it signs requests from then on.
        /// </summary>
        public void CreateKeys(int customerId)
        {
            // No existing entry for the customer is looked up here. Each call adds another entry.
            WebApiCachingUserData.Data().Add(new WebApiUserCacheData
            {
                CustomerId = customerId,
                PublicKey = RandomKey(16),
                SecretKey = RandomKey(32),
                Enabled = true
            });
        }

        private static string RandomKey(int size)
        {
            var bytes = new byte[size];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            // Turns size random bytes into 2 × size hex characters. For example, bytes 0x0A and
            // 0xFF give "0A-FF", which becomes "0aff" once the dashes are removed and the letters
            // are lowercased.
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
