/*
 * Answers read-only lookups over a location hierarchy of countries, states or provinces, cities
 * and areas, and returns each item only as an id and name pair. Both services are held as Lazy, so
 * a request resolves only the service whose Value it reads. Each nested lookup also takes the ids
 * of the item's ancestors and refuses any item whose chain of parents does not match them, so a
 * real id asked for under the wrong parent fails. Any exception, including the ones thrown here
 * for a missing or mismatched item, is turned into a 400 response that carries the exception's
 * message.
 */
using DraraZo.Services.Directory;
using System;
using System.Linq;
using System.Web.Http;

namespace DraraZo.WebApi.Controllers.Api
{
    public class DestinationsController : ApiController
    {
        private readonly Lazy<ICountryService> _countryService;
        private readonly Lazy<IStateProvinceService> _stateProvinceService;

        public DestinationsController(Lazy<ICountryService> countryService, Lazy<IStateProvinceService> stateProvinceService)
        {
            _countryService = countryService;
            _stateProvinceService = stateProvinceService;
        }

        /* Get Countries */
        public IHttpActionResult GetCountries()
        {
            try
            {
                var countries = _countryService.Value.GetAllCountries(false)
                    .Select(o => new
                    {
                        id = o.Id,
                        name = o.Name
                    });

                return this.Ok(countries);
            }
            catch (Exception e)
            {
                // Every failure, whether it comes from the service or from a check in an action,
                // ends up here as a 400 with the exception text, so no action in this controller
                // returns 404.
                return BadRequest(e.Message);
            }
        }

        /* Get Country with special ID */
        public IHttpActionResult GetCountry(int id)
        {
            try
            {
                var country = _countryService.Value.GetCountryById(id);

                // A missing country is thrown as an exception so that it reaches the catch and
                // comes back as a 400 with the text invalid ID.
                if (country == null)
                {
                    throw new Exception("invalid ID");
                }

                var result = new
                {
                    id = country.Id,
                    name = country.Name
                };

                return this.Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get Provinces */
        public IHttpActionResult GetProvinces(int cid)
        {
            try
            {
                // Only provinces whose CountryId equals cid are kept, so an unknown cid gives an
                // empty list with 200 rather than an error.
                var provinces = (from o in _stateProvinceService.Value.GetAllStateProvinces(false) where o.CountryId == cid select new
                    {
                        id = o.Id,
                        name = o.Name
                    });

                return this.Ok(provinces);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get Province with special ID */
        public IHttpActionResult GetProvince(int id, int cid)
        {
            try
            {
                var sp = _stateProvinceService.Value.GetStateProvinceById(id);

                // The province must also belong to cid. For example, a province with id 5 under
                // country 2, asked for with cid 3, fails with invalid ID. The null test comes
                // first, so CountryId is never read on a missing province.
                if (sp == null || sp.CountryId != cid)
                {
                    throw new Exception("invalid ID");
                }

                var result = new
                {
                    id = sp.Id,
                    name = sp.Name
                };

                return this.Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get Cities */
        public IHttpActionResult GetCities(int sid, int cid)
        {
            try
            {
                // A city is kept only if it lies in state sid and that state's country is cid,
                // which is read through the StateProvince navigation.
                var cities = _stateProvinceService.Value.GetAllDestinationItems(false, DraraZo.Core.Domain.Directory.DestinationType.City).Where(o => o.StateProvinceId == sid && o.StateProvince.CountryId == cid)
                    .Select(o => new
                    {
                        id = o.Id,
                        name = o.Name
                    });

                return this.Ok(cities);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get City with special ID */
        public IHttpActionResult GetCity(int id, int sid, int cid)
        {
            try
            {
                var city = _stateProvinceService.Value.GetDestinationItemById(id);

                // GetDestinationItemById can return an area as well as a city, so the type check
                // stops an area id from coming back as a city. The null test runs first because ||
                // short-circuits.
                if (city == null || city.DestinationType != DraraZo.Core.Domain.Directory.DestinationType.City || city.StateProvinceId != sid || city.StateProvince.CountryId != cid)
                {
                    throw new Exception("invalid City");
                }

                var result = new
                {
                    id = city.Id,
                    name = city.Name
                };

                return this.Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get Areas */
        public IHttpActionResult GetAreas(int ctid, int sid, int cid)
        {
            try
            {
                // Areas are narrowed by state and country in the same way as cities, and also by
                // ParentId, which must equal the city id ctid.
                var areas = _stateProvinceService.Value.GetAllDestinationItems(false, DraraZo.Core.Domain.Directory.DestinationType.Area).Where(o => o.StateProvinceId == sid && o.ParentId == ctid && o.StateProvince.CountryId == cid)
                    .Select(o => new
                    {
                        id = o.Id,
                        name = o.Name
                    });

                return this.Ok(areas);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /* Get Area with special ID */
        public IHttpActionResult GetArea(int id, int ctid, int sid, int cid)
        {
            try
            {
                var area = _stateProvinceService.Value.GetDestinationItemById(id);

                // Each of the four checks guards one level: the item's type, state sid, parent
                // city ctid and the state's country cid. Any mismatch gives invalid Area.
                if (area == null || area.DestinationType != DraraZo.Core.Domain.Directory.DestinationType.Area || area.StateProvinceId != sid || area.ParentId != ctid || area.StateProvince.CountryId != cid)
                {
                    throw new Exception("invalid Area");
                }

                var result = new
                {
                    id = area.Id,
                    name = area.Name
                };

                return this.Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }
    }
}
