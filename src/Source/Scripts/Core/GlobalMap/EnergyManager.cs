/*
 * Wraps the shared EnergyModule for map scripts through a static instance that is set in Start and
 * is null before then. Spending is skipped when the requested amount is more than the current
 * energy.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using UnityEngine;


public class EnergyManager : MonoBehaviour
{
    public static EnergyManager instance;

    private EnergyModule _energyModel;

    private void Start()
    {
        instance = this;

        _energyModel = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<EnergyModule>();
        _energyModel.GetCurrentEnergy();
    }

    public bool CanTravel(int energy)
    {
        return _energyModel.GetCurrentEnergy() >= energy;
    }

    public void SpendEnergy(int energy)
    {
        if (!CanTravel(energy))
            return;

        _energyModel.SpendEnergy(energy);
    }

    public int GetMaxEnergy()
    {
        return _energyModel.GetMaxEnergy();
    }

    public int GetEnergyCount()
    {
        return _energyModel.GetCurrentEnergy();
    }

    public int GetTimeToEnergy()
    {
        return _energyModel.GetTimeTillNextEnergy();
    }

    [ContextMenu("Spend Energy")]
    public void DebugSpend()
    {
        // Inspector context menu action that spends 10 energy.
        SpendEnergy(10);
    }
}
