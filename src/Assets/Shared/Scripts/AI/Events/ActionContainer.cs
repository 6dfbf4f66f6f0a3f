/*
 * Pairs a weakly held target object with the MethodInfo that is later invoked on it.
 */
using System.Reflection;
using System;

namespace SharedLogic.Events{

	public class ActionContainer{
		public ActionContainer(object target, MethodInfo methodInfo){
			TargetReference = new WeakReference(target);
			Method = methodInfo;
		}

		public WeakReference TargetReference{ get; private set;}

		public MethodInfo Method{ get; private set;}
	}

}
