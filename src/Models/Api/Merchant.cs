/*
 * Holds an integer id and a name, both with lowercase property names.
 */
namespace DraraZo.WebApi.Models.Api
{
    public class Merchant
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
