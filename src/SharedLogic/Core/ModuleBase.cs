/*
 * Base for modules: it holds the core and the module's state and implements IModule for them. The
 * state comes either from saved bytes through Serializer or from MakeDefaultStateProtected, whose
 * default needs a parameterless TState constructor. AfterSetState runs after both, so a subclass
 * hook sees State set either way.
 */
using System;

namespace SharedLogic.Core
{
    public abstract class ModuleBase<TState> : IModule where TState : class
    {
        protected ModuleBase(SharedLogicCore sharedLogic)
        {
            SharedLogic = sharedLogic;
        }

        protected SharedLogicCore SharedLogic { get; private set; }

        protected TState State { get; set; }

        protected virtual void MakeDefaultStateProtected()
        {
            State = Activator.CreateInstance<TState>();
        }

        protected virtual void AfterSetState()
        {
        }

        void IModule.SetState(byte[] data)
        {
            State = Serializer.Deserialize<TState>(data);
            AfterSetState();
        }

        void IModule.MakeDefaultState()
        {
            MakeDefaultStateProtected();
            AfterSetState();
        }

        byte[] IModule.GetState()
        {
            return Serializer.Serialize(State);
        }
    }
}
