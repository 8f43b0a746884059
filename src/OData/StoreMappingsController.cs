/*
 * Serves store mappings over OData to callers with the ManageStores permission, and forwards
 * insert, update and delete to IStoreMappingService. The only read action returns a single mapping
 * by key through the base class's GetSingleResult.
 */
using DraraZo.Core.Domain.Stores;
using DraraZo.Services.Stores;
using DraraZo.Web.Framework.WebApi;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.OData
{
    [WebApiAuthenticate(Permission = "ManageStores")]
    public class StoreMappingsController : WebApiEntityController<StoreMapping, IStoreMappingService>
    {

        /// <summary>
        /// Each write hook hands the entity straight to the service and adds no checks of its own.
        /// </summary>
        protected override void Insert(StoreMapping entity)
        {
            this.Service.InsertStoreMapping(entity);
        }

        protected override void Update(StoreMapping entity)
        {
            this.Service.UpdateStoreMapping(entity);
        }

        protected override void Delete(StoreMapping entity)
        {
            this.Service.DeleteStoreMapping(entity);
        }

        #region GET - Single

        [WebApiQueryable]
        public SingleResult<StoreMapping> GetStoreMapping(int key)
        {
            return this.GetSingleResult(key);
        }

        #endregion

    }
}
