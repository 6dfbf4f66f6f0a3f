/*
 * Base contract for cutscenes; only OnComplete is raised here, through Complete, since subclasses
 * cannot invoke these events directly.
 */
using UnityEngine;
using System;

namespace Cutscenes
{
	public abstract class AbstractCutscene : MonoBehaviour 
	{
		public abstract void Run();
		public abstract void Run(object data);
		public abstract void Pause();
		public abstract void Resume();
		public abstract void Stop(bool callComplete);

		public event Action OnStart;
		public event Action OnComplete;
		public event Action OnPaused;
		public event Action OnResumed;

		protected virtual void Complete() {  if (OnComplete != null) OnComplete(); }
	}
}
