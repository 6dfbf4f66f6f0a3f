/*
 * Tracks tutorial progress as a current step plus a short counter per step, both in a
 * MessagePack-serializable state. SetStep pushes a SetStepEvent through the shared event manager
 * after changing the step.
 */
using SharedLogic;
using SharedLogic.Core;
using MessagePack;
using System.Collections.Generic;
using SharedLogic.ConcreteSharedLogic.src.Items;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
	[MessagePackObject]
	public class TutorialState
	{
		[Key(0)]
		public TutorialStep CurrentStep;

		[Key(1)]
		public Dictionary<TutorialStep, short> ExtentedStepData;
	}

	public struct SetStepEvent
	{
		public SetStepEvent(TutorialStep tutorialStep)
		{
			TutorialStep = tutorialStep;
		}
		public TutorialStep TutorialStep { get; private set; }
	}

    public class TutorialModule : ModuleBase<TutorialState>
    {
		public TutorialModule(SharedLogicCore sharedLogic) : base(sharedLogic)
		{
		}

		internal void SetStep(TutorialStep state)
		{
			State.CurrentStep = state;

			SharedLogic.EventManager.PushEvent(new SetStepEvent(state));
		}

		internal TutorialStep GetStep()
		{
			return State.CurrentStep;
		}

		public bool IsTutorialCompleted()
		{
			// The tutorial counts as complete only while the current step is Completed.
			return State.CurrentStep == TutorialStep.Completed;
		}

		protected override void MakeDefaultStateProtected()
		{
			State = new TutorialState
			{
				CurrentStep = TutorialStep.EyeСontrol,
				ExtentedStepData = new Dictionary<TutorialStep, short>()
			};
		}

		public int GetTutorialStepCounter(TutorialStep stateId)
		{
			// A step with no entry reads as 0.
			if (State.ExtentedStepData.ContainsKey(stateId))
				return State.ExtentedStepData[stateId];
			else 
				return 0;
		}

		public void IncreaseTutorialStepCounter(TutorialStep stateId)
		{
			// A missing step is first added at 0, so the first call leaves the counter at 1.
			if (!State.ExtentedStepData.ContainsKey(stateId))
				State.ExtentedStepData.Add(stateId, 0);

			State.ExtentedStepData[stateId]++;
		}
    }
}
