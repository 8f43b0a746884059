/*
 * Serves specification attribute options over OData, on top of WebApiEntityController, to callers
 * with the ManageCatalog permission. The Insert, Update and Delete overrides fill in the base
 * class's write hooks by forwarding each entity to the matching ISpecificationAttributeService
 * method. Reads go through base helpers and return one option by key, the attribute that owns it,
 * or the product specification attributes that use it.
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
    public class SpecificationAttributeOptionsController : WebApiEntityController<SpecificationAttributeOption, ISpecificationAttributeService>
    {

        protected override void Insert(SpecificationAttributeOption entity)
        {
            this.Service.InsertSpecificationAttributeOption(entity);
        }

        protected override void Update(SpecificationAttributeOption entity)
        {
            this.Service.UpdateSpecificationAttributeOption(entity);
        }

        protected override void Delete(SpecificationAttributeOption entity)
        {
            this.Service.DeleteSpecificationAttributeOption(entity);
        }

        #region GET - Single

        [WebApiQueryable]
        public SingleResult<SpecificationAttributeOption> GetSpecificationAttributeOption(int key)
        {
            return this.GetSingleResult(key);
        }

        [WebApiQueryable]
        public SingleResult<SpecificationAttribute> GetSpecificationAttribute(int key)
        {
            // The owning attribute is reached through the option's SpecificationAttribute
            // navigation and is returned as a single result.
            return this.GetRelatedEntity(key, x => x.SpecificationAttribute);
        }

        [WebApiQueryable]
        public IQueryable<ProductSpecificationAttribute> GetProductSpecificationAttributes(int key)
        {
            return this.GetRelatedCollection(key, x => x.ProductSpecificationAttributes);
        }

        #endregion

    }
}
