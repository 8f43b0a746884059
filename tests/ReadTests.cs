/*
 * Sends one request per data row and checks that the response body contains the expected text.
 * Because the match is on a substring, several rows give only the opening of a JSON array or
 * object. Rows with an empty string check only the status.
 */
using Xunit;

namespace DraraZo.WebApi.Tests
{
    public class ReadTests
    {
        /// <summary>
        /// Destinations returns a different list for each added query parameter, and an ID is
        /// checked against the others: 3 is found under cid=2 but gives 400 under cid=1. Posting to
        /// Merchants with only an ID returns an array, and adding mid returns one object. A bad
        /// customer and a bad mid produce different messages. Payments accepts OData $orderby and
        /// $top. The odata rows cover navigation properties, a PATCH refused with 403, and 404 for
        /// keys that do not exist.
        /// </summary>
        [Theory]
        [InlineData("GET", "api/v1/Destinations", 200, "[{\"id\":2,\"name\":\"Austria\"},{\"id\":1,\"name\":\"Germany\"}]")]
        [InlineData("GET", "api/v1/Destinations/1", 200, "{\"id\":1,\"name\":\"Germany\"}")]
        [InlineData("GET", "api/v1/Destinations/9", 400, "invalid ID")]
        [InlineData("GET", "api/v1/Destinations?cid=1", 200, "[{\"id\":1,\"name\":\"Germany North\"},{\"id\":2,\"name\":\"Germany South\"}]")]
        [InlineData("GET", "api/v1/Destinations/3?cid=2", 200, "{\"id\":3,\"name\":\"Austria North\"}")]
        [InlineData("GET", "api/v1/Destinations/3?cid=1", 400, "invalid ID")]
        [InlineData("GET", "api/v1/Destinations?sid=1&cid=1", 200, "[{\"id\":1,\"name\":\"Germany City\"}]")]
        [InlineData("GET", "api/v1/Destinations/1?sid=1&cid=1", 200, "{\"id\":1,\"name\":\"Germany City\"}")]
        [InlineData("GET", "api/v1/Destinations/2?sid=1&cid=1", 400, "invalid City")]
        [InlineData("GET", "api/v1/Destinations?ctid=1&sid=1&cid=1", 200, "[{\"id\":2,\"name\":\"Germany Old Town\"}]")]
        [InlineData("GET", "api/v1/Destinations/2?ctid=1&sid=1&cid=1", 200, "{\"id\":2,\"name\":\"Germany Old Town\"}")]
        [InlineData("GET", "api/v1/Destinations/2?ctid=3&sid=1&cid=1", 400, "invalid Area")]
        [InlineData("GET", "api/v1/Merchants", 200, "[{\"id\":1,\"name\":\"Acme\"},{\"id\":2,\"name\":\"Globex\"}]")]
        [InlineData("GET", "api/v1/Merchants/2", 200, "{\"id\":2,\"name\":\"Globex\"}")]
        [InlineData("GET", "api/v1/Merchants/3", 400, "Invalid ID")]
        [InlineData("POST", "api/v1/Merchants/1", 200, "[{\"CompanyId\":1,\"CustomerId\":2,\"Customer\":{\"Username\":\"acme\"")]
        [InlineData("POST", "api/v1/Merchants/2?mid=1", 200, "{\"CompanyId\":1,\"CustomerId\":2,\"Customer\":{\"Username\":\"acme\"")]
        [InlineData("POST", "api/v1/Merchants/3?mid=1", 400, "Invalid Customer ID")]
        [InlineData("POST", "api/v1/Merchants/2?mid=3", 400, "Invalid Merchant ID")]
        [InlineData("GET", "api/v1/Payments?$orderby=DisplayOrder desc&$top=1", 200, "[{\"SystemName\":\"Payments.Invoice\"")]
        [InlineData("GET", "odata/v1/SpecificationAttributes(1)/SpecificationAttributeOptions", 200, "[{\"SpecificationAttributeId\":1,\"Name\":\"Red\",\"Id\":1},{\"SpecificationAttributeId\":1,\"Name\":\"Blue\",\"Id\":2}]")]
        [InlineData("GET", "odata/v1/SpecificationAttributeOptions(1)/ProductSpecificationAttributes", 200, "[{\"ProductId\":1,\"SpecificationAttributeOptionId\":1,\"Id\":1}]")]
        [InlineData("GET", "odata/v1/UrlRecords(1)", 200, "\"Slug\":\"red-shirt\"")]
        [InlineData("PATCH", "odata/v1/UrlRecords(1)", 403, "")]
        [InlineData("GET", "odata/v1/StateProvinces(999)/Country", 404, "")]
        [InlineData("DELETE", "odata/v1/StoreMappings(999)", 404, "")]
        public void Answers(string method, string url, int status, string expected)
        {
            // Only PATCH sends a body, a one-property Slug change; every other method sends none.
            Assert.Contains(expected, Api.Send(method, url, status, method == "PATCH" ? "{\"Slug\":\"x\"}" : null));
        }
    }
}
