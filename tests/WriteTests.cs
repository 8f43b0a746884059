/*
 * Walks OData entity sets through create, read, update and delete. It also checks that a new
 * option appears under its attribute's options and is gone once deleted. Every later step uses the
 * Id returned by the POST, so the steps have to run in this order within one test.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraraZo.WebApi.Tests
{
    public class WriteTests
    {
        [Theory]
        [InlineData("Stores", "{\"Name\":\"Outlet\"}", "{\"Url\":\"http://outlet.test/\"}", "", "Outlet")]
        [InlineData("StoreMappings", "{\"EntityName\":\"Category\",\"StoreId\":1}", "{\"EntityId\":7}", "", "Category")]
        [InlineData("StateProvinces", "{\"Name\":\"Lakes\",\"CountryId\":2}", "{\"Name\":\"Hills\"}", "/Country", "Austria")]
        [InlineData("SpecificationAttributes", "{\"Name\":\"Size\"}", "{\"Name\":\"Fit\"}", "/SpecificationAttributeOptions", "[]")]
        [InlineData("SpecificationAttributeOptions", "{\"Name\":\"Green\",\"SpecificationAttributeId\":1}", "{\"Name\":\"Lime\"}", "/SpecificationAttribute", "Color")]
        public void Entity_sets_create_read_update_delete(string set, string created, string changed, string related, string expected)
        {
            // The Id from the 201 response builds the entity URL, such as odata/v1/Stores(5); an
            // empty related path reads the entity itself.
            var url = "odata/v1/" + set + "(" + JObject.Parse(Api.Send("POST", "odata/v1/" + set, 201, created))["Id"] + ")";
            Assert.Contains(expected, Api.Send("GET", url + related, 200));
            Api.Send("PATCH", url, 204, changed);
            // Trimming the outer braces turns {"Name":"Hills"} into "Name":"Hills", which must
            // then appear inside the returned entity. This works for these flat, one-property
            // bodies.
            Assert.Contains(changed.Trim('{', '}'), Api.Send("GET", url, 200));
            Api.Send("DELETE", url, 204);
            // After the delete, reading the same key is expected to give 404.
            Api.Send("GET", url, 404);
        }

        [Fact]
        public void An_option_joins_and_leaves_its_attribute()
        {
            var attribute = "odata/v1/SpecificationAttributes(" + JObject.Parse(Api.Send("POST", "odata/v1/SpecificationAttributes", 201, "{\"Name\":\"Cut\"}"))["Id"] + ")";
            // Splitting the attribute URL on parentheses leaves the Id as the second piece, so
            // SpecificationAttributes(5) gives 5.
            var option = JObject.Parse(Api.Send("POST", "odata/v1/SpecificationAttributeOptions", 201, "{\"Name\":\"Slim\",\"SpecificationAttributeId\":" + attribute.Split('(', ')')[1] + "}"));
            Assert.Contains("\"Name\":\"Slim\"", Api.Send("GET", attribute + "/SpecificationAttributeOptions", 200));
            Api.Send("DELETE", "odata/v1/SpecificationAttributeOptions(" + option["Id"] + ")", 204);
            Assert.DoesNotContain("Slim", Api.Send("GET", attribute + "/SpecificationAttributeOptions", 200));
        }
    }
}
