using System;
using UnityEngine;

/// <summary>
/// Lazily created singleton. The balance lives in PlayerPrefs rather than in the instance.
/// </summary>
public class Wallet
{
    private const string PREFS_NAME = "GOLD";

    #region Singleton Properties
    static Wallet _instance;

    private Wallet()
    {
    }

    public static Wallet Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Wallet();
            }

            return _instance;
        }
    } 
    #endregion

    public event Action OnGoldChanged = delegate { };

    /// <summary>
    /// Кол-во золота игрока
    /// </summary>
    public int Gold
    {
        get { return PlayerPrefs.GetInt(PREFS_NAME, 0); }
        private set
        {
            // A negative result is stored as 0.
            PlayerPrefs.SetInt(PREFS_NAME, Mathf.Clamp(value, 0, int.MaxValue));
            Save();
            // Raised after the new value is stored, so handlers reading Gold see it.
            RaiseOnGoldChanged();
        }
    }

    /// <summary>
    /// Проверка, что можно купить
    /// </summary>
    /// <param name="cost">Цена в игровой валюте золоте</param>
    /// <returns></returns>
    public bool CanBuy(int cost)
    {
        return Gold >= cost;
    }

    /// <summary>
    /// Добавление золота в кошелек
    /// </summary>
    /// <param name="count"></param>
    public void AddGold(int count)
    {
        // Negative amounts are ignored here; spending goes through Buy.
        if (count < 0) return;

        Gold += count;
    }

    /// <summary>
    /// Покупка товара
    /// </summary>
    /// <param name="cost">Стоимость товара</param>
    /// <returns>
    /// Возращает true, если товар оплачен
    /// </returns>
    public bool Buy(int cost)
    {
        // Gold is deducted only when the balance covers the cost. The return value tells the
        // caller whether it did.
        bool canBuy = CanBuy(cost);
        if (canBuy)
        {
            Gold -= cost;
        }
        return canBuy;
    }

    #region Save/Load

    private void Save()
    {
    }

    private void RaiseOnGoldChanged()
    {
        OnGoldChanged();
    }

    #endregion

    #region Google Cloud

    private void SaveToGoogleCloud()
    {      
        GoogleAnalyticsService.SendEvent("Cloud Gold Total", Gold.ToString(), "GoldValue");

        CloudServicesManager.Instance.SaveData(PREFS_NAME, BitConverter.GetBytes(Gold));
    }

    #endregion
}
