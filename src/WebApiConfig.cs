/*
 * Registers two routing schemes on one HttpConfiguration. One is a conventional Web API route. The
 * other is an OData route whose model is built from eight platform entity types, with query
 * options switched on globally.
 */
using DraraZo.Core.Domain.Catalog;
using DraraZo.Core.Domain.Directory;
using DraraZo.Core.Domain.Seo;
using DraraZo.Core.Domain.Stores;
using Microsoft.AspNet.OData.Builder;
using Microsoft.AspNet.OData.Extensions;
using System.Web.Http;

namespace DraraZo.WebApi
{
    /// <summary>
    /// The plug-in's routes: plain actions under api/v1 and the OData entity sets under odata/v1.
    /// </summary>
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Matches paths such as api/v1/Name/5 and also api/v1/Name. Because id is optional,
            // one route serves calls for a single item and calls for the whole collection.
            config.Routes.MapHttpRoute("WebApi", "api/v1/{controller}/{id}", new { id = RouteParameter.Optional });

            var builder = new ODataConventionModelBuilder();
            // Each set name becomes a URL segment under the OData prefix, such as
            // odata/v1/Countries. The model is fixed when GetEdmModel runs on the route line, so
            // every set must be added before that line.
            builder.EntitySet<SpecificationAttribute>("SpecificationAttributes");
            builder.EntitySet<SpecificationAttributeOption>("SpecificationAttributeOptions");
            builder.EntitySet<ProductSpecificationAttribute>("ProductSpecificationAttributes");
            builder.EntitySet<StateProvince>("StateProvinces");
            builder.EntitySet<Country>("Countries");
            builder.EntitySet<StoreMapping>("StoreMappings");
            builder.EntitySet<Store>("Stores");
            builder.EntitySet<UrlRecord>("UrlRecords");

            // Switches on $filter, $orderby, $select, $expand and $count for OData queries.
            // MaxTop(null) sets no upper limit on $top.
            config.Filter().OrderBy().Select().Expand().Count().MaxTop(null);
            config.MapODataServiceRoute("OData", "odata/v1", builder.GetEdmModel());
            // Lets OData query support be used outside the odata/v1 route as well.
            config.EnableDependencyInjection();
        }
    }
}
