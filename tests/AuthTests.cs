/*
 * Checks the API's request signing and permission rules and the paging of the OData Stores set.
 * Each request goes through the Api helper with the status it should return, and the JSON bodies
 * that come back are inspected.
 */
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Stores;
using DraraZo.Host;
using DraraZo.Web.Framework.WebApi.Caching;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace DraraZo.WebApi.Tests
{
    public class AuthTests
    {
        [Fact]
        public void Requests_need_a_valid_signature_and_the_permission()
        {
            // An unsigned request gets 401, and so does one signed with the admin public key but a
            // guessed secret.
            Api.Read(new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/v1/Merchants"), 401);
            var forged = Api.Signed("GET", "api/v1/Merchants", new WebApiUserCacheData { PublicKey = Startup.AdminKeys.PublicKey, SecretKey = "guess" });
            Api.Read(forged, 401);

            // A newly registered user signs in to get a key pair. Their validly signed request is
            // expected to get 403 for lacking the permission, while the call made without explicit
            // keys gets 200.
            Api.Send("POST", "api/v1/Registration", 200, "{\"Email\":\"fay@drarazo.test\",\"Username\":\"fay\",\"Password\":\"pw\"}");
            var keys = JObject.Parse(Api.Send("POST", "api/v1/SignIn", 200, "{\"Username\":\"fay\",\"Password\":\"pw\"}"));
            Api.Send("GET", "api/v1/Merchants", 403, null, new WebApiUserCacheData { PublicKey = (string)keys["PublicKey"], SecretKey = (string)keys["SecretKey"] });
            Api.Send("GET", "api/v1/Merchants", 200);
        }

        [Fact]
        public void More_than_a_page_of_stores_gives_a_next_link()
        {
            // The set starts with no next link. After 101 stores are inserted, a page holds 100 of
            // them, and the link skips those 100 to reach the last one.
            Assert.Null(JObject.Parse(Api.Send("GET", "odata/v1/Stores", 200))["@odata.nextLink"]);
            var stores = new MemoryRepository<Store>();
            foreach (var i in Enumerable.Range(0, 101))
            {
                stores.Insert(new Store { Name = "Store " + i });
            }
            var page = JObject.Parse(Api.Send("GET", "odata/v1/Stores", 200));
            Assert.Equal(100, ((JArray)page["value"]).Count);
            Assert.Contains("$skip=100", (string)page["@odata.nextLink"]);
        }
    }
}
