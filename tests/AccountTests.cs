/*
 * Exercises registration and sign-in end to end: each test posts JSON through Api, then reads the
 * in-memory store directly to see which customer, roles, attributes, queued emails and
 * subscriptions the request left. Every test shares one host and one store, so each test uses its
 * own names and puts back any setting it changes.
 */
using DraraZo.Core;
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Common;
using DraraZo.Core.Domain.Customers;
using DraraZo.Core.Domain.Messages;
using DraraZo.Core.Domain.Tax;
using DraraZo.Services.Common;
using DraraZo.Web.Framework.WebApi.Caching;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace DraraZo.WebApi.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// The fields argument is spliced in after the password, so it must be empty or start with
        /// a comma. The endpoint answers 200 either way, success shows only in the body, and the
        /// customer returned is just the newest row in the store.
        /// </summary>
        private static Customer Register(string name, string fields, bool success = true)
        {
            var body = "{\"Email\":\"" + name + "@drarazo.test\",\"Username\":\"" + name + "\",\"Password\":\"pw-" + name + "\"" + fields + "}";
            Assert.Contains("\"Success\":" + (success ? "true" : "false"), Api.Send("POST", "api/v1/Registration", 200, body));
            return new MemoryRepository<Customer>().Table.Last();
        }

        private static WebApiUserCacheData SignIn(string name)
        {
            var keys = JObject.Parse(Api.Send("POST", "api/v1/SignIn", 200, "{\"Username\":\"" + name + "\",\"Password\":\"pw-" + name + "\"}"));
            return new WebApiUserCacheData { PublicKey = (string)keys["PublicKey"], SecretKey = (string)keys["SecretKey"] };
        }

        [Fact]
        public void Register_then_sign_in()
        {
            // DE123456789 is two letters and nine digits, so the tax check gives Valid, and 28
            // February 1990 is a real date, so both are expected to be stored.
            var customer = Register("ann", ",\"FirstName\":\"Ann\",\"DateOfBirthYear\":1990,\"DateOfBirthMonth\":2,\"DateOfBirthDay\":28,\"CountryId\":1,\"VatNumber\":\"DE123456789\"");
            Assert.Equal(SystemCustomerRoleNames.Registered, customer.CustomerRoles.Single().SystemName);
            Assert.Equal(PasswordFormat.Hashed, customer.PasswordFormat);
            Assert.Same(customer.BillingAddress, customer.Addresses.Single());
            Assert.Equal("Ann", customer.GetAttribute<string>(SystemCustomerAttributeNames.FirstName));
            Assert.Equal(new DateTime(1990, 2, 28), customer.GetAttribute<DateTime?>(SystemCustomerAttributeNames.DateOfBirth));
            Assert.Equal((int)VatNumberStatus.Valid, customer.GetAttribute<int>(SystemCustomerAttributeNames.VatNumberStatusId));
            Assert.Equal(customer.Id, customer.GetAttribute<int>(SystemCustomerAttributeNames.CustomerNumber));
            Assert.Contains(new MemoryRepository<QueuedEmail>().Table, e => e.Body.Contains("DE123456789"));

            var keys = SignIn("ann");
            // A second sign-in must return the same secret key, and a request signed with the
            // user's own keys must also pass.
            Assert.Equal(keys.SecretKey, SignIn("ann").SecretKey);
            Api.Send("POST", "api/v1/SignIn", 200, "{\"Username\":\"ann\",\"Password\":\"pw-ann\"}", keys);
            Api.Send("POST", "api/v1/SignIn", 400, "{\"Username\":\"ann\",\"Password\":\"wrong\"}");
        }

        [Fact]
        public void A_failed_registration_and_the_optional_attributes_save_nothing()
        {
            Register("bea", "");
            // A repeated email and username must fail, and the newest row is then expected to be a
            // guest with no roles or attributes.
            var guest = Register("bea", "", false);
            Assert.Empty(guest.CustomerRoles);
            Assert.DoesNotContain(new MemoryRepository<GenericAttribute>().Table, a => a.EntityId == guest.Id);

            // The host shares this settings object, so the finally block switches it back for the
            // tests that follow.
            var taxSettings = (TaxSettings)Api.Configuration.DependencyResolver.GetService(typeof(TaxSettings));
            taxSettings.EuVatEnabled = false;
            try
            {
                // With EU VAT off the number must be dropped, and February has no 31st, so no date
                // of birth is saved either.
                var customer = Register("cid", ",\"VatNumber\":\"DE123456789\",\"DateOfBirthYear\":1990,\"DateOfBirthMonth\":2,\"DateOfBirthDay\":31");
                Assert.Null(customer.GetAttribute<string>(SystemCustomerAttributeNames.VatNumber));
                Assert.Null(customer.GetAttribute<string>(SystemCustomerAttributeNames.DateOfBirth));
            }
            finally
            {
                taxSettings.EuVatEnabled = true;
            }
        }

        [Fact]
        public void Newsletter_opt_in_creates_a_subscription_or_activates_the_one_there()
        {
            var subscriptions = new MemoryRepository<NewsLetterSubscription>();
            // dan already has a subscription in the current store, so registration must activate
            // it rather than add a duplicate, which Single would catch; eve has none and gets a
            // new one.
            subscriptions.Insert(new NewsLetterSubscription { Email = "dan@drarazo.test", StoreId = ((IStoreContext)Api.Configuration.DependencyResolver.GetService(typeof(IStoreContext))).CurrentStore.Id });
            Register("dan", ",\"Newsletter\":true");
            Register("eve", ",\"Newsletter\":true");
            Assert.True(subscriptions.Table.Single(s => s.Email == "dan@drarazo.test").Active);
            Assert.True(subscriptions.Table.Single(s => s.Email == "eve@drarazo.test").Active);
        }
    }
}
