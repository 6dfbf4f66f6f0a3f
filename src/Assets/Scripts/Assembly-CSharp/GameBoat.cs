/*
 * A boat the player sits in and steers. Use toggles the seated state: it moves the player onto the
 * seat, parents the player there, disables the charContr component and sets the animator's
 * UseGlobalType, and the next Use reverses this. While seated, Update feeds the movement axes to
 * RigidbodyMove, which takes a new input at most once every freq seconds and decays it each frame.
 * Each seat change is broadcast through OnBoatSeat.
 */
using System;
using UnityEngine;
using GameSettings;

/// <summary>
/// Игривое управление лодкой
/// </summary>
public class GameBoat : GameItems.InteractableBase, GameItems.PlaceAble {

    [SerializeField]
    private Transform seatPosition;

    [SerializeField]
    private Rigidbody _rb;

    /// <summary>
    /// Per-frame divisor for the forward component of translation.
    /// </summary>
    [SerializeField] 
    private float drag = 1.02f;

    /// <summary>
    /// Per-frame divisor for the turning component of translation.
    /// </summary>
    [SerializeField]
    private float dragAnegular = 1.015f;

    /// <summary>
    /// Scales input into translation and also divides the turn rate.
    /// </summary>
    [SerializeField] 
    private float multiply = 10f;

    [SerializeField]    
    private readonly float freq = 2f;

    private bool state;

    private float time;

    private Vector3 translation;

    public float multiBoat;

    public float devider = 100f;

    public static event Action<bool> OnBoatSeat;

    public void Place(bool state)
    {
        base.enabled = true;
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<BoxCollider>().enabled = true;
    }

    public override float interactTime
    {
        get { return 1.0f; }
    }

    /// <summary>
    /// Uses the non-short-circuit &amp;, so PlacingItemSystem.Instance is read even when the object
    /// is inactive.
    /// </summary>
    public override bool canInteract
    {
        get { return gameObject.activeInHierarchy & PlacingItemSystem.Instance.placingItem == gameObject.GetComponent<PlacingItemSystem>(); }
    }

    public override GameObject icon { get; set; }

    public override string path
    {
        get { return GameItems.IconPath.BoatIcon.ToString(); }
    }

    void Start ()
    {
    }

    public override void Use()
    {
        Seat();
    }

    private void Seat()
    {
        state = !state;
        GoogleAnalyticsService.SendEvent("Interface", "Boat Use " + state, "Boating", 1);
        if (OnBoatSeat != null)
            OnBoatSeat(state);
        // On leaving, the player is placed 1 unit above the seat and unparented.
        GALMEZA.Patterns.Singleton<PlayerAnimator>.instance.transform.position = !state ? seatPosition.position + Vector3.up * 1.0f : seatPosition.position;
        GALMEZA.Patterns.Singleton<PlayerAnimator>.instance.transform.SetParent(!state ? null : seatPosition);
        GALMEZA.Patterns.Singleton<PlayerAnimator>.instance.charMain.charContr.enabled = !state;
        GALMEZA.Patterns.Singleton<PlayerAnimator>.instance.charMain.anim.SetInteger("UseGlobalType", !state ? 0 : 1);
        if (state)
        {
            // Multiplying by the quaternion (0, 1, 0, 0) turns the camera 180 degrees about Y
            // relative to the boat.
            SettingsController.Instance.TPCamera.transform.rotation = transform.rotation * new Quaternion(0f, 1f, 0f, 0f);
        }
    }
    // Update is called once per frame
    void Update ()
    {


        if (!state)
            return;
        
        RigidbodyMove(CnControls.CnInputManager.GetAxis("Vertical") * Vector3.forward + CnControls.CnInputManager.GetAxis("Horizontal") * Vector3.right);
    }

    /// <summary>
    /// функция движения лодки
    /// </summary>
    /// <param name="translate"></param>
    public void RigidbodyMove(Vector3 translate)
    {
        // Inputs with a squared magnitude below 0.25 (a length under 0.5) return here, so the
        // rigidbody is untouched and translation does not decay.
        if (translate.sqrMagnitude < (Vector3.forward / 2).sqrMagnitude)
            return;

        // A new input replaces translation only when freq seconds (2 by default) have passed since
        // the last replacement; for example, full forward with multiply 10 gives (0, 0, 10).
        if (time + freq < Time.timeSinceLevelLoad)
        {
            Debug.Log("Set Translation");
            time = Time.timeSinceLevelLoad;

            translation = translate * multiply;
        }

        // Zeroing local z velocity before the VelocityChange force makes the forward speed equal
        // to translation.z along -forward each frame, while sideways and vertical velocity are
        // kept.
        Vector3 vel = _rb.velocity;
        vel = transform.InverseTransformDirection(vel);
        vel.z = 0;
        _rb.velocity = transform.TransformDirection(vel);

        // With translation.x at 10 and multiply at 10, this turns 10/30, about 0.33 degrees per
        // frame.
        transform.Rotate(0f, translation.x/(3 * multiply), 0f, Space.World);

        _rb.AddForce(-translation.z * transform.forward, ForceMode.VelocityChange);

        // Divides each component every frame; with drag 1.02, z falls to about 9 percent of its
        // value after 120 frames.
        if (translation != Vector3.zero)
            translation.x = translation.x / dragAnegular;

        if (translation != Vector3.zero)
            translation.z = translation.z / drag;
    }
}
