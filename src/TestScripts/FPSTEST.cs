/*
 * Debug panel callbacks that switch scene parts on and off, step through shaders on one material,
 * and set the time of day, time scale, and player position. Each toggle flips its own flag and
 * applies it, rather than reading the object's current state.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;

public class FPSTEST : MonoBehaviour
{
	[SerializeField]
	GameObject skyDome;
	[SerializeField]
	MonoBehaviour sunControlelr;
	[SerializeField]
	GameObject water;
	[SerializeField]
	GameObject[] canvases;
	[SerializeField]
	Renderer[] terrains;
	[SerializeField]
	GameObject location;
	[SerializeField]
	GameObject Admincanvas;
	[SerializeField]
	Shader[] shaders;

	int i;

	[SerializeField]
	Material mat;

	[SerializeField]
	Text shadersText;

	/// <summary>
	/// All flags start true, so the first toggle of each part always turns it off.
	/// </summary>
	bool skyState = true,
		waterState = true,
		canvaseState = true,
		terRendererState = true,
		locationState = true;

	void Awake()
	{
		Admincanvas.SetActive(false);
	}

	public void SetNextShader(int step)
	{
		i += step;
		// The index is clamped at both ends, so stepping -1 from 0 stays at 0. The label shows the
		// index followed directly by the shader name.
		i = Mathf.Clamp(i, 0, shaders.Length - 1);
		shadersText.text = i.ToString() + shaders[i].name;
		mat.shader = shaders[i];
		string str = string.Empty;
		int[] d = new int[]
		{
			2,
			10,
			11,
			14,
			18,
			27,
			34,
			35,
			37,
			39
		};
		// Logs the names of the shaders at a fixed set of indices, one per line.
		foreach (var item in d)
		{
			str += shaders[item].name + "\n";
		}
		Debug.Log(str);
	}

	public void SetTimeOfDay(Slider slider)
	{
		TOD_Sky.Instance.Cycle.Hour = slider.value;
	}

	public void SetTimeScale(Slider slider)
	{
		// A slider value of 0 stops scaled time, and 1 is normal speed.
		Time.timeScale = slider.value;
	}

	public void SwapActive(GameObject go)
	{
		go.SetActive(!go.activeSelf);
	}

	public void TelepoerPlayer()
	{
		PlayerAnimator.Instance.Teleport();
	}

	public void SwapSkyEnable()
	{
		skyState = !skyState;
		skyDome.SetActive(skyState);
		sunControlelr.enabled = skyState;
	}

	public void SwapWaterEnable()
	{
		waterState = !waterState;
		water.SetActive(waterState);
	}

	public void SwapCanvases()
	{
		canvaseState = !canvaseState;
		foreach (var item in canvases)
		{
			item.SetActive(canvaseState);
		}
	}

	public void SwapTerrains()
	{
		terRendererState = !terRendererState;
		foreach (var item in terrains)
		{
			item.enabled = terRendererState;
		}
	}

	public void SwapLocation()
	{
		locationState = !locationState;
		// The location is looked up by name only when no reference is assigned, and the result is
		// kept for later calls.
		if(location == null)
		{
			location = GameObject.Find("Location");
		}
		location.SetActive(locationState);
	}

}
