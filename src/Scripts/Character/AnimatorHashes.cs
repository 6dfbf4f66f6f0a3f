/*
 * Converts thirteen animator parameter names to integer hashes once, when the class initializes,
 * so animator calls pass ints instead of hashing strings each time.
 */
using UnityEngine;

public static class AnimatorHashes
{
    /// <summary>
    /// Each name must match a controller parameter exactly, case included; Animator.StringToHash is
    /// deterministic, so these equal hashes computed anywhere else from the same string.
    /// </summary>
    public static readonly int Vert = Animator.StringToHash("Vert");
    public static readonly int State = Animator.StringToHash("State");
    public static readonly int Rot = Animator.StringToHash("Rot");
    public static readonly int isRot = Animator.StringToHash("isRot");
    public static readonly int Sneak = Animator.StringToHash("Sneak");
    public static readonly int MoveSpeed = Animator.StringToHash("MoveSpeed");
    public static readonly int MoveDelta = Animator.StringToHash("MoveDelta");
    public static readonly int AttackSpeed = Animator.StringToHash("AttackSpeed");
    public static readonly int Death = Animator.StringToHash("Death");
    public static readonly int DeathType = Animator.StringToHash("DeathType");
    public static readonly int PickUp = Animator.StringToHash("PickUp");
    public static readonly int IsLeftChange = Animator.StringToHash("IsLeftChange");
    public static readonly int IsRightChange = Animator.StringToHash("IsRightChange");
}
