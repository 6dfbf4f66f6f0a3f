/*
 * An idle test state that logs each step and switches to nextState on every frame that Space is
 * held.
 */
using FSM;
using UnityEngine;

[System.Serializable]
public class TestInitState : FSMState<TestStateController, TestStateController.States>
{
    public TestStateController.States nextState = TestStateController.States.SomeBehaviour;

    public override TestStateController.States StateID => TestStateController.States.Idle;

    public override void Enter()
    {
        Debug.Log("idle started");
    }

    public override void Execute()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            // The switch runs Exit and then the next state's Enter before the log line below, so "
            // idle executed" is printed after "idle ended".
            _entity.ChangeState(nextState);
        }
        Debug.Log(" idle executed");
    }

    public override void Exit()
    {
        Debug.Log("idle ended");
    }
}
