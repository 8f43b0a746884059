// Stand-in for the DraraZo platform: customer, company and registration services over the in-memory store.
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Customers;
using DraraZo.Services.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DraraZo.Services.Customers
{
    public interface ICustomerService
    {
        Customer InsertGuestCustomer();
        Customer GetCustomerById(int customerId);
        Customer GetCustomerByUsername(string username);
        CustomerRole GetCustomerRoleBySystemName(string systemName);
        void UpdateCustomer(Customer customer);
    }

    /// <summary>
    /// A guest holds no username or email of its own: lookups see registered customers only.
    /// </summary>
    public class CustomerService : ICustomerService
    {
        private readonly IRepository<Customer> _customerRepository;
        private readonly IRepository<CustomerRole> _customerRoleRepository;

        public CustomerService(IRepository<Customer> customerRepository, IRepository<CustomerRole> customerRoleRepository)
        {
            _customerRepository = customerRepository;
            _customerRoleRepository = customerRoleRepository;
        }

        public IQueryable<Customer> RegisteredCustomers
        {
            get { return _customerRepository.Table.Where(c => c.CustomerRoles.Any(r => r.SystemName == SystemCustomerRoleNames.Registered)); }
        }

        public Customer InsertGuestCustomer()
        {
            var customer = new Customer { Active = true };
            _customerRepository.Insert(customer);
            return customer;
        }

        public Customer GetCustomerById(int customerId)
        {
            return _customerRepository.GetById(customerId);
        }

        public Customer GetCustomerByUsername(string username)
        {
            return RegisteredCustomers.FirstOrDefault(c => c.Username == username);
        }

        public CustomerRole GetCustomerRoleBySystemName(string systemName)
        {
            return _customerRoleRepository.Table.FirstOrDefault(r => r.SystemName == systemName);
        }

        public void UpdateCustomer(Customer customer)
        {
            _customerRepository.Update(customer);
        }
    }

    public class CustomerRegistrationRequest
    {
        public CustomerRegistrationRequest(Customer customer, string email, string username, string password, PasswordFormat passwordFormat, bool isApproved)
        {
            Customer = customer;
            Email = email;
            Username = username;
            Password = password;
            PasswordFormat = passwordFormat;
            IsApproved = isApproved;
        }

        public Customer Customer { get; private set; }
        public string Email { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public PasswordFormat PasswordFormat { get; private set; }
        public bool IsApproved { get; private set; }
    }

    public class CustomerRegistrationResult
    {
        public IList<string> Errors { get; private set; } = new List<string>();

        public bool Success
        {
            get { return !Errors.Any(); }
        }
    }

    public interface ICustomerRegistrationService
    {
        CustomerRegistrationResult RegisterCustomer(CustomerRegistrationRequest request);
        bool ValidateCustomer(string username, string password);
    }

    public class CustomerRegistrationService : ICustomerRegistrationService
    {
        private readonly CustomerService _customerService;
        private readonly IEncryptionService _encryptionService;

        public CustomerRegistrationService(CustomerService customerService, IEncryptionService encryptionService)
        {
            _customerService = customerService;
            _encryptionService = encryptionService;
        }

        public CustomerRegistrationResult RegisterCustomer(CustomerRegistrationRequest request)
        {
            var result = new CustomerRegistrationResult();
            if (string.IsNullOrEmpty(request.Email))
                result.Errors.Add("Email is not provided.");
            if (string.IsNullOrEmpty(request.Username))
                result.Errors.Add("Username is not provided.");
            if (string.IsNullOrEmpty(request.Password))
                result.Errors.Add("Password is not provided.");
            if (!result.Success)
                return result;

            if (_customerService.RegisteredCustomers.Any(c => c.Email == request.Email))
                result.Errors.Add("The specified email already exists.");
            if (_customerService.GetCustomerByUsername(request.Username) != null)
                result.Errors.Add("The specified username already exists.");
            if (!result.Success)
                return result;

            var customer = request.Customer;
            customer.Email = request.Email;
            customer.Username = request.Username;
            customer.Active = request.IsApproved;
            customer.PasswordFormat = request.PasswordFormat;
            customer.Password = request.PasswordFormat == PasswordFormat.Hashed
                ? HashPassword(request.Password, customer.PasswordSalt) : _encryptionService.EncryptText(request.Password);
            _customerService.UpdateCustomer(customer);
            return result;
        }

        public bool ValidateCustomer(string username, string password)
        {
            var customer = _customerService.GetCustomerByUsername(username);
            return customer != null && customer.Active && (customer.PasswordFormat == PasswordFormat.Hashed
                ? customer.Password == HashPassword(password, customer.PasswordSalt) : _encryptionService.DecryptText(customer.Password) == password);
        }

        private static string HashPassword(string password, string salt)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password + salt)));
        }
    }

    public interface ICustomerContentService
    {
    }

    /// <summary>
    /// The plug-in takes this service but calls none of its members.
    /// </summary>
    public class CustomerContentService : ICustomerContentService
    {
    }

    public interface ICompanyService
    {
        IList<Company> GetAllCompanies();
        Company GetCompanyById(int companyId);
        IList<CompanyMember> GetMembersByCompanyId(int companyId);
        CompanyMember GetMemberByCustomerId(int customerId);
    }

    public class CompanyService : ICompanyService
    {
        private readonly IRepository<Company> _companyRepository;
        private readonly IRepository<CompanyMember> _memberRepository;

        public CompanyService(IRepository<Company> companyRepository, IRepository<CompanyMember> memberRepository)
        {
            _companyRepository = companyRepository;
            _memberRepository = memberRepository;
        }

        public IList<Company> GetAllCompanies()
        {
            return _companyRepository.Table.ToList();
        }

        public Company GetCompanyById(int companyId)
        {
            return _companyRepository.GetById(companyId);
        }

        public IList<CompanyMember> GetMembersByCompanyId(int companyId)
        {
            return _memberRepository.Table.Where(m => m.CompanyId == companyId).ToList();
        }

        public CompanyMember GetMemberByCustomerId(int customerId)
        {
            return _memberRepository.Table.FirstOrDefault(m => m.CustomerId == customerId);
        }
    }
}
