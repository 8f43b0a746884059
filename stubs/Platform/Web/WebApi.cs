// Stand-in for the DraraZo platform: its Web API framework (entity controller, API users, authentication, queries).
using DraraZo.Core;
using DraraZo.Core.Data;
using DraraZo.Services.Customers;
using DraraZo.Services.Security;
using DraraZo.Web.Framework.WebApi.Caching;
using DraraZo.Web.Framework.WebApi.OData;
using Microsoft.AspNet.OData;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace DraraZo.Web.Framework.WebApi
{
    public static class ApiControllerExtensions
    {
        public static HttpResponseException ExceptionInvalidModelState(this ApiController controller)
        {
            return new HttpResponseException(controller.Request.CreateErrorResponse(HttpStatusCode.BadRequest, controller.ModelState));
        }

        public static HttpResponseException ExceptionForbidden(this ApiController controller)
        {
            return new HttpResponseException(HttpStatusCode.Forbidden);
        }
    }

    /// <summary>
    /// The OData entity set of TEntity: the set, one entity by key, its related rows, and the writes,
    /// which go through Insert, Update and Delete.
    /// </summary>
    public abstract class WebApiEntityController<TEntity, TService> : ODataController where TEntity : BaseEntity
    {
        protected TService Service
        {
            get { return (TService)Request.GetDependencyScope().GetService(typeof(TService)); }
        }

        private IRepository<TEntity> Repository
        {
            get { return (IRepository<TEntity>)Request.GetDependencyScope().GetService(typeof(IRepository<TEntity>)); }
        }

        protected virtual void Insert(TEntity entity)
        {
            Repository.Insert(entity);
        }

        protected virtual void Update(TEntity entity)
        {
            Repository.Update(entity);
        }

        protected virtual void Delete(TEntity entity)
        {
            Repository.Delete(entity);
        }

        [WebApiQueryable]
        public IQueryable<TEntity> Get()
        {
            return Repository.Table;
        }

        public IHttpActionResult Post(TEntity entity)
        {
            if (!ModelState.IsValid)
            {
                throw this.ExceptionInvalidModelState();
            }
            Insert(entity);
            return Created(entity);
        }

        public IHttpActionResult Put(int key, Delta<TEntity> model)
        {
            return Patch(key, model);
        }

        public IHttpActionResult Patch(int key, Delta<TEntity> model)
        {
            var entity = Repository.GetById(key);
            if (entity == null)
            {
                return NotFound();
            }
            // The changes go to a copy, so a refused update leaves the stored entity as it was.
            var copy = (TEntity)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(entity, null);
            model.Patch(copy);
            Update(copy);
            return Updated(copy);
        }

        public IHttpActionResult Delete(int key)
        {
            var entity = Repository.GetById(key);
            if (entity == null)
            {
                return NotFound();
            }
            Delete(entity);
            return StatusCode(HttpStatusCode.NoContent);
        }

        protected SingleResult<TEntity> GetSingleResult(int key)
        {
            return SingleResult.Create(Repository.Table.Where(x => x.Id == key));
        }

        protected SingleResult<TElement> GetRelatedEntity<TElement>(int key, Expression<Func<TEntity, TElement>> navigationProperty)
        {
            return SingleResult.Create(Repository.Table.Where(x => x.Id == key).Select(navigationProperty).Where(x => x != null));
        }

        protected IQueryable<TElement> GetRelatedCollection<TElement>(int key, Expression<Func<TEntity, IEnumerable<TElement>>> navigationProperty)
        {
            return Repository.Table.Where(x => x.Id == key).SelectMany(navigationProperty);
        }
    }
}

namespace DraraZo.Web.Framework.WebApi.Caching
{
    public class WebApiUserCacheData
    {
        public int CustomerId { get; set; }
        public string PublicKey { get; set; }
        public string SecretKey { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// The API users' keys, held for the life of the process.
    /// </summary>
    public static class WebApiCachingUserData
    {
        private static readonly ConcurrentBag<WebApiUserCacheData> Users = new ConcurrentBag<WebApiUserCacheData>();

        public static ConcurrentBag<WebApiUserCacheData> Data()
        {
            return Users;
        }
    }
}

namespace DraraZo.Web.Framework.WebApi.Security
{
    /// <summary>
    /// Lets a request through when it is signed with the secret key of an enabled API user whose
    /// customer is active (else 401) and, where Permission is set, holds that permission (else 403).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class WebApiAuthenticateAttribute : AuthorizationFilterAttribute
    {
        public string Permission { get; set; }

        public override void OnAuthorization(HttpActionContext actionContext)
        {
            var request = actionContext.Request;
            var scope = request.GetDependencyScope();
            var user = WebApiCachingUserData.Data().FirstOrDefault(u => u.Enabled && u.PublicKey == Header(request, "DraraZo-Api-PublicKey"));
            var customer = user == null ? null : ((ICustomerService)scope.GetService(typeof(ICustomerService))).GetCustomerById(user.CustomerId);

            if (customer == null || !customer.Active || Header(request, "DraraZo-Api-Signature") != Sign(user.SecretKey, request))
            {
                actionContext.Response = request.CreateResponse(HttpStatusCode.Unauthorized);
            }
            else if (Permission != null && !((IPermissionService)scope.GetService(typeof(IPermissionService))).Authorize(Permission, customer))
            {
                actionContext.Response = request.CreateResponse(HttpStatusCode.Forbidden);
            }
        }

        private static string Header(HttpRequestMessage request, string name)
        {
            IEnumerable<string> values;
            return request.Headers.TryGetValues(name, out values) ? values.FirstOrDefault() : null;
        }

        private static string Sign(string secretKey, HttpRequestMessage request)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
            {
                var text = request.Method.Method.ToUpperInvariant() + "\n" + request.RequestUri.OriginalString;
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}

namespace DraraZo.Web.Framework.WebApi.OData
{
    /// <summary>
    /// OData query options on an action's result; a collection is paged 100 a page unless
    /// PagingOptional is set.
    /// </summary>
    public class WebApiQueryableAttribute : EnableQueryAttribute
    {
        public bool PagingOptional { get; set; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (!PagingOptional)
            {
                PageSize = 100;
            }
            base.OnActionExecuting(actionContext);
        }
    }
}
