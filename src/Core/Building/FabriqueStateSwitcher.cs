/*
 * Keeps a furniture object's meshes in line with the state of one fabrique in the shared logic.
 * Setup stores the id, subscribes UpdateState to state change events and runs it right away; each
 * update swaps every child mesh, inactive ones included, and turns the remove interaction on or
 * off.
 */
using System;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core.Interactions;
using Core.Interactions.Concrete;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using UnityEngine;

namespace Core.Building
{
    public class FabriqueStateSwitcher : MonoBehaviour
    {
        public Mesh NormalMesh;
        public Mesh BrokenMesh;

        /// <summary>
        /// -1 means Setup has not run yet; UpdateState then does nothing.
        /// </summary>
        private int _currentFabriqueId = -1;

        public void Setup(int fabriqueId)
        {
            _currentFabriqueId = fabriqueId;
            var logic = UnitySharedLogic.Instance.SharedLogic;
            logic.EventManager.SubscribeTo<FabriqueStateChangeEvent>(UpdateState);
            // UpdateState ignores its event argument, so an empty event forces an immediate
            // refresh.
            UpdateState(new FabriqueStateChangeEvent());
        }

        void UpdateState(FabriqueStateChangeEvent obj)
        {
            if (_currentFabriqueId == -1) return;
            var logic = UnitySharedLogic.Instance.SharedLogic;
            var module = logic.Get<FabriquesModule>();
            var fabriqueInfo = module.GetConcreteFabriqueinfo(_currentFabriqueId);
            switch (fabriqueInfo.StateOfFabrique)
            {
                
                case FabriqueState.Normal:
                    foreach (var meshFilter in GetComponentsInChildren<MeshFilter>(true))
                    {
                        meshFilter.mesh = NormalMesh;
                    }

                    if (gameObject.GetComponent<FurnRemoveInteraction>())
                        gameObject.GetComponent<FurnRemoveInteraction>().enabled = true;
                    break;
                case FabriqueState.Broken:
                
                    foreach (var meshFilter in GetComponentsInChildren<MeshFilter>(true))
                    {
                        meshFilter.mesh = BrokenMesh;
                    }
                
                    if (gameObject.GetComponent<FurnRemoveInteraction>())
                        gameObject.GetComponent<FurnRemoveInteraction>().enabled = false;
                    break;
                // Any state other than Normal or Broken throws.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
