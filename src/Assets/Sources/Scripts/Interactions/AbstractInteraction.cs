/*
 * Base for scene objects the player can interact with. Each enabled instance registers its
 * transform in a static registry keyed by its interaction type, and it removes itself and clears
 * its highlight when disabled. Selecting an instance tints its outline materials and records it as
 * the single current selection. A subclass must set _interactionType before base.OnEnable runs, or
 * it registers under the enum's default value.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using Core.Environments;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Core.Interactions
{
    public abstract class AbstractInteraction : MonoBehaviour, IInteractiveObject
    {
        /// <summary>
        /// Outer key is the int value of an InteractionType; the inner map finds the interaction
        /// component from the transform it sits on.
        /// </summary>
        private static Dictionary<int, Dictionary<Transform, AbstractInteraction>> _interactions;

        public static Dictionary<int, Dictionary<Transform, AbstractInteraction>> Interactions
        {
            get
            {
                // Built on first access with one inner dictionary per InteractionType value, so
                // indexing by any enum value in OnEnable or OnDisable always finds a key.
                if (_interactions == null)
                {
                    _interactions = new Dictionary<int, Dictionary<Transform, AbstractInteraction>>();
                    foreach (var affecter in System.Enum.GetValues(typeof(InteractionType)))
                    {
                        _interactions.Add((int) affecter, new Dictionary<Transform, AbstractInteraction>());
                    }
                }
                return _interactions;
            }

        }
        public IconInteractionType _currentIconInteraction;

        protected InteractionType _interactionType;
        protected EquipmentModule _equipModule; 
        public static AbstractInteraction CurrentSelected;
        private InteractableIslandObject _interactableIslandObject;
        public abstract void Run(GameObject interactor);
        protected List<Material> _materialOutline = new List<Material>();
        private void Start()
        {
            Animator animator = GetComponent<Animator>();

            if (animator != null)
            {
                // Objects driven by an Animator get a BoxCollider added when they start.
                BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            }
        
            _equipModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
            _interactableIslandObject = GetComponent<InteractableIslandObject>();
        }

        public bool CanBeDroppedInInventory()
        {
            // Dropping is allowed when there is no InteractableIslandObject on the object, or when
            // that component permits pickup.
            return _interactableIslandObject == null || _interactableIslandObject.CanDropBePickuped();
        }

        protected virtual void OnEnable()
        {
            RecalcRenderers();
            // Dictionary.Add throws if this transform is already registered under the same type,
            // for example when a second interaction with that type sits on the same object.
            Interactions[(int) _interactionType].Add(transform, this); 
        }

        protected virtual void OnDisable()
        {
            Interactions[(int) _interactionType].Remove(transform);
            SetSelected(false);
        }

        public virtual void SetSelected(bool isSelected)
        {
            foreach (var material in _materialOutline)
            {
                // Selected objects get a green outline with zero alpha, and deselected ones get
                // black.
                material.SetColor("_outlineColor", isSelected ? new Color(0.30859375f, 0.96875f, 0.375f, 0) : Color.black);
            }

            CurrentSelected = isSelected ? this : null;
        }

        public virtual bool CanInteract(InteractionType interactionType)
        {
            return _interactionType == interactionType;
        }

        public void RecalcRenderers()
        {
            // The list is rebuilt, so renderers added or removed since the last call are picked
            // up.
            _materialOutline = new List<Material>();

            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < renderers.Length; i++)
            {
                // The check reads sharedMaterial, but the list stores renderer.material, which is
                // a per-renderer instance, so outline colour changes affect only this object.
                if (renderers[i].sharedMaterial && renderers[i].sharedMaterial.HasProperty("_outlineColor"))
                {
                    _materialOutline.Add(renderers[i].material);
                }
            }
        }
    }
}
