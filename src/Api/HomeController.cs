/*
 * Declares an API controller that is marked with WebApiAuthenticate and has no actions.
 */
using DraraZo.Web.Framework.WebApi.Security;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.Api
{
    [WebApiAuthenticate]
    public class HomeController : ApiController
    {
    }
}
