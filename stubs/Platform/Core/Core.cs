// Stand-in for the DraraZo platform: its core (base entity, in-memory data store, store context, providers).
using Autofac;
using DraraZo.Core.Data;
using DraraZo.Core.Domain.Stores;
using System.Collections.Generic;
using System.Linq;

namespace DraraZo
{
    public class SmartException : System.Exception
    {
        public SmartException(string message) : base(message)
        {
        }
    }
}

namespace DraraZo.Core
{
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }

    public interface IStoreContext
    {
        Store CurrentStore { get; }
    }

    public class StoreContext : IStoreContext
    {
        private readonly IRepository<Store> _storeRepository;

        public StoreContext(IRepository<Store> storeRepository)
        {
            _storeRepository = storeRepository;
        }

        public Store CurrentStore
        {
            get { return _storeRepository.Table.FirstOrDefault(); }
        }
    }
}

namespace DraraZo.Core.Data
{
    public interface IRepository<T> where T : BaseEntity
    {
        IQueryable<T> Table { get; }
        T GetById(int id);
        void Insert(T entity);
        void Update(T entity);
        void Delete(T entity);
    }

    /// <summary>
    /// One list per entity type for the whole process; an insert gives the next id.
    /// </summary>
    public class MemoryRepository<T> : IRepository<T> where T : BaseEntity
    {
        private static readonly List<T> Rows = new List<T>();
        private static int _lastId;

        public IQueryable<T> Table
        {
            get { lock (Rows) { return Rows.ToList().AsQueryable(); } }
        }

        public T GetById(int id)
        {
            return Table.FirstOrDefault(x => x.Id == id);
        }

        public void Insert(T entity)
        {
            lock (Rows)
            {
                entity.Id = ++_lastId;
                Rows.Add(entity);
            }
        }

        public void Update(T entity)
        {
            lock (Rows) { Rows[Rows.FindIndex(x => x.Id == entity.Id)] = entity; }
        }

        public void Delete(T entity)
        {
            lock (Rows) { Rows.RemoveAll(x => x.Id == entity.Id); }
        }
    }
}

namespace DraraZo.Core.Plugins
{
    public class ProviderMetadata
    {
        public string SystemName { get; set; }
        public string FriendlyName { get; set; }
        public string Description { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class Provider<TProvider>
    {
        public Provider(TProvider value, ProviderMetadata metadata)
        {
            Value = value;
            Metadata = metadata;
        }

        public TProvider Value { get; private set; }
        public ProviderMetadata Metadata { get; private set; }
    }

    public interface IProviderManager
    {
        IEnumerable<Provider<TProvider>> GetAllProviders<TProvider>(int storeId);
    }

    /// <summary>
    /// Providers are what the container holds as Provider&lt;TProvider&gt;; none is limited to a store.
    /// </summary>
    public class ProviderManager : IProviderManager
    {
        private readonly ILifetimeScope _scope;

        public ProviderManager(ILifetimeScope scope)
        {
            _scope = scope;
        }

        public IEnumerable<Provider<TProvider>> GetAllProviders<TProvider>(int storeId)
        {
            return _scope.Resolve<IEnumerable<Provider<TProvider>>>().OrderBy(x => x.Metadata.DisplayOrder);
        }
    }
}
