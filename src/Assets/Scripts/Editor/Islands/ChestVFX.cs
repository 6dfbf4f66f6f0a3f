/*
 * Sets a chest's effect by visual rarity: no rarity hides the effect object, while the three other
 * listed rarities swap its MeshRenderer material for the matching entry in _vfxMaterials.
 */
using System.Collections.Generic;
using System.Linq;
using static SharedLogic.ConcreteSharedLogic.src.Items.IslandChests;
using UnityEngine;

public class ChestVFX : MonoBehaviour
{
    [SerializeField] private List<ChestVFXObject> _vfxMaterials;
    [SerializeField] private GameObject _vfxObject;

    public void InitEffect(VisualEffects properEffect)
    {
        switch (properEffect)
        {
            case VisualEffects.Norarity:
                _vfxObject.SetActive(false);
                break;
            case VisualEffects.Uncommon:
            case VisualEffects.Rare:
            case VisualEffects.Mythical:
                // First throws if _vfxMaterials has no entry for this rarity; the object's active
                // state is left unchanged here.
                _vfxObject.GetComponent<MeshRenderer>().material = _vfxMaterials.First(x => x.VisualEffect == properEffect).EffectMaterial;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(properEffect), properEffect, null);
        }
    }

    public void DisableEffect()
    {
        _vfxObject.SetActive(false);
    }
}

[System.Serializable]
internal class ChestVFXObject
{
    public string Name;
    public VisualEffects VisualEffect;
    public Material EffectMaterial;
}
