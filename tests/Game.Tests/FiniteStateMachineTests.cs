/*
 * These tests drive FiniteStateMachine with states that log their Enter, Execute and Exit calls
 * into the owner's list, so the order of calls can be compared as strings. One test checks
 * switching by id and reverting; the other checks that an unregistered id is refused.
 */
using System;
using System.Collections.Generic;
using FSM;
using Xunit;

namespace Game.Tests
{
    public class FiniteStateMachineTests
    {
        private enum Mode
        {
            Idle,
            Walk
        }

        private class Owner
        {
            public readonly List<string> Log = new List<string>();
        }

        private class LoggingState : FSMState<Owner, Mode>
        {
            private readonly Mode _id;

            public LoggingState(Mode id)
            {
                _id = id;
            }

            public override Mode StateID { get { return _id; } }

            /// <summary>
            /// _entity is the owner given to the machine, so every entry lands in owner.Log.
            /// </summary>
            public override void Enter() { _entity.Log.Add("enter " + _id); }
            public override void Execute() { _entity.Log.Add("execute " + _id); }
            public override void Exit() { _entity.Log.Add("exit " + _id); }
        }

        [Fact]
        public void StatesChangeByIdAndRevert()
        {
            var owner = new Owner();
            var machine = new FiniteStateMachine<Owner, Mode>(owner);
            machine.RegisterState(new LoggingState(Mode.Idle));
            machine.RegisterState(new LoggingState(Mode.Walk));

            machine.ChangeState(Mode.Idle);
            machine.Update();
            machine.ChangeState(Mode.Walk);
            machine.RevertToPreviousState();

            // The first change only enters Idle, since there is no current state. Update executes
            // Idle, the change to Walk exits Idle and enters Walk, and the revert exits Walk and
            // enters Idle again.
            Assert.Equal(new[] { "enter Idle", "execute Idle", "exit Idle", "enter Walk", "exit Walk", "enter Idle" }, owner.Log);
            Assert.Equal(Mode.Idle, machine.GetCurrentState().StateID);
        }

        [Fact]
        public void AnUnregisteredStateIsRefused()
        {
            var machine = new FiniteStateMachine<Owner, Mode>(new Owner());
            var walk = machine.RegisterState(new LoggingState(Mode.Walk));
            machine.UnregisterState(walk);

            // Assert.Throws<Exception> needs that exact type; a subclass such as
            // InvalidOperationException would fail it.
            Assert.Throws<Exception>(() => machine.ChangeState(Mode.Walk));
        }
    }
}
