/*
 * A state machine that maps enum IDs to registered states and runs one current state, plus an
 * optional global state, each time Update is called. Changing state calls Exit on the old state
 * before Enter on the new one, and remembers the old one for RevertToPreviousState.
 */
using System;
using System.Collections.Generic;

namespace FSM
{
    public class FiniteStateMachine<T, U>  // T - это владелец стейт машины, У - список состояний класса, всегда должен быть enum
    {
        private T _owner;
        private FSMState<T, U> _currentState;
        private FSMState<T, U> _previousState;
        private FSMState<T, U> _globalState;

        private Dictionary<U, FSMState<T, U>> _stateRef;

        public FiniteStateMachine(T owner)
        {
            _owner = owner;
            _stateRef = new Dictionary<U, FSMState<T, U>>();
        }

        public void Awake()
        {
            _currentState = null;
            _previousState = null;
            _globalState = null;
        }

        public void Update()
        {
            if (_globalState != null)
            {
                _globalState.Execute();
            }

            if (_currentState != null)
            {
                _currentState.Execute();
            }
        }

        public FSMState<T, U> GetCurrentState()
        {
            return _currentState;
        }

        public void ChangeState(FSMState<T, U> NewState)
        {
            // Changing to the current state exits and re-enters it; reverting twice swaps back and
            // forth between the last two states.
            _previousState = _currentState;

            if (_currentState != null)
            {
                _currentState.Exit();
            }

            _currentState = NewState;

            if (_currentState != null)
            {
                _currentState.Enter();
            }
        }

        public void RevertToPreviousState()
        {
            if (_previousState != null)
            {
                ChangeState(_previousState);
            }
        }

        public void ChangeState(U stateID)
        {
            try
            {
                var NewState = _stateRef[stateID];
                ChangeState(NewState);
            }
            catch (KeyNotFoundException)
            {
                // The message names the enum type, not the missing ID.
                throw new Exception("There is no State assiciated with that definition " + typeof(U));
            }
        }

        public FSMState<T, U> RegisterState(FSMState<T, U> state) // регистрация состояния
        {
            // The owner is bound before Add, which throws for a duplicate StateID.
            state.RegisterState(_owner);
            _stateRef.Add(state.StateID, state);
            return state;
        }

        public void UnregisterState(FSMState<T, U> state)
        {
            // Removes only the lookup entry; a current state that is unregistered keeps running.
            _stateRef.Remove(state.StateID);
        }
    }
}
