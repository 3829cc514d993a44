/*
 * Adds a structure's number in its set, its completion flag and its start and complete dates to
 * UIModelBase. Each is read from the wrapped model on every get.
 */
using System;
using GameState.Models;

namespace GameState.UIModels
{
    public abstract class StructureUIModelBase : UIModelBase
    {
        StructureModelBase _model;
        public StructureUIModelBase(StructureModelBase model)
            :base(model)
        {
            _model = model;
        }

        public int Number { get { return _model.NumberInSet; } }
        public bool Completed { get { return _model.Completed; } }
        public DateTime? StartDate { get { return _model.StartDate; } }
        public DateTime? CompleteDate { get { return _model.CompleteDate; } }
    }
}
