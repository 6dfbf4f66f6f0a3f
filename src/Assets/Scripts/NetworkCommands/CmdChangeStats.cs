/*
 * Sends a changeStats request with the player's current health, food, warmth, water, level and
 * stamina, read from a PlayerStats instance. The reply lists person ids, and any parsed reply
 * returns true.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ChangeStatsInfo
{
    public long personId;
}

[System.Serializable]
public class ChangeStatsInfoView
{
    public string cmd;
    public ChangeStatsInfo[] data;
}

public class CmdChangeStats : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public float health;
    public float eat;
    public float warm;
    public float water;
    public float personLevel;
    public float stamina;

    public override bool ProcessCommand(string str)
    {
        NetworkController nController = NetworkController.Instance;

        var changeStatResult = JsonUtility.FromJson<ChangeStatsInfoView>(str);
        if (changeStatResult != null)
        {
            foreach (var chInfo in changeStatResult.data)
            {
                long id = chInfo.personId;
            }

            return true;
        }

        // False only when the reply parses to null.
        return false;
    }

    /// <summary>
    /// Команда записи данных о статусах (достижениях) игрока
    /// </summary>
    /// <param name="token"></param>
    /// <param name="deviceId"></param>
    /// <param name="playerStats"></param>
    /// <returns></returns>
    public CmdChangeStats Data(string token, string deviceId, PlayerStats playerStats)
    {
        CommandName = "changeStats";
        personToken = token;
        personDeviceId = deviceId;

        health = playerStats.Health.CurrentValue; // текущие значения
        eat = playerStats.Eat.CurrentValue; // текущие значения
        warm = playerStats.Warm.CurrentValue; // текущие значения
        water = playerStats.Water.CurrentValue; // текущие значения
        // Level comes from the static PlayerStats.CurrentLevel, not from the passed instance, so
        // it is the same for every PlayerStats object.
        personLevel = PlayerStats.CurrentLevel;// текущее значение
        // stamina_Level is read directly as a field, unlike the other stats, which go through
        // CurrentValue.
        stamina = playerStats.stamina_Level;// текущее значение

        return this;
    }
}
