using System;
using UnityEngine;

/// <summary>
/// The older game's player controls: the use button (what is near is picked up or used), the jump, and the
/// fighting stance the player takes when something attacks.
/// </summary>
public class UserControl : MonoBehaviour
{
    public static UserControl Instance;

    public static event Action onUse;
    public static event Action onJump;

    [SerializeField] private Animator animator;

    public bool IsAgresive { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void Use()
    {
        if (onUse != null)
        {
            onUse();
        }
    }

    public static void RaiseOnJump()
    {
        if (onJump != null)
        {
            onJump();
        }
    }

    public void SetAgresive(bool state)
    {
        IsAgresive = state;
        animator.SetBool("Agresive", state);
    }
}
