/*
 * Exposes active companies as merchants, along with their members, to callers who pass the
 * ManageCustomers permission check. An inactive company is treated exactly like one that does not
 * exist, so both give the same 400. Failures are signalled by throwing SmartException, and only
 * that type is caught and turned into a 400 with its message. Other exceptions are not caught by
 * the action.
 */
using DraraZo.Services.Customers;
using DraraZo.WebApi.Models.Api;
using System;
using System.Linq;
using System.Web.Http;
using DraraZo.Web.Framework.WebApi.Security;
using DraraZo.Core.Domain.Customers;

namespace DraraZo.WebApi.Controllers.Api
{
    [WebApiAuthenticate(Permission = "ManageCustomers")]
    public class MerchantsController : ApiController
    {
        private readonly Lazy<ICompanyService> _companyService;

        public MerchantsController(Lazy<ICompanyService> companyService)
        {
            _companyService = companyService;
        }

        public IHttpActionResult Gets()
        {
            try
            {
                // Inactive companies are dropped and the rest are sorted by name. ToList runs the
                // query before each company is mapped to a Merchant.
                var merchants =
                _companyService.Value.GetAllCompanies()
                     .Where(o => o.Active)
                     .OrderBy(order => order.Name).ToList().Select(o => new Merchant
                     {
                         id = o.Id,
                         name = o.Name
                     });

                return this.Ok(merchants);
            }
            catch (SmartException e)
            {
                return BadRequest(e.Message);
            }
        }

        public IHttpActionResult Get(int id)
        {
            try
            {
                var data = _companyService.Value.GetCompanyById(id);

                if (data == null || !data.Active)
                {
                    throw new SmartException("Invalid ID");
                }

                var merchant = new Merchant
                {
                    id = data.Id,
                    name = data.Name
                };

                return this.Ok(merchant);
            }
            catch (SmartException e)
            {
                return BadRequest(e.Message);
            }
        }

        public IHttpActionResult MerchantMembers(int id)
        {
            try
            {
                var data = _companyService.Value.GetCompanyById(id);

                if (data == null || !data.Active)
                {
                    throw new SmartException("Invalid ID");
                }

                // Members are returned in whatever shape the service produces, without being
                // mapped to a smaller model as the merchant is.
                return this.Ok(_companyService.Value.GetMembersByCompanyId(id));
            }
            catch (SmartException e)
            {
                return BadRequest(e.Message);
            }
        }

        public IHttpActionResult MerchantMember(int mid, int id)
        {
            try
            {
                // mid has to name an active merchant, and the member below has to belong to it.
                var merchant = _companyService.Value.GetCompanyById(mid);

                if(merchant == null || !merchant.Active)
                {
                    throw new SmartException("Invalid Merchant ID");
                }

                var data = _companyService.Value.GetMemberByCustomerId(id);

                // The member is found by customer id and must then belong to company mid and have
                // an active customer. For example, a customer in company 4 asked for under mid 7
                // fails with Invalid Customer ID. data is tested for null first, so Customer is
                // never read on a missing member.
                if (data == null || data.CompanyId != mid || !data.Customer.Active)
                {
                    throw new SmartException("Invalid Customer ID");
                }

                return this.Ok(data);
            }
            catch (SmartException e)
            {
                return BadRequest(e.Message);
            }
        }
    }
}
