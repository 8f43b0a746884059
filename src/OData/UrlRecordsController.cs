/*
 * Gives callers with the ManageMaintenance permission read-only OData access to URL records. All
 * three write hooks throw the exception built by ExceptionForbidden, so inserts, updates and
 * deletes through this controller fail. The only action reads one record by key.
 */
using DraraZo.Core.Domain.Seo;
using DraraZo.Services.Seo;
using DraraZo.Web.Framework.WebApi;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.OData
{

    [WebApiAuthenticate(Permission = "ManageMaintenance")]
    public class UrlRecordsController : WebApiEntityController<UrlRecord, IUrlRecordService>
    {

        protected override void Insert(UrlRecord entity)
        {
            throw this.ExceptionForbidden();
        }

        protected override void Update(UrlRecord entity)
        {
            throw this.ExceptionForbidden();
        }

        protected override void Delete(UrlRecord entity)
        {
            throw this.ExceptionForbidden();
        }

        #region Get - Single

        [WebApiQueryable]
        public SingleResult<UrlRecord> GetUrlRecord(int key)
        {
            return this.GetSingleResult(key);
        }

        #endregion
    }
}
