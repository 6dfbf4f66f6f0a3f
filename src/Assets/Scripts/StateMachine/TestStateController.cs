/*
 * A test owner that builds a state machine with itself as owner, registers the idle and behaviour
 * states, enters Idle at start and ticks the machine each frame.
 */
using FSM;
using UnityEngine;

public class TestStateController : MonoBehaviour
{
    FiniteStateMachine<TestStateController, States> FSM;
    [SerializeField] private TestInitState _initState = new TestInitState();
    [SerializeField] private TestBehaviourState _behState = new TestBehaviourState();

    public enum States // список состояний, всегда должен быть энумом
    {
        Idle,
        SomeBehaviour
    }

    void Start()
    {
        FSM = new FiniteStateMachine<TestStateController, States>(this);

        FSM.RegisterState(_initState);
        FSM.RegisterState(_behState);

        FSM.ChangeState(_initState.StateID); // вход в начальное состояние

    }

    public void ChangeState(States newState)
    {
        FSM.ChangeState(newState);
    }

    void Update()
    {
        FSM.Update(); // обновление состояний

    }
}
