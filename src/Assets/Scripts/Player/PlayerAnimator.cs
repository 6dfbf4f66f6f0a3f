using System;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The older game's player body: its character (animator and controller) and its third-person camera.
/// </summary>
public class PlayerAnimator : Singleton<PlayerAnimator>
{
    [Serializable]
    public class CameraTP
    {
        public Transform camTrans;
        public Vector3 newRot;
    }

    public CharacterMain charMain;
    public CameraTP camTP;

    [SerializeField] private Transform teleportPoint;

    /// <summary>
    /// Moves the player to the teleport point (a developer's shortcut).
    /// </summary>
    public void Teleport()
    {
        transform.position = teleportPoint.position;
    }
}
