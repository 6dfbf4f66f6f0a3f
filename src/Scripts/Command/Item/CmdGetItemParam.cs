using UnityEngine;

[System.Serializable]
public class ItemParamInfo
{
	public int itemId;	// id предмета
	/// <summary>
	/// Unlike the other enum fields, typeItem arrives as a string.
	/// </summary>
	public string typeItem;	// тип предмета GameItems.AllItems
	public int hand;	// рука GameItems.EquipHand
	public int itemType;	// тип предмета GameItems.WeaponType
	public int damageType;	// тип повреждения предмета GameItems.DamageType
	public int attackType;	// тип атаки предмета GameItems.WeaponType
	public int attackRange;	// дальность атаки
	public int damageScores;	// величина урона
	public float craftTime;	// время создания/изготовления
	public int targetLock;	// цель удара
	public int durability;	// прочность
}

[System.Serializable]
public class ItemParamInfoView
{
    public string cmd;
    public ItemParamInfo[] data;
}

/// <summary>
/// Загрузить всю таблицу данных предметов
/// </summary>
public class CmdGetItemParam : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

	public override bool ProcessCommand(string str)
	{
		// Touches no NetworkController state.
		ItemParamInfoView data = JsonUtility.FromJson<ItemParamInfoView>(str);
		if (data != null)
		{
			foreach (ItemParamInfo itemParam in data.data)
			{
				ItemParamInfo info = itemParam;
			}
			// True whenever parsing succeeds, whatever the array holds.
			return true;
		}
		return false;
	}

	public CmdGetItemParam Data(string token, string deviceId)
    {
        CommandName = "getItemParam";
        personToken = token;
        personDeviceId = deviceId;
        return this;
    }
}
