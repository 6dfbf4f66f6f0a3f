/*
 * Drives a furniture piece while it is being placed and after it is built. While the component is
 * enabled, LateUpdate casts a ray from the main camera each frame. It snaps the piece onto a
 * FurnAnchor of matching type and floor, checks that its volume is free, and shows the green or
 * red mesh; GetCorrect exposes the result. Build registers the piece with the storage or fabrique
 * module according to its type, and SetupFromSave restores the interaction links for loaded
 * pieces. OnRemove unregisters the piece, returns one item to the inventory and destroys the
 * object.
 */
namespace Core.Building
{
    using System;
    using Anal;
    using ConcreteSharedLogic.Modules;
    using ConcreteSharedLogic.src;
    using ConcreteSharedLogic.src.Items;
    using ConcreteSharedLogic.src.Modules;
    using Core.Interactions.Concrete;
    using DarkTonic.MasterAudio;
    using Pathfinding;
    using SharedLogic.ConcreteSharedLogic.src.Items;
    using SharedLogic.ConcreteSharedLogic.src.Modules;
    using global::UI.PlayerControls;
    using UnityEngine;

    public class FurnUnit : MonoBehaviour, IRemovable
    {
        [SerializeField]
        private FurnAnchorType _type;

        /// <summary>
        /// Yaw added to _rotationOffset each time the Rotate button is released.
        /// </summary>
        [SerializeField]
        private float _deltaAngle;
        /// <summary>
        /// Layers whose first hit decides whether the piece snaps to an anchor.
        /// </summary>
        [SerializeField]
        private LayerMask _layerMask;
        /// <summary>
        /// Ground layers used to place the red preview when no valid anchor is hit; triggers count
        /// here.
        /// </summary>
        [SerializeField]
        private LayerMask _placingLayer;
        /// <summary>
        /// Layers that must not overlap the piece's box for the placement to be valid.
        /// </summary>
        [SerializeField]
        private LayerMask _checkVolumeLayers;

        [SerializeField]
        private BoxCollider _boxCollider;
        [SerializeField]
        private FurnPlacer _placer;

        [SerializeField]
        private GameObject _normalMesh;
        [SerializeField]
        private GameObject _greenMesh;
        [SerializeField]
        private GameObject _redMesh;

        [SerializeField]
        private float _buildDistance = 5;
        [SerializeField]
        private Vector3 _rotationOffset = Vector3.zero;
        [SerializeField]
        private Vector3 _offsetPos;

        [SerializeField]
        private string _id;
        [SerializeField]
        private FurnIDEnum _idEnum;

        private Transform _camTrans;
        private Ray _ray;
        private RaycastHit _hit;
        private RaycastHit _hitGround;

        /// <summary>
        /// Result of the last LateUpdate. It is false whenever the piece is not snapped to a valid
        /// anchor with free volume.
        /// </summary>
        [SerializeField]
        private bool _correct;

        /// <summary>
        /// Invoked at the start of every Build. The default does nothing, so handlers can be added
        /// with += and no null check.
        /// </summary>
        public static Action OnTutorBuild = () => { return; };

        /// <summary>
        /// Enters placement mode: the placer and normal mesh are turned off, and any NavmeshCut is
        /// disabled so the preview does not cut the navmesh.
        /// </summary>
        private void OnEnable()
        {
            _placer.enabled = false;
            // A camera tagged MainCamera must exist when the component is enabled.
            _camTrans = Camera.main.transform;
            _normalMesh.SetActive(false);
            if (GetComponent<NavmeshCut>())
            {
                GetComponent<NavmeshCut>().enabled = false;
            }
        }

        /// <summary>
        /// Leaving placement mode shows the normal mesh, hides both previews, turns the box
        /// collider on and re-enables navmesh cutting.
        /// </summary>
        private void OnDisable()
        {
            _normalMesh.SetActive(true);
            _greenMesh.SetActive(false);
            _redMesh.SetActive(false);
            _boxCollider.enabled = true;

            if (GetComponent<NavmeshCut>())
            {
                GetComponent<NavmeshCut>().enabled = true;
            }
        }

        /// <summary>
        /// Id issued by the storage or fabrique module, or taken from a save. It is used to check
        /// emptiness and to unregister the piece.
        /// </summary>
        public int FurnitureId { get; private set; }

        public FurnituresItems Item { get; private set; }

        public void SetID(string id)
        {
            _id = id;
        }

        public string GetID()
        {
            return _id;
        }

        public FurnIDEnum GetIDEnum()
        {
            return _idEnum;
        }

        public byte GetFurnIDByte()
        {
            return (byte)_idEnum;
        }

        /// <summary>
        /// Runs after all Update calls, so it uses this frame's camera pose.
        /// </summary>
        private void LateUpdate()
        {
            // Each release adds _deltaAngle. Offsets keep adding up without wrapping, which Euler
            // conversion tolerates.
            if (CustomInput.CustomButton.AllButtons1["Rotate"].GetButtonUp())
            {
                _rotationOffset += Vector3.up * _deltaAngle;
            }

            // Cleared first so that every early return leaves the piece marked invalid.
            _correct = false;

            _ray.origin = _camTrans.position;
            _ray.direction = _camTrans.forward;

            // Two rays, both limited to _buildDistance: one against the anchor layers ignoring
            // triggers, and one against the ground including triggers.
            bool hitSmthng = Physics.Raycast(_ray, out _hit, _buildDistance, _layerMask, QueryTriggerInteraction.Ignore);
            bool hitMap = Physics.Raycast(_ray, out _hitGround, _buildDistance, _placingLayer, QueryTriggerInteraction.Collide);

            // Not snapped: the piece floats at full distance along the view or sits at the ground
            // hit. It faces the camera's yaw plus the offset and is always shown red.
            if (!hitSmthng || (hitSmthng && !CorrectAnchor(_hit)))
            {

                if (!hitMap)
                {
                    transform.position = _camTrans.position + _camTrans.forward * _buildDistance;
                    transform.rotation = Quaternion.Euler(Vector3.up * _camTrans.eulerAngles.y + _rotationOffset);
                }
                else
                {
                    // The offset uses the rotation left from the previous frame, because rotation
                    // is assigned only on the next line.
                    transform.position = _hitGround.point + transform.TransformDirection(_offsetPos);
                    transform.rotation = Quaternion.Euler(Vector3.up * _camTrans.eulerAngles.y + _rotationOffset);
                }
                _greenMesh.SetActive(false);
                _redMesh.SetActive(true);
                return;
            }

            // Snapped: the piece takes the anchor's position plus _offsetPos in the anchor's axes,
            // and the anchor's rotation followed by the local offset rotation.
            transform.position = _hit.transform.position + _hit.transform.TransformDirection(_offsetPos);
            transform.rotation = _hit.transform.rotation * Quaternion.Euler(_rotationOffset);

            // CorrectAnchor already passed to reach this point, so the volume test decides the
            // color.
            bool correct = FreeVolume() && CorrectAnchor(_hit);
            _greenMesh.SetActive(correct);
            _redMesh.SetActive(!correct);
            _correct = correct;
        }

        public bool GetCorrect()
        {
            return _correct;
        }

        /// <summary>
        /// The center and size are scaled by lossyScale.x only, so uniform scale is assumed. The
        /// 0.4 factor tests a box 80% of the collider's size, so slight contact with neighbours
        /// does not fail. No trigger option is passed, so the project default applies.
        /// </summary>
        private bool FreeVolume()
        {
            return !Physics.CheckBox(transform.position + transform.TransformDirection(_boxCollider.center) * transform.lossyScale.x,
                _boxCollider.size * 0.4f * transform.lossyScale.x, transform.rotation, _checkVolumeLayers);


        }

        /// <summary>
        /// An anchor is valid when it is registered in FurnAnchor.Anchors, its level reaches the
        /// definition's Floor when Floor is above 0, and its type byte equals this piece's
        /// FurnAnchorType. For example, Floor 2 rejects a level-1 anchor, while Floor 0 accepts any
        /// level.
        /// </summary>
        private bool CorrectAnchor(RaycastHit hit)
        {
            if (!FurnAnchor.Anchors.ContainsKey(hit.transform))
            {
                return false;
            }

            // The definition is looked up by _id, so SetID or the inspector must have set it.
            var floorNumber =  Definitions.Get<FurnituresItems>(GetID()).Floor;

            if (floorNumber > 0 && FurnAnchor.Anchors[hit.transform].GetLevel() < floorNumber)
            {
                return false;
            }

            if (FurnAnchor.Anchors[hit.transform].GetType() == (byte) _type)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Restores a loaded piece. For non-decor types it adds a BoxInteraction with the saved id
        /// and sets up any FabriqueStateSwitcher in its children. Unlike Build, it does not
        /// register with the storage or fabrique modules again. It then turns off PreBuildColor and
        /// turns on navmesh cutting.
        /// </summary>
        public void SetupFromSave(int furnitureIdInt, string furnitureId)
        {
            FurnitureId = furnitureIdInt;
            Item = Definitions.Get<FurnituresItems>(furnitureId);
            if (Item.Type != FurnitureType.decor)
            {
                var box = gameObject.AddComponent<BoxInteraction>();
                box.FurnitureType = Item.Type;
                box.Id = furnitureIdInt;

                if (gameObject.GetComponentInChildren<FabriqueStateSwitcher>(true))
                {
                    gameObject.GetComponentInChildren<FabriqueStateSwitcher>(true).Setup(furnitureIdInt);
                }
            }

            if (GetComponent<PreBuildColor>())
            {
                GetComponent<PreBuildColor>().enabled = false;
            }

            if (GetComponent<NavmeshCut>())
            {
                GetComponent<NavmeshCut>().enabled = true;
            }
        }

        /// <summary>
        /// Called once placement is accepted. A box registers a storage with the item's slot count,
        /// ovens and factories register a new fabrique in the Normal state, and decor registers
        /// nothing; any other type throws before the placer is enabled. The returned id becomes
        /// FurnitureId and the BoxInteraction id.
        /// </summary>
        public void Build(FurnituresItems furnitureItem)
        {
            // The tutorial hook fires first, even if the type later throws.
            OnTutorBuild();

            Item = furnitureItem;

            _greenMesh.SetActive(false);
            _redMesh.SetActive(false);
            BoxInteraction box = null;

            switch (furnitureItem.Type)
            {
                case FurnitureType.box:
                    box = gameObject.AddComponent<BoxInteraction>();
                    box.FurnitureType = FurnitureType.box;
                    FurnitureId = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StoragesModule>().RegisterStorage(furnitureItem.Slots);
                    break;
                case FurnitureType.oven:
                case FurnitureType.factory:
                    box = gameObject.AddComponent<BoxInteraction>();
                    box.FurnitureType = furnitureItem.Type;
                    FurnitureId = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<FabriquesModule>().RegisterNew(furnitureItem.Id, FabriqueState.Normal);
                    break;
                case FurnitureType.decor:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("furnitureItem.Type");
            }

            if (box != null)
            {
                box.Id = FurnitureId;
            }

            // Only a switcher on this object itself is used, not on its children. For decor,
            // FurnitureId keeps its previous value.
            if (gameObject.GetComponent<FabriqueStateSwitcher>())
            {
                gameObject.GetComponent<FabriqueStateSwitcher>().Setup(FurnitureId);
            }

            _placer.enabled = true;
            MasterAudio.PlaySound3DFollowTransform("Build_Wood", transform);
            // Reports the build to AnalManager.OnBuild with the player's level and the current
            // scene.
            AnalManager.OnBuild(furnitureItem.Id, SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
        }

        /// <summary>
        /// A box can be removed only when its storage is empty, and an oven or factory only when
        /// its fabrique is empty. Otherwise a localized notice is shown. Decor can always be
        /// removed.
        /// </summary>
        public bool CanRemove()
        {
            switch (Item.Type)
            {
                case FurnitureType.box:
                    var flag = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StoragesModule>().IsEmpty(FurnitureId);
                    if (!flag)
                    {
                        HUDView.Notify(GameLocalization.Localize("buildingUI_ChestNotEmpty"));
                    }

                    return flag;
                case FurnitureType.oven:
                case FurnitureType.factory:
                    var isFab = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<FabriquesModule>().IsFabriqueEmpty(FurnitureId);

                    if (!isFab)
                    {
                        HUDView.Notify(GameLocalization.Localize("buildingUI_FactoryIsWorking"));
                    }

                    return isFab;
                case FurnitureType.decor:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException("furnitureItem.Type");
            }
        }

        /// <summary>
        /// Throws if CanRemove is false, and CanRemove has then already shown its notice. Otherwise
        /// it unregisters the piece and adds one item with this piece's string id to the player's
        /// inventory.
        /// </summary>
        public void OnRemove()
        {
            if (!CanRemove())
            {
                throw new Exception("Try to remove not empty furniture");
            }
            switch (Item.Type)
            {
                case FurnitureType.box:
                    SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StoragesModule>().UnRegisterStorage(FurnitureId);
                    break;
                case FurnitureType.oven:
                case FurnitureType.factory:
                    SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<FabriquesModule>().UnRegisterFabrique(FurnitureId);
                    break;
                case FurnitureType.decor:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("furnitureItem.Type");
            }

            var module = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerInventoryModule>();

            module.Add(GetID(), 1);

            MasterAudio.PlaySound3DFollowTransform("Build_Remove", transform);
            // Destroy takes effect at the end of the frame, so the calls after it still run and
            // can read GetID.
            Destroy(gameObject);

            AnalManager.OnRemove(GetID(), SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ConcreteSharedLogic.Modules.ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
            // Records -1 for this id under the Build action in the statistics module.
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Build, GetID(), -1);
        }

        public void Remove()
        {
            OnRemove();
        }
    }
}
