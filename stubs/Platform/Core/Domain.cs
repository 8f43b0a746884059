// Stand-in for the DraraZo platform: the domain entities and settings that the plug-in uses.
using DraraZo.Core.Domain.Common;
using DraraZo.Core.Domain.Security;
using System;
using System.Collections.Generic;

namespace DraraZo.Core.Domain.Catalog
{
    public class SpecificationAttribute : BaseEntity
    {
        public string Name { get; set; }
        public ICollection<SpecificationAttributeOption> SpecificationAttributeOptions { get; set; } = new List<SpecificationAttributeOption>();
    }

    public class SpecificationAttributeOption : BaseEntity
    {
        public int SpecificationAttributeId { get; set; }
        public SpecificationAttribute SpecificationAttribute { get; set; }
        public string Name { get; set; }
        public ICollection<ProductSpecificationAttribute> ProductSpecificationAttributes { get; set; } = new List<ProductSpecificationAttribute>();
    }

    public class ProductSpecificationAttribute : BaseEntity
    {
        public int ProductId { get; set; }
        public int SpecificationAttributeOptionId { get; set; }
    }
}

namespace DraraZo.Core.Domain.Common
{
    public class Address : BaseEntity
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime CreatedOnUtc { get; set; }
    }

    public class AddressSettings
    {
    }

    public class GenericAttribute : BaseEntity
    {
        public int EntityId { get; set; }
        public string KeyGroup { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

namespace DraraZo.Core.Domain.Customers
{
    public class Customer : BaseEntity
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string PasswordSalt { get; set; }
        public PasswordFormat PasswordFormat { get; set; }
        public bool Active { get; set; }
        public ICollection<Address> Addresses { get; set; } = new List<Address>();
        public Address BillingAddress { get; set; }
        public Address ShippingAddress { get; set; }
        public ICollection<CustomerRole> CustomerRoles { get; set; } = new List<CustomerRole>();
    }

    public class CustomerRole : BaseEntity
    {
        public string Name { get; set; }
        public string SystemName { get; set; }
        public bool Active { get; set; }
        public ICollection<PermissionRecord> PermissionRecords { get; set; } = new List<PermissionRecord>();
    }

    public class Company : BaseEntity
    {
        public string Name { get; set; }
        public bool Active { get; set; }
    }

    public class CompanyMember : BaseEntity
    {
        public int CompanyId { get; set; }
        public int CustomerId { get; set; }
        public Customer Customer { get; set; }
    }

    public class CustomerSettings
    {
        public bool GenderEnabled { get; set; }
        public bool DateOfBirthEnabled { get; set; }
        public bool CompanyEnabled { get; set; }
        public bool StreetAddressEnabled { get; set; }
        public bool StreetAddress2Enabled { get; set; }
        public bool ZipPostalCodeEnabled { get; set; }
        public bool CityEnabled { get; set; }
        public bool CountryEnabled { get; set; }
        public bool StateProvinceEnabled { get; set; }
        public bool PhoneEnabled { get; set; }
        public bool FaxEnabled { get; set; }
        public bool NewsletterEnabled { get; set; }
        public CustomerNumberMethod CustomerNumberMethod { get; set; }
        public PasswordFormat DefaultPasswordFormat { get; set; } = PasswordFormat.Hashed;
    }

    public enum CustomerNumberMethod
    {
        Disabled,
        AutomaticallySetCustomerNumber
    }

    public enum PasswordFormat
    {
        Clear,
        Hashed,
        Encrypted
    }

    public static class SystemCustomerRoleNames
    {
        public const string Administrators = "Administrators";
        public const string Registered = "Registered";
    }

    public static class SystemCustomerAttributeNames
    {
        public const string TimeZoneId = "TimeZoneId";
        public const string VatNumber = "VatNumber";
        public const string VatNumberStatusId = "VatNumberStatusId";
        public const string Gender = "Gender";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string DateOfBirth = "DateOfBirth";
        public const string Company = "Company";
        public const string StreetAddress = "StreetAddress";
        public const string StreetAddress2 = "StreetAddress2";
        public const string ZipPostalCode = "ZipPostalCode";
        public const string City = "City";
        public const string CountryId = "CountryId";
        public const string StateProvinceId = "StateProvinceId";
        public const string Phone = "Phone";
        public const string Fax = "Fax";
        public const string CustomerNumber = "CustomerNumber";
    }
}

namespace DraraZo.Core.Domain.Directory
{
    public class Country : BaseEntity
    {
        public string Name { get; set; }
        public bool Published { get; set; }
    }

    public class StateProvince : BaseEntity
    {
        public int CountryId { get; set; }
        public Country Country { get; set; }
        public string Name { get; set; }
        public bool Published { get; set; }
    }

    public enum DestinationType
    {
        City,
        Area
    }

    /// <summary>
    /// A city of a province, or an area whose ParentId is its city.
    /// </summary>
    public class DestinationItem : BaseEntity
    {
        public string Name { get; set; }
        public int StateProvinceId { get; set; }
        public StateProvince StateProvince { get; set; }
        public int? ParentId { get; set; }
        public DestinationType DestinationType { get; set; }
        public bool Published { get; set; }
    }
}

namespace DraraZo.Core.Domain.Localization
{
    public class LocalizationSettings
    {
        public int DefaultAdminLanguageId { get; set; }
    }
}

namespace DraraZo.Core.Domain.Messages
{
    public class NewsLetterSubscription : BaseEntity
    {
        public Guid NewsLetterSubscriptionGuid { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public DateTime CreatedOnUtc { get; set; }
        public int StoreId { get; set; }
    }

    /// <summary>
    /// A message waiting for the mail server, which the stand-in does not have.
    /// </summary>
    public class QueuedEmail : BaseEntity
    {
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}

namespace DraraZo.Core.Domain.Security
{
    public class PermissionRecord : BaseEntity
    {
        public string SystemName { get; set; }
    }
}

namespace DraraZo.Core.Domain.Seo
{
    public class UrlRecord : BaseEntity
    {
        public int EntityId { get; set; }
        public string EntityName { get; set; }
        public string Slug { get; set; }
        public bool IsActive { get; set; }
        public int LanguageId { get; set; }
    }
}

namespace DraraZo.Core.Domain.Stores
{
    public class Store : BaseEntity
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    public class StoreMapping : BaseEntity
    {
        public int EntityId { get; set; }
        public string EntityName { get; set; }
        public int StoreId { get; set; }
    }
}

namespace DraraZo.Core.Domain.Tax
{
    public class TaxSettings
    {
        public bool EuVatEnabled { get; set; }
        public bool EuVatEmailAdminWhenNewVatSubmitted { get; set; }
    }

    public enum VatNumberStatus
    {
        Unknown = 0,
        Empty = 10,
        Valid = 20,
        Invalid = 30
    }
}
