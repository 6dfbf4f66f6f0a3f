/*
 * Builds a request asking the server to check the ingredients for a craft. It carries the craft
 * id, a multiplier and a workbench value, and the file also defines the reply shape.
 * ProcessCommand succeeds whenever the reply parses and stores nothing from it.
 */
using UnityEngine;

[System.Serializable]
public class VerifyCraftIngridientsInfo
{
	public int craftIngridientsId;
}

[System.Serializable]
public class VerifyCraftIngridientsInfoView
{
    public string cmd;
    public VerifyCraftIngridientsInfo[] data;
}

public class CmdVerifyCraftIngridients : CommandProcessor
{
    public string personToken;
    public string personDeviceId;
    public int craftId;
    public int multi;
    public int enableWorkbenches;

    public CmdVerifyCraftIngridients() { }

    public override bool ProcessCommand(string str)
	{
		NetworkController ntc = NetworkController.Instance;
		VerifyCraftIngridientsInfoView verifyCraftIngridientsInfoView = JsonUtility.FromJson<VerifyCraftIngridientsInfoView>(str);
		if (verifyCraftIngridientsInfoView != null)
		{
			foreach (VerifyCraftIngridientsInfo info in verifyCraftIngridientsInfoView.data)
			{
				int craftIngridientsId = info.craftIngridientsId;
			}

			return true;
		}

		return false;
	}

    /// <summary>
    /// The parameters share the fields' names, so "this." is needed to assign the fields instead of
    /// the parameters to themselves.
    /// </summary>
    public CmdVerifyCraftIngridients Data(string personToken, string personDeviceId, int craftId, int multi, int enableWorkbenches)
    {
        CommandName = "verifyCraftIngridients";
        this.personToken = personToken;
        this.personDeviceId = personDeviceId;
        this.craftId = craftId;
        this.multi = multi;
        this.enableWorkbenches = enableWorkbenches;

        return this;
    }
}
