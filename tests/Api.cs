/*
 * Starts the host once for the whole test run and sends requests to it in memory through an
 * HttpServer, with no network. Each request carries a public key and a Base64 HMAC-SHA256 of the
 * method, a newline and the full URL under the secret key. Tests run one at a time because they
 * share this host and its store.
 */
using DraraZo.Host;
using DraraZo.Web.Framework.WebApi.Caching;
using System;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraraZo.WebApi.Tests
{
    /// <summary>
    /// Sends requests to the plug-in as the host starts it, signed with the admin's keys unless others are given.
    /// </summary>
    internal static class Api
    {
        public static readonly HttpConfiguration Configuration = Startup.Start();
        private static readonly HttpClient Client = new HttpClient(new HttpServer(Configuration));

        public static string Send(string method, string url, int status, string body = null, WebApiUserCacheData keys = null)
        {
            // Without keys of its own, the request is signed with the admin's.
            var request = Signed(method, url, keys ?? Startup.AdminKeys);
            if (body != null)
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            }
            return Read(request, status);
        }

        public static string Read(HttpRequestMessage request, int status)
        {
            var response = Client.SendAsync(request).Result;
            var text = response.Content == null ? "" : response.Content.ReadAsStringAsync().Result;
            Assert.True(status == (int)response.StatusCode, (int)response.StatusCode + " " + text);
            return text;
        }

        public static HttpRequestMessage Signed(string method, string url, WebApiUserCacheData keys)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), "http://localhost/" + url);
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(keys.SecretKey)))
            {
                // The server upper-cases the method before computing its signature, so callers
                // must pass the method in upper case or the two signatures differ and the check
                // fails.
                var signature = hmac.ComputeHash(Encoding.UTF8.GetBytes(method + "\n" + request.RequestUri.OriginalString));
                request.Headers.Add("DraraZo-Api-PublicKey", keys.PublicKey);
                request.Headers.Add("DraraZo-Api-Signature", Convert.ToBase64String(signature));
            }
            return request;
        }
    }
}
