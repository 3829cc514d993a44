/*
 * Lets an object write its state to a PersistableObjectBase and restore it from one.
 */
using GameState.Persistence.Models;

namespace GameState.Persistence.Interfaces {
	public interface IPersistable {
		PersistableObjectBase ToPersistableObject();
		
		void FromPersistableObject( PersistableObjectBase persistableObject );
	}
}
