/*
 * A door that flips between open and closed each time it is used, playing a random clip and
 * updating its collider and animator.
 */
using GameItems;
using UnityEngine;

public class GameDoor : InteractableBase
{
    [SerializeField] private AudioClip[] closeOpenClips;

    [SerializeField] private AudioSource source;

    [SerializeField] private Animator _anim;

    // Иконка

    public override GameObject icon { get; set; }

    // Путь в ресурсах

    public override string path
    {
        get { return IconPath.PickUpIcon.ToString(); }
    }


    /// <summary>
    /// Interaction is offered only while the door object is active in the hierarchy.
    /// </summary>
    public override bool canInteract { get { return gameObject.activeInHierarchy; } }


    public override float interactTime
    {
        get { return 1f; }
    }

    // Дверь открыта
    [SerializeField] private bool isOpen = true;


    public override void Use()
    {
        SwapOpen();
    }


    // Сменить состояние двери
    private void SwapOpen()
    {
        isOpen = !isOpen;
        // Random.Range with integer arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked.
        source.PlayOneShot(closeOpenClips[Random.Range(0, closeOpenClips.Length)]);
        GetComponent<BoxCollider>().isTrigger = !isOpen;
        _anim.SetBool("isOpen", !isOpen);
    }
}
