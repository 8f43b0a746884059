// Stand-in for the DraraZo platform: directory, catalog, store, SEO and payment services over the in-memory store.
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Catalog;
using DraraZo.Core.Domain.Directory;
using DraraZo.Core.Domain.Stores;
using System.Collections.Generic;
using System.Linq;

namespace DraraZo.Services.Directory
{
    public interface ICountryService
    {
        IList<Country> GetAllCountries(bool showHidden);
        Country GetCountryById(int countryId);
    }

    public class CountryService : ICountryService
    {
        private readonly IRepository<Country> _countryRepository;

        public CountryService(IRepository<Country> countryRepository)
        {
            _countryRepository = countryRepository;
        }

        public IList<Country> GetAllCountries(bool showHidden)
        {
            return _countryRepository.Table.Where(c => showHidden || c.Published).OrderBy(c => c.Name).ToList();
        }

        public Country GetCountryById(int countryId)
        {
            return _countryRepository.GetById(countryId);
        }
    }

    public interface IStateProvinceService
    {
        IList<StateProvince> GetAllStateProvinces(bool showHidden);
        StateProvince GetStateProvinceById(int stateProvinceId);
        IList<DestinationItem> GetAllDestinationItems(bool showHidden, DestinationType destinationType);
        DestinationItem GetDestinationItemById(int destinationItemId);
        void InsertStateProvince(StateProvince stateProvince);
        void UpdateStateProvince(StateProvince stateProvince);
        void DeleteStateProvince(StateProvince stateProvince);
    }

    public class StateProvinceService : IStateProvinceService
    {
        private readonly IRepository<StateProvince> _stateProvinceRepository;
        private readonly IRepository<DestinationItem> _destinationItemRepository;
        private readonly IRepository<Country> _countryRepository;

        public StateProvinceService(IRepository<StateProvince> stateProvinceRepository, IRepository<DestinationItem> destinationItemRepository, IRepository<Country> countryRepository)
        {
            _stateProvinceRepository = stateProvinceRepository;
            _destinationItemRepository = destinationItemRepository;
            _countryRepository = countryRepository;
        }

        public IList<StateProvince> GetAllStateProvinces(bool showHidden)
        {
            return _stateProvinceRepository.Table.Where(s => showHidden || s.Published).OrderBy(s => s.Name).ToList();
        }

        public StateProvince GetStateProvinceById(int stateProvinceId)
        {
            return _stateProvinceRepository.GetById(stateProvinceId);
        }

        public IList<DestinationItem> GetAllDestinationItems(bool showHidden, DestinationType destinationType)
        {
            return _destinationItemRepository.Table.Where(d => d.DestinationType == destinationType && (showHidden || d.Published)).OrderBy(d => d.Name).ToList();
        }

        public DestinationItem GetDestinationItemById(int destinationItemId)
        {
            return _destinationItemRepository.GetById(destinationItemId);
        }

        public void InsertStateProvince(StateProvince stateProvince)
        {
            stateProvince.Country = _countryRepository.GetById(stateProvince.CountryId);
            _stateProvinceRepository.Insert(stateProvince);
        }

        public void UpdateStateProvince(StateProvince stateProvince)
        {
            stateProvince.Country = _countryRepository.GetById(stateProvince.CountryId);
            _stateProvinceRepository.Update(stateProvince);
        }

        public void DeleteStateProvince(StateProvince stateProvince)
        {
            _stateProvinceRepository.Delete(stateProvince);
        }
    }
}

namespace DraraZo.Services.Catalog
{
    public interface ISpecificationAttributeService
    {
        void InsertSpecificationAttribute(SpecificationAttribute specificationAttribute);
        void UpdateSpecificationAttribute(SpecificationAttribute specificationAttribute);
        void DeleteSpecificationAttribute(SpecificationAttribute specificationAttribute);
        void InsertSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption);
        void UpdateSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption);
        void DeleteSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption);
    }

    /// <summary>
    /// An option sits in its attribute's SpecificationAttributeOptions for as long as it is stored.
    /// </summary>
    public class SpecificationAttributeService : ISpecificationAttributeService
    {
        private readonly IRepository<SpecificationAttribute> _attributeRepository;
        private readonly IRepository<SpecificationAttributeOption> _optionRepository;

        public SpecificationAttributeService(IRepository<SpecificationAttribute> attributeRepository, IRepository<SpecificationAttributeOption> optionRepository)
        {
            _attributeRepository = attributeRepository;
            _optionRepository = optionRepository;
        }

        public void InsertSpecificationAttribute(SpecificationAttribute specificationAttribute)
        {
            _attributeRepository.Insert(specificationAttribute);
        }

        public void UpdateSpecificationAttribute(SpecificationAttribute specificationAttribute)
        {
            _attributeRepository.Update(specificationAttribute);
        }

        public void DeleteSpecificationAttribute(SpecificationAttribute specificationAttribute)
        {
            _attributeRepository.Delete(specificationAttribute);
        }

        public void InsertSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption)
        {
            _optionRepository.Insert(specificationAttributeOption);
            Attach(specificationAttributeOption);
        }

        public void UpdateSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption)
        {
            Detach(specificationAttributeOption);
            _optionRepository.Update(specificationAttributeOption);
            Attach(specificationAttributeOption);
        }

        public void DeleteSpecificationAttributeOption(SpecificationAttributeOption specificationAttributeOption)
        {
            Detach(specificationAttributeOption);
            _optionRepository.Delete(specificationAttributeOption);
        }

        private void Attach(SpecificationAttributeOption option)
        {
            option.SpecificationAttribute = _attributeRepository.GetById(option.SpecificationAttributeId);
            if (option.SpecificationAttribute != null)
                option.SpecificationAttribute.SpecificationAttributeOptions.Add(option);
        }

        private void Detach(SpecificationAttributeOption option)
        {
            foreach (var attribute in _attributeRepository.Table)
                attribute.SpecificationAttributeOptions.Remove(attribute.SpecificationAttributeOptions.FirstOrDefault(o => o.Id == option.Id));
        }
    }
}

namespace DraraZo.Services.Stores
{
    public interface IStoreService
    {
        void InsertStore(Store store);
        void UpdateStore(Store store);
        void DeleteStore(Store store);
    }

    public class StoreService : IStoreService
    {
        private readonly IRepository<Store> _storeRepository;

        public StoreService(IRepository<Store> storeRepository)
        {
            _storeRepository = storeRepository;
        }

        public void InsertStore(Store store)
        {
            _storeRepository.Insert(store);
        }

        public void UpdateStore(Store store)
        {
            _storeRepository.Update(store);
        }

        public void DeleteStore(Store store)
        {
            _storeRepository.Delete(store);
        }
    }

    public interface IStoreMappingService
    {
        void InsertStoreMapping(StoreMapping storeMapping);
        void UpdateStoreMapping(StoreMapping storeMapping);
        void DeleteStoreMapping(StoreMapping storeMapping);
    }

    public class StoreMappingService : IStoreMappingService
    {
        private readonly IRepository<StoreMapping> _storeMappingRepository;

        public StoreMappingService(IRepository<StoreMapping> storeMappingRepository)
        {
            _storeMappingRepository = storeMappingRepository;
        }

        public void InsertStoreMapping(StoreMapping storeMapping)
        {
            _storeMappingRepository.Insert(storeMapping);
        }

        public void UpdateStoreMapping(StoreMapping storeMapping)
        {
            _storeMappingRepository.Update(storeMapping);
        }

        public void DeleteStoreMapping(StoreMapping storeMapping)
        {
            _storeMappingRepository.Delete(storeMapping);
        }
    }
}

namespace DraraZo.Services.Seo
{
    public interface IUrlRecordService
    {
    }

    /// <summary>
    /// The plug-in only reads URL records through the store; it calls no member of this service.
    /// </summary>
    public class UrlRecordService : IUrlRecordService
    {
    }
}

namespace DraraZo.Services.Payments
{
    public interface IPaymentMethod
    {
    }
}
