/*
 * Lists the metadata of the payment method providers to callers with the ManagePaymentMethods
 * permission, returned as a queryable so that WebApiQueryable can apply query options with paging
 * optional.
 */
using DraraZo.Core.Plugins;
using DraraZo.Services.Payments;
using DraraZo.Web.Framework.WebApi;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using System;
using System.Linq;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.Api
{
    [WebApiAuthenticate(Permission = "ManagePaymentMethods")]
    public class PaymentsController : ApiController
    {
        private readonly Lazy<IProviderManager> _providerManager;
        public PaymentsController(Lazy<IProviderManager> providerManager)
        {
            _providerManager = providerManager;
        }

        [WebApiQueryable(PagingOptional = true)]
        public IQueryable<ProviderMetadata> GetMethods()
        {
            // An invalid model state is thrown rather than returned, because the action returns a
            // queryable and not a result object.
            if (!ModelState.IsValid)
            {
                throw this.ExceptionInvalidModelState();
            }

            return _providerManager.Value.GetAllProviders<IPaymentMethod>(0).Select(x => x.Metadata).AsQueryable();
        }

    }
}
