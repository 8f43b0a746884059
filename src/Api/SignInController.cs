/*
 * Trades a username and password for the customer's public and secret API keys, and creates keys
 * the first time a customer has none. Keys are looked up by customer id in
 * WebApiCachingUserData.Data(), both before and after CreateKeys, so the response depends on newly
 * created keys showing up in that data on the second read. Wrong credentials give an empty 400
 * that does not say which part failed.
 */
using DraraZo.Core;
using DraraZo.Services.Customers;
using DraraZo.Web.Framework.WebApi.Caching;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using DraraZo.WebApi.Models.Api;
using DraraZo.WebApi.Services;
using System;
using System.Linq;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.Api
{
    [WebApiAuthenticate]
    public class SignInController : ApiController
    {
        private readonly Lazy<ICustomerContentService> _customerContentService;
        private readonly Lazy<ICustomerRegistrationService> _customerRegistrationService;
        private readonly Lazy<ICustomerService> _customerService;
        private readonly Lazy<IStoreContext> _storeContext;
        private readonly Lazy<IWebApiPluginService> _webApiPluginService;
        public SignInController(
            Lazy<ICustomerRegistrationService> customerRegistrationService,
            Lazy<ICustomerContentService> customerContentService,
            Lazy<ICustomerService> customerService,
            Lazy<IWebApiPluginService> webApiPluginService,
            Lazy<IStoreContext> storeContext)
        {
            _storeContext = storeContext;
            _customerService = customerService;
            _customerContentService = customerContentService;
            _customerRegistrationService = customerRegistrationService;
            _webApiPluginService = webApiPluginService;
        }

        [WebApiQueryable(PagingOptional = true)]
        public IHttpActionResult Post(SignInRequest request)
        {
            // The customer is loaded only after the credentials validate, so a username that fails
            // validation never reaches the key lookup.
            var isValid = _customerRegistrationService.Value.ValidateCustomer(request.Username, request.Password);

            if (isValid)
            {
                var customer = _customerService.Value.GetCustomerByUsername(request.Username);

                var keys = WebApiCachingUserData.Data().FirstOrDefault(o => o.CustomerId == customer.Id);

                if (keys == null)
                {
                    // When no keys exist yet, they are created for this customer and the cached
                    // data is read again to pick them up.
                    _webApiPluginService.Value.CreateKeys(customer.Id);
                    keys = WebApiCachingUserData.Data().FirstOrDefault(o => o.CustomerId == customer.Id);
                }

                var response = new SignInResult
                {
                    Username = request.Username,
                    PublicKey = keys.PublicKey,
                    SecretKey = keys.SecretKey
                };

                return this.Ok(response);
            }
            else
            {
                return BadRequest();
            }
        }
    }
}
