// Stand-in for the DraraZo platform: generic attributes, security, tax and message services over the in-memory store.
using DraraZo.Core;
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Common;
using DraraZo.Core.Domain.Customers;
using DraraZo.Core.Domain.Messages;
using DraraZo.Core.Domain.Tax;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DraraZo.Services.Common
{
    public interface IGenericAttributeService
    {
        void SaveAttribute<TPropType>(BaseEntity entity, string key, TPropType value);
    }

    /// <summary>
    /// Values are kept as invariant text under the entity's type name and the key.
    /// </summary>
    public class GenericAttributeService : IGenericAttributeService
    {
        private readonly IRepository<GenericAttribute> _genericAttributeRepository;

        public GenericAttributeService(IRepository<GenericAttribute> genericAttributeRepository)
        {
            _genericAttributeRepository = genericAttributeRepository;
        }

        public void SaveAttribute<TPropType>(BaseEntity entity, string key, TPropType value)
        {
            var attribute = GenericAttributeExtensions.Find(_genericAttributeRepository, entity, key);
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (attribute != null)
                _genericAttributeRepository.Delete(attribute);
            if (!string.IsNullOrEmpty(text))
                _genericAttributeRepository.Insert(new GenericAttribute { EntityId = entity.Id, KeyGroup = entity.GetType().Name, Key = key, Value = text });
        }
    }

    public static class GenericAttributeExtensions
    {
        public static TPropType GetAttribute<TPropType>(this BaseEntity entity, string key)
        {
            var attribute = Find(new MemoryRepository<GenericAttribute>(), entity, key);
            return attribute == null ? default(TPropType) : (TPropType)TypeDescriptor.GetConverter(typeof(TPropType)).ConvertFromInvariantString(attribute.Value);
        }

        internal static GenericAttribute Find(IRepository<GenericAttribute> repository, BaseEntity entity, string key)
        {
            return repository.Table.FirstOrDefault(a => a.EntityId == entity.Id && a.KeyGroup == entity.GetType().Name && a.Key == key);
        }
    }
}

namespace DraraZo.Services.Security
{
    public interface IEncryptionService
    {
        string CreateSaltKey(int size);
        string EncryptText(string plainText);
        string DecryptText(string cipherText);
    }

    /// <summary>
    /// AES under a key the process holds; each text gets its own IV, written before it.
    /// </summary>
    public class EncryptionService : IEncryptionService
    {
        private static readonly byte[] Key = RandomBytes(32);

        private static byte[] RandomBytes(int size)
        {
            var bytes = new byte[size];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return bytes;
        }

        public string CreateSaltKey(int size)
        {
            return Convert.ToBase64String(RandomBytes(size));
        }

        public string EncryptText(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                var bytes = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length)).ToArray());
            }
        }

        public string DecryptText(string cipherText)
        {
            var bytes = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = bytes.Take(16).ToArray();
                var plain = aes.CreateDecryptor().TransformFinalBlock(bytes, 16, bytes.Length - 16);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }

    public interface IPermissionService
    {
        bool Authorize(string permissionRecordSystemName, Customer customer);
    }

    public class PermissionService : IPermissionService
    {
        public bool Authorize(string permissionRecordSystemName, Customer customer)
        {
            return customer.CustomerRoles.Any(r => r.Active && r.PermissionRecords.Any(p => p.SystemName == permissionRecordSystemName));
        }
    }
}

namespace DraraZo.Services.Tax
{
    public interface ITaxService
    {
        VatNumberStatus GetVatNumberStatus(string fullVatNumber, out string name, out string address);
    }

    /// <summary>
    /// Stands in for the online EU VAT check: it checks only the number's form.
    /// </summary>
    public class TaxService : ITaxService
    {
        public VatNumberStatus GetVatNumberStatus(string fullVatNumber, out string name, out string address)
        {
            name = string.Empty;
            address = string.Empty;
            if (string.IsNullOrEmpty(fullVatNumber))
                return VatNumberStatus.Empty;
            return Regex.IsMatch(fullVatNumber, "^[A-Za-z]{2}[A-Za-z0-9]{2,12}$") ? VatNumberStatus.Valid : VatNumberStatus.Invalid;
        }
    }
}

namespace DraraZo.Services.Messages
{
    public interface IWorkflowMessageService
    {
        int SendNewVatSubmittedStoreOwnerNotification(Customer customer, string vatNumber, string vatAddress, int languageId);
    }

    /// <summary>
    /// There is no mail server: a message stays queued in the store.
    /// </summary>
    public class WorkflowMessageService : IWorkflowMessageService
    {
        private readonly IRepository<QueuedEmail> _queuedEmailRepository;

        public WorkflowMessageService(IRepository<QueuedEmail> queuedEmailRepository)
        {
            _queuedEmailRepository = queuedEmailRepository;
        }

        public int SendNewVatSubmittedStoreOwnerNotification(Customer customer, string vatNumber, string vatAddress, int languageId)
        {
            var email = new QueuedEmail
            {
                Subject = "New VAT number submitted",
                Body = string.Format("{0} submitted the VAT number {1}. {2}", customer.Email, vatNumber, vatAddress)
            };
            _queuedEmailRepository.Insert(email);
            return email.Id;
        }
    }

    public interface INewsLetterSubscriptionService
    {
        NewsLetterSubscription GetNewsLetterSubscriptionByEmail(string email, int storeId);
        void InsertNewsLetterSubscription(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents);
        void UpdateNewsLetterSubscription(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents);
    }

    /// <summary>
    /// The stand-in has no event bus, so there are no subscription events to publish.
    /// </summary>
    public class NewsLetterSubscriptionService : INewsLetterSubscriptionService
    {
        private readonly IRepository<NewsLetterSubscription> _subscriptionRepository;

        public NewsLetterSubscriptionService(IRepository<NewsLetterSubscription> subscriptionRepository)
        {
            _subscriptionRepository = subscriptionRepository;
        }

        public NewsLetterSubscription GetNewsLetterSubscriptionByEmail(string email, int storeId)
        {
            return _subscriptionRepository.Table.FirstOrDefault(s => s.Email == email && s.StoreId == storeId);
        }

        public void InsertNewsLetterSubscription(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents)
        {
            _subscriptionRepository.Insert(newsLetterSubscription);
        }

        public void UpdateNewsLetterSubscription(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents)
        {
            _subscriptionRepository.Update(newsLetterSubscription);
        }
    }
}

namespace DraraZo.Services.Helpers
{
    public class DateTimeSettings
    {
        public bool AllowCustomersToSetTimeZone { get; set; }
    }
}
