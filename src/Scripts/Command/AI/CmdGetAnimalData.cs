/*
 * Loads the AI parameter table. Each AnimalDataInfo row holds one animal's attack flag, patrol,
 * attack and reaction distances, attack rate and damage. CmdGetAnimalData sends "getAnimalData"
 * with the person's token and device id.
 */
using UnityEngine;

[System.Serializable]
public class AnimalDataInfo
{
    public int animalId;
    public int isCanAttack;
    public float patrolDistance;
    public float attackRate;
    public int damageScore;
    public float attackDistance;
    public float attackDistanceBonus;
    public float reactionDistance;
}

[System.Serializable]
public class AnimalDataInfoView
{
    public string cmd;
    public AnimalDataInfo[] data;
}

/// <summary>
/// Команда на загрузку параметров искусственного интеллекта.
/// </summary>
public class CmdGetAnimalData : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public override bool ProcessCommand(string str)
    {
        AnimalDataInfoView data = JsonUtility.FromJson<AnimalDataInfoView>(str);
        var Networker = NetworkController.Instance;

        // Rows are walked without being stored, and a parsed reply simply returns true.
        if (data != null)
        {
            foreach (AnimalDataInfo itemParam in data.data)
            {
            }
            return true;
        }
        return false;
    }

    public CmdGetAnimalData Data(string persToken, string persDeviceId)
    {
        CommandName = "getAnimalData";
        personToken = persToken;
        personDeviceId = persDeviceId;
        return this;
    }
}
