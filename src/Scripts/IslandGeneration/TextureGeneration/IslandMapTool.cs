/*
 * Spawns the objects listed in the current scene's island map. Start reads the map and passes
 * every config to SpawnIslandObject. That method skips inactive entries, instantiates the prefab
 * named by the config's definition from Resources, places it and parents it under per-type and
 * per-config grouping objects. In play mode it also finds or registers the object's record in
 * IslandObjectsModule, merges materials by name and hands config and record to the IIslandObject
 * component.
 */
using UnityEngine;

namespace IslandGeneration
{
	public class IslandMapTool : MonoBehaviour
	{
		[SerializeField] LayerMask _groundLayers = new LayerMask { value = 1 << 11 };
		
		private void Start()
		{
			var sceneName = SceneNames.CurrentScene;
			var map = SharedLogic.ConcreteSharedLogic.src.Items.InslandsMapping.GetMap(sceneName);

			foreach (var data in map.Objects.Values)
			{
				SpawnIslandObject(data, null);
			}
		}

		public string SceneName => gameObject.scene.name;

		/// <summary>
		/// Static, so the name-to-material table outlives this component and is shared by every
		/// instance.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, Material> Materials = new System.Collections.Generic.Dictionary<string, Material>();
		/// <summary>
		/// The first material seen under a name becomes the shared one, and later renderers with a
		/// same-named material are switched to it. Names are compared without an "(Instance)"
		/// suffix, and materials with an _outlineColor property are left alone.
		/// </summary>
		private void SetRends(UnityEngine.GameObject obj)
		{
			var rends = obj.GetComponentsInChildren<Renderer>(true);
			foreach (var rend in rends)
			{
				if (rend.sharedMaterial == null)
				{
					Debug.LogWarning("found rend with null material " + obj.name);
					continue;
				}
				var mat = rend.sharedMaterial;
				if (mat.HasProperty("_outlineColor"))
				{
					continue;
				}
				string matName = rend.sharedMaterial.name.Replace("(Instance)", string.Empty).Trim();
				if (Materials.ContainsKey(matName))
				{
					rend.sharedMaterial = Materials[matName];
				}
				else
				{
					Materials[matName] = mat;
				}
			}
		}

		public void SpawnIslandObject(SharedLogic.ConcreteSharedLogic.src.Items.IslandObjectConfig data, Transform spawnRoot)
		{
			if (!data.IsActive)
			{
				return;
			}
			
			var spawnableItem = ConcreteSharedLogic.src.Items.Definitions.GetIIslandSpawnable(data.ConfigID);
			
			var spawnObject = Resources.Load(spawnableItem.GetPrefabName());
			var go = Instantiate(spawnObject) as GameObject;
			go.transform.position = data.SpawnPosition.ToVector3();
			go.transform.rotation = Quaternion.Euler(data.SpawnRotation.ToVector3());

			// Without an explicit root, objects go under this transform as <definition type
			// name>_parent/<configID>_parent.
			var spawnParent = spawnRoot ?? GetRootForSphere(data.ConfigID);
			go.transform.SetParent(spawnParent);
			
			foamCamera.NeedUpdate = true;

			// Registration, material merging and SetState happen only in play mode; outside it the
			// object is just placed.
			if (Application.isPlaying)
			{
				var module = ConcreteSharedLogic.src.UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule>();
				var sceneName = SceneNames.CurrentScene;

				var islandMap = SharedLogic.ConcreteSharedLogic.src.Items.InslandsMapping.GetMap(sceneName);
				var objectInfo = RegisterSpawnedIslandObject(module, islandMap.Hash, data, sceneName);
				
				SetRends(go);

				var islandObject = go.GetComponent<IIslandObject>();
				islandObject.SetState(data, objectInfo);
			}
		}

		/// <summary>
		/// Reuses the record stored for this scene and ObjectID. Otherwise it creates one from the
		/// ID and the config's hash and registers it with the map hash, so repeated spawns share
		/// one record.
		/// </summary>
		public SharedLogic.ConcreteSharedLogic.src.Modules.IslandObject RegisterSpawnedIslandObject(SharedLogic.ConcreteSharedLogic.src.Modules.IslandObjectsModule module,
			int islandMapHash, 
			SharedLogic.ConcreteSharedLogic.src.Items.IslandObjectConfig data,
			string sceneName)
		{
			var objectInfo = module.GetIslandObjectInfo(sceneName, data.ObjectID);
			if (objectInfo == null)
			{
				objectInfo = SharedLogic.ConcreteSharedLogic.src.Modules.IslandObject.CreateById(data.ObjectID, data.ComputeHash());
				module.RegisterObjectInfo(sceneName, data.ObjectID, objectInfo, islandMapHash);
			}

			return objectInfo;
		}

		public Transform GetRootForSphere(string configID)
		{
			var spawnableItem = ConcreteSharedLogic.src.Items.Definitions.GetIIslandSpawnable(configID);
			var rootName = spawnableItem.GetType();
			var spAtrootParent = GetOrCreateRoot($"{rootName.Name}_parent", this.transform);
			return GetOrCreateRoot($"{configID}_parent", spAtrootParent);
		}

		/// <summary>
		/// Returns an existing child with this name or creates it, so repeated calls reuse the same
		/// grouping object.
		/// </summary>
		public Transform GetOrCreateRoot(string rootName, Transform rootParent)
		{
			var configRoot = rootParent.Find(rootName);
			if (configRoot == null)
			{
				var go = new GameObject(rootName);
				configRoot = go.transform;
				configRoot.SetParent(rootParent);
			}

			return configRoot;
		}
	}
}
