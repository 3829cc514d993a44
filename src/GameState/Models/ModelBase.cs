using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Persistence.Interfaces;
using GameState.Persistence.Models;

namespace GameState.Models
{
    /// <summary>
    /// Base of every game model: it is built from its config asset under a parent, and is saved to
    /// and restored from its persisted form.
    /// </summary>
    public abstract class ModelBase : IUnlockable, IPersistable
    {
        public string ID { get; protected set; }
        public string Name_BabelID { get; protected set; }
        public bool Locked { get; protected set; }
        public int Price { get; protected set; }
        public ModelBase Parent { get; protected set; }
        public int? IndexInSet { get; protected set; }
        public bool IsConfigured { get; protected set; }

        /// <summary>
        /// One-based position among its siblings; zero when the model is not part of a set.
        /// </summary>
        public int NumberInSet
        {
            get { return IndexInSet.HasValue ? IndexInSet.Value + 1 : 0; }
        }

        public virtual void Unlock()
        {
            Locked = false;
        }

        public abstract PersistableObjectBase ToPersistableObject();

        /// <summary>
        /// A persisted object of another model is refused, so a save never lands on the wrong model.
        /// </summary>
        public void FromPersistableObject(PersistableObjectBase persistableObject)
        {
            if (persistableObject != null && persistableObject.ID != ID)
            {
                throw new Exception("Persisted object " + persistableObject.ID + " does not match model " + ID);
            }

            FromPersistableObjectImplementation(persistableObject);
        }

        protected abstract void FromPersistableObjectImplementation(PersistableObjectBase persistableObject);

        protected virtual void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            if (config == null)
            {
                throw new ArgumentNullException("Config to build a model from is null");
            }

            ID = config.InternalID;
            Name_BabelID = config.Name_BabelID;
            Locked = config.Locked;
            Price = config.Price;
            Parent = parent;
            IndexInSet = setIndex;
            IsConfigured = true;
        }

        /// <summary>
        /// Builds one child model for each config, in config order; each child knows its index.
        /// </summary>
        protected static TModel[] CreateChildModels<TConfig, TModel>(ModelBase parent, IEnumerable<TConfig> configs)
            where TConfig : ConfigBase
            where TModel : ModelBase, new()
        {
            if (configs == null)
            {
                return new TModel[0];
            }

            return configs.Select((config, index) =>
            {
                var model = new TModel();
                model.Configure(config, parent, index);
                return model;
            }).ToArray();
        }
    }
}
