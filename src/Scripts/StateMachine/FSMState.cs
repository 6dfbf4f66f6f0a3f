/*
 * A base for the states of a FiniteStateMachine: it holds the owner set at registration, exposes
 * its key, and provides empty Enter, Execute and Exit hooks.
 */
namespace FSM
{
    public abstract class FSMState<T, U> // T - владелец, U - список состояний
    {
        protected T _entity;

        public void RegisterState(T entity)
        {
            _entity = entity;
        }

        public abstract U StateID { get; }

        public virtual void Enter()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void Exit()
        {
        }
    }
}
