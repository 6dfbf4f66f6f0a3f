/*
 * Saves and restores placed furniture through FurnitureModule. On Start it gets the module from
 * the shared logic singleton and loads its containers, spawning one prefab per entry. Save can
 * also be run from the inspector context menu. It collects the objects tagged "Furniture" and
 * writes their world poses and ids back to the module.
 */
namespace Core.Building
{
    using ConcreteSharedLogic.Modules;
    using ConcreteSharedLogic.src;
    using UnityEngine;

    public class FurnSaver : MonoBehaviour
    {
        private FurnitureModule _furnModule;

        private void Start()
        {
            _furnModule = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<FurnitureModule>();

            Load(_furnModule.GetContainers());
        }

        [ContextMenu("Save")]
        public void Save()
        {
            // Only active tagged objects are found. Each must have a FurnUnit on itself or a
            // child, including inactive children.
            var furns = GameObject.FindGameObjectsWithTag("Furniture");

            var containers = new FurnitureContainer[furns.Length];

            for (int i = 0; i < containers.Length; i++)
            {
                containers[i] = new FurnitureContainer();
                // Position and Euler angles are stored in world space, even though the fields are
                // named local.
                containers[i].LocalPosition = SharedLogic.ConcreteSharedLogic.src.Modules.SharedVector3.FromVector(furns[i].transform.position);
                containers[i].LocalRotation = SharedLogic.ConcreteSharedLogic.src.Modules.SharedVector3.FromVector(furns[i].transform.eulerAngles);
                // The enum id is stored as a byte. Load casts it back to FurnIDEnum to build the
                // prefab name.
                containers[i].ID = (byte)furns[i].GetComponentInChildren<FurnUnit>(true).GetIDEnum();
                containers[i].IntID = furns[i].GetComponentInChildren<FurnUnit>(true).FurnitureId;
            }

            _furnModule.SetContainers(containers);
        }

        public void Load(FurnitureContainer[] containers)
        {
            for (int i = 0; i < containers.Length; i++)
            {
                // The prefab path is "Furnitures/" plus the enum member name, so the Resources
                // prefabs must be named after FurnIDEnum members.
                var res = Resources.Load<GameObject>("Furnitures/" + ((FurnIDEnum)containers[i].ID).ToString());

                var go = Instantiate(res);

                go.transform.position = containers[i].LocalPosition.ToVector3();
                go.transform.eulerAngles = containers[i].LocalRotation.ToVector3();

                var fUnit = go.GetComponentInChildren<FurnUnit>(true);

                // The enum name also serves as the string id that SetupFromSave uses for the
                // definition lookup.
                fUnit.SetID(((FurnIDEnum)containers[i].ID).ToString());
                fUnit.SetupFromSave(containers[i].IntID, ((FurnIDEnum)containers[i].ID).ToString());
            }
        }
    }
}
