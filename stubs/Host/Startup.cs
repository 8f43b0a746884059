// Stand-in for the DraraZo host program: builds the container, loads the plug-in and seeds the in-memory store.
using Autofac;
using DraraZo.Core;
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Catalog;
using DraraZo.Core.Domain.Common;
using DraraZo.Core.Domain.Customers;
using DraraZo.Core.Domain.Directory;
using DraraZo.Core.Domain.Localization;
using DraraZo.Core.Domain.Security;
using DraraZo.Core.Domain.Seo;
using DraraZo.Core.Domain.Stores;
using DraraZo.Core.Domain.Tax;
using DraraZo.Core.Plugins;
using DraraZo.Services.Customers;
using DraraZo.Services.Helpers;
using DraraZo.Services.Payments;
using DraraZo.Web.Framework.WebApi.Caching;
using DraraZo.WebApi;
using DraraZo.WebApi.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Dependencies;

namespace DraraZo.Host
{
    public static class Startup
    {
        public static WebApiUserCacheData AdminKeys { get; private set; }

        public static HttpConfiguration Start()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(BaseEntity).Assembly, typeof(WebApiConfig).Assembly)
                .Where(t => typeof(ApiController).IsAssignableFrom(t) || t.GetInterfaces().Any(i => i.Namespace.StartsWith("DraraZo")))
                .AsSelf().AsImplementedInterfaces();
            builder.RegisterGeneric(typeof(MemoryRepository<>)).As(typeof(IRepository<>));
            builder.RegisterInstance(new CustomerSettings
            {
                GenderEnabled = true, DateOfBirthEnabled = true, CompanyEnabled = true, StreetAddressEnabled = true,
                StreetAddress2Enabled = true, ZipPostalCodeEnabled = true, CityEnabled = true, CountryEnabled = true,
                StateProvinceEnabled = true, PhoneEnabled = true, FaxEnabled = true, NewsletterEnabled = true,
                CustomerNumberMethod = CustomerNumberMethod.AutomaticallySetCustomerNumber
            });
            builder.RegisterInstance(new AddressSettings());
            builder.RegisterInstance(new DateTimeSettings { AllowCustomersToSetTimeZone = true });
            builder.RegisterInstance(new TaxSettings { EuVatEnabled = true, EuVatEmailAdminWhenNewVatSubmitted = true });
            builder.RegisterInstance(new LocalizationSettings { DefaultAdminLanguageId = 1 });
            builder.RegisterInstance(new Provider<IPaymentMethod>(new OfflinePaymentMethod(), new ProviderMetadata { SystemName = "Payments.CashOnDelivery", FriendlyName = "Cash on delivery", Description = "Cash", DisplayOrder = 1 }));
            builder.RegisterInstance(new Provider<IPaymentMethod>(new OfflinePaymentMethod(), new ProviderMetadata { SystemName = "Payments.Invoice", FriendlyName = "Invoice", Description = "Bank transfer", DisplayOrder = 2 }));
            var container = builder.Build();

            var config = new HttpConfiguration { DependencyResolver = new AutofacResolver(container) };
            WebApiConfig.Register(config);

            if (!container.Resolve<IRepository<Store>>().Table.Any())
            {
                Seed(container);
            }
            var admin = container.Resolve<ICustomerService>().GetCustomerByUsername("admin");
            if (!WebApiCachingUserData.Data().Any(u => u.CustomerId == admin.Id))
            {
                container.Resolve<IWebApiPluginService>().CreateKeys(admin.Id);
            }
            AdminKeys = WebApiCachingUserData.Data().First(u => u.CustomerId == admin.Id);
            return config;
        }

        private static void Seed(IContainer container)
        {
            T add<T>(T entity) where T : BaseEntity
            {
                container.Resolve<IRepository<T>>().Insert(entity);
                return entity;
            }

            add(new Store { Name = "DraraZo", Url = "http://127.0.0.1:5000/" });
            var administrators = new CustomerRole { Name = "Administrators", SystemName = SystemCustomerRoleNames.Administrators, Active = true };
            foreach (var permission in new[] { "ManageCustomers", "ManagePaymentMethods", "ManageCatalog", "ManageCountries", "ManageStores", "ManageMaintenance" })
            {
                administrators.PermissionRecords.Add(add(new PermissionRecord { SystemName = permission }));
            }
            add(administrators);
            var registered = add(new CustomerRole { Name = "Registered", SystemName = SystemCustomerRoleNames.Registered, Active = true });
            add(new Customer { Username = "admin", Email = "admin@drarazo.test", Active = true, CustomerRoles = { administrators, registered } });

            foreach (var name in new[] { "Germany", "Austria" })
            {
                var country = add(new Country { Name = name, Published = true });
                var province = add(new StateProvince { Name = name + " North", CountryId = country.Id, Country = country, Published = true });
                add(new StateProvince { Name = name + " South", CountryId = country.Id, Country = country, Published = true });
                var city = add(new DestinationItem { Name = name + " City", StateProvinceId = province.Id, StateProvince = province, DestinationType = DestinationType.City, Published = true });
                add(new DestinationItem { Name = name + " Old Town", StateProvinceId = province.Id, StateProvince = province, ParentId = city.Id, DestinationType = DestinationType.Area, Published = true });
            }
            add(new Country { Name = "Atlantis", Published = false });

            foreach (var name in new[] { "Acme", "Globex", "Initech" })
            {
                var company = add(new Company { Name = name, Active = name != "Initech" });
                var customer = add(new Customer { Username = name.ToLowerInvariant(), Email = name.ToLowerInvariant() + "@drarazo.test", Active = name != "Globex" });
                add(new CompanyMember { CompanyId = company.Id, CustomerId = customer.Id, Customer = customer });
            }

            var color = add(new SpecificationAttribute { Name = "Color" });
            foreach (var name in new[] { "Red", "Blue" })
            {
                color.SpecificationAttributeOptions.Add(add(new SpecificationAttributeOption { Name = name, SpecificationAttributeId = color.Id, SpecificationAttribute = color }));
            }
            var red = color.SpecificationAttributeOptions.First();
            red.ProductSpecificationAttributes.Add(add(new ProductSpecificationAttribute { ProductId = 1, SpecificationAttributeOptionId = red.Id }));
            add(new StoreMapping { EntityId = 1, EntityName = "Product", StoreId = 1 });
            add(new UrlRecord { EntityId = 1, EntityName = "Product", Slug = "red-shirt", IsActive = true, LanguageId = 1 });
        }
    }

    /// <summary>
    /// A payment method that needs no gateway; the platform only lists its metadata.
    /// </summary>
    public class OfflinePaymentMethod : IPaymentMethod
    {
    }

    /// <summary>
    /// Web API's dependency resolver over Autofac, with a lifetime scope per request.
    /// </summary>
    public class AutofacResolver : IDependencyResolver
    {
        private readonly ILifetimeScope _scope;

        public AutofacResolver(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public IDependencyScope BeginScope()
        {
            return new AutofacResolver(_scope.BeginLifetimeScope());
        }

        public object GetService(Type serviceType)
        {
            return _scope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return (IEnumerable<object>)_scope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));
        }

        public void Dispose()
        {
            _scope.Dispose();
        }
    }
}
