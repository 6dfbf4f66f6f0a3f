/*
 * Turns a server JSON reply listing shop items into BalanceManager.Resource entries and publishes
 * them on the NetworkController singleton. DropInfo, GetShopItemInfo and GetShopItemInfoView
 * mirror the reply's nesting so JsonUtility can fill them. Data fills the request fields and sets
 * the command name before the object is sent. ProcessCommand reuses the Resource shape, so shop
 * fields are mapped onto slots of that type.
 */
using UnityEngine;

[System.Serializable]
public class DropInfo
{
	public string itemName;
	public float itemCnt;
	public float itemPercent;
}

[System.Serializable]
public class GetShopItemInfo
{
    public int shopItemId;
    public string shopItemName;
    public string shopItemType;
    public float shopItemPrice;
    public int itemId;

	public DropInfo[] shopDrop;
}

[System.Serializable]
public class GetShopItemInfoView
{
    public string cmd;
    public GetShopItemInfo[] data;
}

public class CmdGetShopItem : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public CmdGetShopItem() { }

    public override bool ProcessCommand(string str)
    {
        NetworkController ntc = NetworkController.Instance;
        // JsonUtility fills fields by matching JSON keys to public field names, so renaming a
        // field in these classes silently drops that value.
        GetShopItemInfoView shopItemInfo = JsonUtility.FromJson<GetShopItemInfoView>(str);
        if (shopItemInfo != null)
        {
            var shopItemList = new System.Collections.Generic.List<BalanceManager.Resource>();
            foreach (GetShopItemInfo info in shopItemInfo.data)
            {
                var dropList = new System.Collections.Generic.List<BalanceManager.Drops>();
				if (info.shopDrop != null)
				{
					foreach (DropInfo drops in info.shopDrop)
					{
						// itemCnt arrives as a float and the int cast truncates it, so 2.9 becomes
						// a count of 2.
						var dropInfo =
							new BalanceManager.Drops
							{
								Item = drops.itemName,
								Cnt = (int)drops.itemCnt,
								Percent = drops.itemPercent
							};

						dropList.Add(dropInfo);
					}
				}

                // The price goes into the HP slot of Resource, truncated so 9.99 becomes 9, and
                // code reading ShopList must treat HP as the price; drop timing is zeroed and the
                // drop table is kept in files.
                var shopInfo =
                    new BalanceManager.Resource
                    {
                        Id = info.shopItemId,
                        Name = info.shopItemName,
                        Type = info.shopItemType,
                        HP = (int)info.shopItemPrice,
                        DropPeriod = 0,
                        DropsPerObj = 0,
                        files = dropList
                    };

                shopItemList.Add(shopInfo);
            }

            // The list is assigned before the ready flag is set, so code polling ShopListReady
            // finds the new list already in place.
            ntc.ShopList = shopItemList;
            ntc.ShopListReady = true;

            return true;
        }

        return false;
    }

    public CmdGetShopItem Data(string token, string deviceId)
    {
        CommandName = "getShopItem";
        personToken = token;
        personDeviceId = deviceId;

        return this;
    }
}
