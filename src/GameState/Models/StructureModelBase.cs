/*
 * Base for models that track whether something was started and completed, and when. Saving goes
 * through the sealed ToPersistableObject: the subclass builds its own PersistStructureBase in
 * ToPersistStructureObject, and the base then fills in the ID, the Locked flag, both flags and
 * their dates. Loading works the other way, restoring the flags and setting each date only when
 * its flag is true.
 */
namespace GameState.Models
{
    using System;
    using GameState.Persistence.Models;

    public abstract class StructureModelBase : ModelBase
    {
        protected StructureModelBase()
        {
        }

        public bool Started
        {
            get;
            protected set;
        }

        public bool Completed
        {
            get;
            protected set;
        }

        public DateTime? StartDate
        {
            get;
            protected set;
        }

        public DateTime? CompleteDate
        {
            get;
            protected set;
        }

        /// <summary>
        /// Sealed so every subclass keeps this shared copying; subclasses add their own fields only
        /// through ToPersistStructureObject.
        /// </summary>
        public sealed override PersistableObjectBase ToPersistableObject()
        {
            PersistStructureBase persistStructure = this.ToPersistStructureObject();

            persistStructure.ID = this.ID;
            persistStructure.Locked = this.Locked;
            persistStructure.Started = this.Started;
            persistStructure.Completed = this.Completed;

            // Reading Value requires StartDate to hold a value whenever Started is true, and
            // CompleteDate whenever Completed is true; otherwise it throws
            // InvalidOperationException.
            if (this.Started)
            {
                persistStructure.StartDate = this.StartDate.Value;
            }


            if (this.Completed)
            {
                persistStructure.CompleteDate = this.CompleteDate.Value;
            }

            return persistStructure;
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            var persistStructure = (PersistStructureBase)persistableObject;

            this.Locked = persistStructure.Locked;
            this.Started = persistStructure.Started;
            this.Completed = persistStructure.Completed;

            // A date is kept only with its flag: a false flag clears the date, so a loaded model
            // has no date for a flag that is unset.
            if (this.Started)
            {
                this.StartDate = persistStructure.StartDate;
            }
            else
            {
                this.StartDate = null;
            }

            if (this.Completed)
            {
                this.CompleteDate = persistStructure.CompleteDate;
            }
            else
            {
                this.CompleteDate = null;
            }
        }

        protected abstract PersistStructureBase ToPersistStructureObject();
    }
}
