/*
 * Registers a new customer over Web API by creating a guest customer, filling its credentials and
 * one shared address from the posted model, and handing both to the customer registration service.
 * Only when that service reports success does the code add the Registered role and store the
 * optional profile fields as generic attributes, each gated by a customer, tax or date-time
 * setting. An EU VAT number is checked through the tax service, its status is stored, and the
 * store owner may be notified. Newsletter opt-in is then applied for the e-mail and current store,
 * and the registration result is returned either way.
 */
using System;
using System.Web.Http;
using DraraZo.Core;
using DraraZo.Core.Domain.Common;
using DraraZo.Core.Domain.Customers;
using DraraZo.Core.Domain.Tax;
using DraraZo.Services.Common;
using DraraZo.Services.Customers;
using DraraZo.Services.Helpers;
using DraraZo.Services.Messages;
using DraraZo.Services.Tax;
using DraraZo.WebApi.Models.Api;
using DraraZo.Web.Framework.WebApi.OData;
using DraraZo.Web.Framework.WebApi.Security;
using DraraZo.Services.Security;

namespace DraraZo.WebApi.Controllers.Api
{
    /// <summary>
    /// Placed on the class, so the filter applies to the Post action and any action added later.
    /// </summary>
    [WebApiAuthenticate]

    public class RegistrationController : ApiController
    {
        #region Fields

        /// <summary>
        /// Services are wrapped in Lazy, so each is resolved only on its first .Value access; a
        /// failed registration never resolves the tax, workflow or newsletter services.
        /// </summary>
        private readonly Lazy<ICustomerContentService> _customerContentService;
        private readonly Lazy<ICustomerRegistrationService> _customerRegistrationService;
        private readonly Lazy<ICustomerService> _customerService;
        private readonly Lazy<IStoreContext> _storeContext;
        private readonly Lazy<IGenericAttributeService> _genericAttributeService;
        /// <summary>
        /// Settings are held directly and read on every request; they decide which profile fields
        /// below get saved.
        /// </summary>
        private readonly CustomerSettings _customerSettings;
        private readonly AddressSettings _addressSettings;
        private readonly Lazy<IEncryptionService> _encryptionService;
        private readonly DateTimeSettings _dateTimeSettings;
        private readonly TaxSettings _taxSettings;
        private readonly Lazy<ITaxService> _taxService;
        private readonly Lazy<IWorkflowMessageService> _workflowMessageService;
        private readonly DraraZo.Core.Domain.Localization.LocalizationSettings _localizationSettings;
        private readonly Lazy<INewsLetterSubscriptionService> _newsLetterSubscriptionService;

        #endregion

        #region Constructors

        /// <summary>
        /// The constructor only stores the injected dependencies, and none of the Lazy services is
        /// resolved here.
        /// </summary>
        public RegistrationController(
            Lazy<ICustomerRegistrationService> customerRegistrationService,
            Lazy<ICustomerContentService> customerContentService,
            Lazy<ICustomerService> customerService,
            Lazy<IStoreContext> storeContext,
            Lazy<IGenericAttributeService> genericAttributeService,
            Lazy<IEncryptionService> encryptionService,
            Lazy<ITaxService> taxService,
            Lazy<IWorkflowMessageService> workflowMessageService,
            Lazy<INewsLetterSubscriptionService> newsLetterSubscriptionService,
            DateTimeSettings dateTimeSettings,
            TaxSettings taxSettings,
            DraraZo.Core.Domain.Localization.LocalizationSettings localizationSettings,
            CustomerSettings customerSettings,
            AddressSettings addressSettings)
        {
            this._storeContext = storeContext;
            this._customerService = customerService;
            this._customerContentService = customerContentService;
            this._customerRegistrationService = customerRegistrationService;
            this._customerSettings = customerSettings;
            this._addressSettings = addressSettings;
            this._genericAttributeService = genericAttributeService;
            this._encryptionService = encryptionService;
            this._dateTimeSettings = dateTimeSettings;
            this._taxSettings = taxSettings;
            this._taxService = taxService;
            this._workflowMessageService = workflowMessageService;
            this._localizationSettings = localizationSettings;
            this._newsLetterSubscriptionService = newsLetterSubscriptionService;
        }

        #endregion
    
        #region Register MOBILE

        [WebApiQueryable(PagingOptional = true)]
        public CustomerRegistrationResult Post(RegisterModel model)
        {
            // The guest customer is inserted before registration is attempted, and nothing in this
            // method removes it if registration later fails.
            var customer = this._customerService.Value.InsertGuestCustomer();

            // The salt is stored on the entity together with the default password format taken
            // from settings.
            var customerPasswordSaltKey = _encryptionService.Value.CreateSaltKey(5);

            customer.Email = model.Email;
            customer.Username = model.Username;
            customer.Password = model.Password;
            customer.PasswordSalt = customerPasswordSaltKey;
            customer.PasswordFormat = _customerSettings.DefaultPasswordFormat;

            // A single Address instance is added to Addresses and also used as both billing and
            // shipping address, so all three point at the same object.
            var customerAddress = new Core.Domain.Common.Address
            {
                FirstName = model.FirstName,
                LastName = model.LastName,
                Email = model.Email,
                PhoneNumber = model.Phone,
                CreatedOnUtc = DateTime.UtcNow
            };
            customer.Addresses.Add(customerAddress);
            customer.BillingAddress = customerAddress;
            customer.ShippingAddress = customerAddress;

            // The final true flag is passed together with the default format that was also set
            // on the entity above.
            var registrationResult = _customerRegistrationService.Value.RegisterCustomer(new CustomerRegistrationRequest(
                customer,
                model.Email,
                model.Username,
                model.Password,
                _customerSettings.DefaultPasswordFormat,
                true
            ));

            // On failure none of the steps below run, and the result carrying the service's
            // outcome goes straight back to the caller.
            if (registrationResult.Success)
            {
                // The Registered role is looked up by its system name and appended to the
                // customer's role collection.
                var registeredRole = _customerService.Value.GetCustomerRoleBySystemName(SystemCustomerRoleNames.Registered);
                customer.CustomerRoles.Add(registeredRole);

                // The time zone is saved only when customers are allowed to choose one.
                if (_dateTimeSettings.AllowCustomersToSetTimeZone)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.TimeZoneId, model.TimeZoneId);

                if (_taxSettings.EuVatEnabled)
                {
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.VatNumber, model.VatNumber);

                    string vatAddress = "";
                    string vatName = "";

                    // The status comes back as an enum and is stored as its int value, while the
                    // name and address come back through out parameters.
                    var vatNumberStatus = _taxService.Value.GetVatNumberStatus(model.VatNumber, out vatName, out vatAddress);
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.VatNumberStatusId, (int)vatNumberStatus);

                    // The store owner is notified only when a non-empty number was sent and the
                    // setting requests it, using the default admin language.
                    if (!string.IsNullOrEmpty(model.VatNumber) && _taxSettings.EuVatEmailAdminWhenNewVatSubmitted)
                    {
                        _workflowMessageService.Value.SendNewVatSubmittedStoreOwnerNotification(customer, model.VatNumber, vatAddress, _localizationSettings.DefaultAdminLanguageId);
                    }
                }

                if (_customerSettings.GenderEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.Gender, model.Gender);
                // First and last name are saved unconditionally, unlike the fields around them
                // that depend on settings.
                _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.FirstName, model.FirstName);
                _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.LastName, model.LastName);
                if (_customerSettings.DateOfBirthEnabled)
                {
                    // If any part of the date is missing, .Value throws; if the parts form no
                    // valid date (for example month 13), the constructor throws. In both cases
                    // dateOfBirth stays null and null is saved.
                    DateTime? dateOfBirth = null;
                    try
                    {
                        // Arguments are in year, month, day order; for example 1990, 5, 17 gives
                        // 17 May 1990.
                        dateOfBirth = new DateTime(model.DateOfBirthYear.Value, model.DateOfBirthMonth.Value, model.DateOfBirthDay.Value);
                    }
                    catch { }
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.DateOfBirth, dateOfBirth);
                }
                if (_customerSettings.CompanyEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.Company, model.Company);
                if (_customerSettings.StreetAddressEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.StreetAddress, model.StreetAddress);
                if (_customerSettings.StreetAddress2Enabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.StreetAddress2, model.StreetAddress2);
                if (_customerSettings.ZipPostalCodeEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.ZipPostalCode, model.ZipPostalCode);
                if (_customerSettings.CityEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.City, model.City);
                if (_customerSettings.CountryEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.CountryId, model.CountryId);
                // The state or province is stored only when both the country and the state
                // settings are on, since it belongs to a country.
                if (_customerSettings.CountryEnabled && _customerSettings.StateProvinceEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.StateProvinceId, model.StateProvinceId);
                if (_customerSettings.PhoneEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.Phone, model.Phone);
                if (_customerSettings.FaxEnabled)
                    _genericAttributeService.Value.SaveAttribute(customer, SystemCustomerAttributeNames.Fax, model.Fax);

                // A number is assigned only under the automatic method and only if none exists
                // yet, which keeps an existing customer number unchanged.
                if (_customerSettings.CustomerNumberMethod == CustomerNumberMethod.AutomaticallySetCustomerNumber)
                {
                    var attr = customer.GetAttribute<string>(SystemCustomerAttributeNames.CustomerNumber);
                    if (String.IsNullOrEmpty(attr))
                    {
                        // The customer's Id is reused as the number, so a customer with Id 42 gets
                        // customer number 42, saved as an int although it was read above as a
                        // string.
                        _genericAttributeService.Value.SaveAttribute<int>(customer, SystemCustomerAttributeNames.CustomerNumber, customer.Id);
                    }
                }

                //save newsletter value
                if (_customerSettings.NewsletterEnabled)
                {
                    // The subscription is looked up by e-mail within the current store, so the
                    // same address in another store counts as a separate subscription.
                    var newsletter = this._newsLetterSubscriptionService.Value.GetNewsLetterSubscriptionByEmail(model.Email, this._storeContext.Value.CurrentStore.Id);
                    if (newsletter != null)
                    {
                        // An existing subscription is only ever switched on here; leaving the
                        // newsletter box unchecked leaves an existing subscription as it was.
                        if (model.Newsletter)
                        {
                            newsletter.Active = true;
                            this._newsLetterSubscriptionService.Value.UpdateNewsLetterSubscription(newsletter, true);
                        }
                    }
                    else
                    {
                        if (model.Newsletter)
                        {
                            // The new subscription gets a fresh Guid, starts active and is tied to
                            // the current store.
                            this._newsLetterSubscriptionService.Value.InsertNewsLetterSubscription(new Core.Domain.Messages.NewsLetterSubscription
                            {
                                NewsLetterSubscriptionGuid = Guid.NewGuid(),
                                Email = model.Email,
                                Active = true,
                                CreatedOnUtc = DateTime.UtcNow,
                                StoreId = _storeContext.Value.CurrentStore.Id
                            }, true);
                        }
                    }
                }
            }

            // The result is returned whether or not registration succeeded.
            return registrationResult;
        }

        #endregion
    }
}
