/*
 * Implementers set their state from an IslandObjectConfig and an IslandObject.
 */
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace IslandGeneration
{
	public interface IIslandObject
	{
		void SetState(IslandObjectConfig data, IslandObject objectInfo);
	}
}
