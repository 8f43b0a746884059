/*
 * Serves states and provinces over OData to callers with the ManageCountries permission, and the
 * write overrides forward each entity to IStateProvinceService. Reads return either one state or
 * province by key or, through its Country navigation, the country it belongs to, both as single
 * results.
 */
using DraraZo.Core.Domain.Directory;
using DraraZo.Services.Directory;
using DraraZo.Web.Framework.WebApi;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.OData
{
    [WebApiAuthenticate(Permission = "ManageCountries")]
    public class StateProvincesController : WebApiEntityController<StateProvince, IStateProvinceService>
    {

        protected override void Insert(StateProvince entity)
        {
            this.Service.InsertStateProvince(entity);
        }

        protected override void Update(StateProvince entity)
        {
            this.Service.UpdateStateProvince(entity);
        }

        protected override void Delete(StateProvince entity)
        {
            this.Service.DeleteStateProvince(entity);
        }

        #region GET - Single

        [WebApiQueryable]
        public SingleResult<StateProvince> GetStateProvince(int key)
        {
            return this.GetSingleResult(key);
        }

        [WebApiQueryable]
        public SingleResult<Country> GetCountry(int key)
        {
            // The key names the state or province, not the country that is returned.
            return this.GetRelatedEntity(key, x => x.Country);
        }

        #endregion

    }
}
