/*
 * Serves stores over OData to callers with the ManageStores permission, the same permission that
 * store mappings use. It forwards insert, update and delete to IStoreService and reads one store
 * by key through GetSingleResult.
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
    public class StoresController : WebApiEntityController<Store, IStoreService>
    {

        /// <summary>
        /// Each write hook forwards the entity unchanged, so this controller adds no checks of its
        /// own.
        /// </summary>
        protected override void Insert(Store entity)
        {
            this.Service.InsertStore(entity);
        }

        protected override void Update(Store entity)
        {
            this.Service.UpdateStore(entity);
        }

        protected override void Delete(Store entity)
        {
            this.Service.DeleteStore(entity);
        }

        #region GET - Single

        [WebApiQueryable]
        public SingleResult<Store> GetStore(int key)
        {
            return this.GetSingleResult(key);
        }

        #endregion

    }
}
