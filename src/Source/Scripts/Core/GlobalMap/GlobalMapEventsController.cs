/*
 * After the first frame ends, tries to place random islands. Only when that returns false and the
 * store is initialized does it set special offers.
 */
using System.Collections;
using System.Collections.Generic;
using Store;
using UnityEngine;


public class GlobalMapEventsController : MonoBehaviour
{
    [SerializeField]
    private SpecialOfferManager _specialOfferManager;

    [SerializeField]
    private RandomIslandGenerator _randomIslandGenerator;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (_randomIslandGenerator.SetRandomIslands())
            yield break;

        if (StoreManager.Instance.IsInitialized && _specialOfferManager.SetSpecialOffers())
            yield break;
    }
}
