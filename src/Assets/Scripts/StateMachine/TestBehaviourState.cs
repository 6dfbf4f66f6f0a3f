/*
 * A test state that logs its lifecycle and, on the frame Space is released, asks the owner to
 * switch to nextState.
 */
using FSM;
using UnityEngine;

[System.Serializable]
public class TestBehaviourState : FSMState<TestStateController, TestStateController.States>
{
    /// <summary>
    /// Not set in code, so it defaults to Idle, the first States value, unless changed in the
    /// inspector.
    /// </summary>
    public TestStateController.States nextState;

    public override TestStateController.States StateID => TestStateController.States.SomeBehaviour;

    public override void Enter()
    {
        Debug.Log("beh started");
    }

    public override void Execute()
    {
        Debug.Log("beh executed");
        if (Input.GetKeyUp(KeyCode.Space))
        {
            _entity.ChangeState(nextState);
        }
    }

    public override void Exit()
    {
        Debug.Log("beh ended");
    }
}
