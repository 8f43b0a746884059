/*
 * Serves specification attributes over OData to callers with the ManageCatalog permission, and the
 * Insert, Update and Delete overrides forward each entity to ISpecificationAttributeService. Reads
 * return either one attribute by key or, through the SpecificationAttributeOptions navigation, the
 * options that belong to that attribute.
 */
using DraraZo.Core.Domain.Catalog;
using DraraZo.Services.Catalog;
using DraraZo.Web.Framework.WebApi;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using System.Linq;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.OData
{
    [WebApiAuthenticate(Permission = "ManageCatalog")]
    public class SpecificationAttributesController : WebApiEntityController<SpecificationAttribute, ISpecificationAttributeService>
    {

        protected override void Insert(SpecificationAttribute entity)
        {
            this.Service.InsertSpecificationAttribute(entity);
        }

        protected override void Update(SpecificationAttribute entity)
        {
            this.Service.UpdateSpecificationAttribute(entity);
        }

        protected override void Delete(SpecificationAttribute entity)
        {
            this.Service.DeleteSpecificationAttribute(entity);
        }

        #region GET - Single

        [WebApiQueryable]
        public SingleResult<SpecificationAttribute> GetSpecificationAttribute(int key)
        {
            return this.GetSingleResult(key);
        }

        [WebApiQueryable]
        public IQueryable<SpecificationAttributeOption> GetSpecificationAttributeOptions(int key)
        {
            // The key selects the attribute, and its options come back as a queryable collection
            // that query options can narrow.
            return this.GetRelatedCollection(key, x => x.SpecificationAttributeOptions);
        }

        #endregion

    }
}
