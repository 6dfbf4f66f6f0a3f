using System.Collections.Generic;
using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// An item the player places in the world: how it stands on the ground or snaps to other building pieces
    /// (a matrix of pieces, whose shared walls are hidden), and the item it gives back.
    /// </summary>
    public class PlaceItem : MonoBehaviour, PlaceAble
    {
        public Item[] items;
        public int matrixId;
        public bool isMatrixPart;
        public bool requierCombine;
        public List<CombinedPoints> combineBuildName = new List<CombinedPoints>();
        public CombinedPoints placingID;
        public Vector3 deltaRotation;
        public Vector2 pointDelta;
        public int buildingType;
        public Vector3 ItemPosition;
        public Collider ItemCollider;
        public bool normalize;
        public string[] crossTags = new string[0];
        public bool isCheckDif;
        public bool isCheckCollisions;
        public Vector3 rayOffSet;
        public float maxHeightDif = 1f;
        // the walls toward the pieces below, above, right and left in the matrix
        public GameObject[] activate = new GameObject[0];

        public Vector3 ItemSize
        {
            get { return ItemCollider.bounds.size; }
        }

        /// <summary>
        /// Sets the item down: it is solid again, and its other parts (a chest, a fire...) are placed.
        /// </summary>
        public void Place(bool isFromSave = false)
        {
            ItemCollider.enabled = true;
            foreach (var placeAble in GetComponents<PlaceAble>())
            {
                if (!ReferenceEquals(placeAble, this))
                {
                    placeAble.Place(isFromSave);
                }
            }
        }

        /// <summary>
        /// The item follows the player's aim while it is being placed, and nothing hits it.
        /// </summary>
        public void Unplace()
        {
            ItemCollider.enabled = false;
        }
    }
}
