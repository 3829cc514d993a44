/*
 * Base of the UI wrappers: keeps a model reference and exposes its ID, name key, lock state and
 * price, read from the model on every get.
 */
using GameState.Models;

namespace GameState.UIModels
{
    public abstract class UIModelBase
    {
        ModelBase _model;
        public UIModelBase(ModelBase model)
        {
            _model = model;
        }

        public string ID { get { return _model.ID; } }
        public string Name_BabelID { get { return _model.Name_BabelID; } }
        public bool Locked { get { return _model.Locked; } }
        public int Price { get { return _model.Price; } }
    }
}
