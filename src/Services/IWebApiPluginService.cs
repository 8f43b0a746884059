/*
 * Declares one operation: making keys for a customer given by id.
 */
namespace DraraZo.WebApi.Services
{
    public interface IWebApiPluginService
    {
        void CreateKeys(int customerId);
    }
}
