/*
 * Serializable state mapping integer keys to per-fabrique state objects.
 */
using System.Collections.Generic;
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
	[MessagePackObject(false)]
	public class FabriquesState
	{
		[Key(0)]
		public Dictionary<int, ConcreteFabriqueState> Fabriques;
	}
}
