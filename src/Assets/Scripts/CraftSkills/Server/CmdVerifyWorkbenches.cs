/*
 * Asks the server which workbenches are available and records the answer on NetworkController as
 * EnableWorkbenches plus the WorkbenchesVerified flag. Data stores the token, device id and the
 * client's own workbench value for the request.
 */
using UnityEngine;

[System.Serializable]
public class VerifyWorkbenchesInfo
{
	public int workbenchesId;
}

[System.Serializable]
public class VerifyWorkbenchesInfoView
{
    public string cmd;
    public VerifyWorkbenchesInfo[] data;
}

public class CmdVerifyWorkbenches : CommandProcessor
{
    public string personToken;
    public string personDeviceId;

    public int enableWorkbenches;

	public CmdVerifyWorkbenches() { }

    public override bool ProcessCommand(string str)
	{
		NetworkController ntc = NetworkController.Instance;
		VerifyWorkbenchesInfoView verifyCraftInfoView = JsonUtility.FromJson<VerifyWorkbenchesInfoView>(str);
		if (verifyCraftInfoView != null)
		{
			// Each entry overwrites EnableWorkbenches, so the last one wins; an empty array leaves
			// WorkbenchesVerified as it was while still returning true.
			foreach (VerifyWorkbenchesInfo info in verifyCraftInfoView.data)
			{
				ntc.EnableWorkbenches = info.workbenchesId;
				ntc.WorkbenchesVerified = true;
			}

			return true;
		}

		return false;
	}

    public CmdVerifyWorkbenches Data(string personToken, string personDeviceId, int enableWorkbenches)
    {
        CommandName = "verifyWorkbenches";
        this.personToken = personToken;
        this.personDeviceId = personDeviceId;
        this.enableWorkbenches = enableWorkbenches;

        return this;
    }
}
