/*
 * Shows up to two shop resources side by side. Each slot's GameObject is active only when the shop
 * module reports that its resource can still be bought, and each ShopResourceItem is initialised
 * with its resource, the second only when one is passed.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

public class ResourceContentObject : MonoBehaviour
{
    [SerializeField]
    private GameObject _resObj1;
    [SerializeField]
    private GameObject _resObj2;

    [SerializeField]
    private ShopResourceItem _resItem1;
    [SerializeField]
    private ShopResourceItem _resItem2;

    public void InitShopResources(ShopResource resource1, ShopResource resource2 = null)
    {
        var shopModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ShopModule>();

        _resObj1.SetActive(shopModule.CanBuyCounter(resource1));
        _resObj2.SetActive(shopModule.CanBuyCounter(resource2));

        _resItem1.InitShop(resource1);
        if (resource2 != null)
        {
            _resItem2.InitShop(resource2);
        }
    }
}
