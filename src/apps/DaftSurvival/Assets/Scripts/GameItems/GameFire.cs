/*
 * Runs a placeable campfire that burns down one life point per second while lit, updates a cutoff
 * on the indicator material as fuel drops, and despawns itself through the pool when empty. The
 * IsFire setter switches light, flame object and audio together and reports the change through a
 * static event. Trigger enter and exit keep a list of warmable objects, and a second coroutine
 * adds heat to them every second, running only while that list is non-empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameExtensions;
using GameExtensions.Daytime;
using PG.Interfaces.Survival;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameFire : GameItems.InteractableBase, GameItems.PlaceAble
{
	private const float RADIATE_VALUE = 3f;
	
	[SerializeField]
	private float maxPoints = 600f;

	public List<IWarm> WarmableObjects = new List<IWarm>();
	
	[SerializeField]
	private float lifePoints;
	[SerializeField]
	private Renderer lifeMaterail;
	[SerializeField]
	private GameObject lifeIndicator;
	[SerializeField]
	private GameObject fireObject;
	[SerializeField]
	private Light light;
	[SerializeField]
	private AudioSource audio;
	[SerializeField]
	private Collider trigger;
	private WaitForSeconds _radiateRate = new WaitForSeconds(1);
	
	public static event Action<Transform, bool> OnChangeFireState;

	public override float interactTime
	{
		get { return 1f; }
	}

	public override bool canInteract
	{
		get { return trigger.enabled; }
	}

	public override GameObject icon { get; set; }
	public override string path
	{
		get { return GameItems.IconPath.FireIcon.ToString();}
	}
	
	private bool _fire = false;

	public bool IsFire
	{
		get { return this.gameObject.activeInHierarchy && _fire; }

		set
		{
			// Refuses any change, including turning the fire off, while it sits more than 0.1
			// below the water level.
			if (transform.position.y < GameWater.WaterLevel - 0.1f)
			{
				return;
			}
			_fire = value;
			light.enabled = value;
			if(fireObject)
				fireObject.SetActive(value);
			
			audio.enabled = value;

			if (OnChangeFireState != null)
			{
				OnChangeFireState(this.transform, value);
			}
		}
	}

	private bool _lifeStarted;

	private void OnEnable()
	{
		// Unity calls Start only once per component, so a pooled fire that is re-enabled restarts
		// its burn loop here.
		if (_lifeStarted)
			StartCoroutine(Start());
	}

	private void OnDisable()
	{
		IsFire = false;
		// Disabling stops the heat coroutine, so clearing the reference lets UpdateWarmable start
		// a new one later.
		_radiateHeat = null;
	}

	private IEnumerator Start()
	{
		_lifeStarted = true;
		while (true)
		{
			if (IsFire)
			{
				yield return new WaitForSeconds(1f);
				lifePoints--;

				if (lifePoints <= 0)
				{
					SmartPool.Instance.Despawn(this.gameObject);
				}

				if (lifeIndicator.activeSelf)
				{
					// Example: with maxPoints 600 and 150 life points left, the cutoff is 1 - 0.25
					// = 0.75.
					lifeMaterail.material.SetFloat("_Cutoff", 1 - (lifePoints / maxPoints));
				}
			}

			yield return null;
		}
	}

	public void Place(bool isFromSave = false)
	{
		trigger.enabled = true;
		IsFire = true;
		lifePoints = maxPoints;
	}

	public override void Use()
	{
		IsFire = !IsFire;
	}

	public void SetIndicatorActive(bool state)
	{
		lifeIndicator.SetActive(state);
	}
	
	
	private IEnumerator _radiateHeat;

	public IEnumerator RadiateHeat()
	{
		while (true)
		{
			yield return _radiateRate;
			if (!IsFire)
				continue;
			for (int i = 0; i < WarmableObjects.Count; i++)
			{
				WarmableObjects[i].Warm.CurrentValue += RADIATE_VALUE;
			}
		}
	}

	private void UpdateWarmable()
	{
		Debug.Log(name + " WarmableObjects: " + WarmableObjects.Count);
		if (WarmableObjects.Count != 0)
		{
			if (_radiateHeat == null)
			{
				_radiateHeat = RadiateHeat();
				StartCoroutine(_radiateHeat);
			}
		}
		else
		{
			if (_radiateHeat != null)
			{
				StopCoroutine(_radiateHeat);
				_radiateHeat = null;
			}
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		var warm = collider.GetComponent<IWarm>();

		if(warm == null)
			return;
		
		// Removing first keeps each warmable in the list at most once, so it is not heated twice
		// per tick.
		WarmableObjects.Remove(warm);
		WarmableObjects.Add(warm);
		UpdateWarmable();
	}

	private void OnTriggerExit(Collider collider)
	{
		var warm = collider.GetComponent<IWarm>();

		if(warm == null)
			return;
		
		WarmableObjects.Remove(warm);
		UpdateWarmable();
	}
}
