using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof (CharacterController))]
[RequireComponent(typeof (AudioSource))]
public class ModifyFirstPersonController : MonoBehaviour
{

		[SerializeField] private bool _isWalking;
		[SerializeField] private float walkSpeed;
		[SerializeField] private float runSpeed;
		[SerializeField] [Range(0f, 1f)] private float runstepLenghten;
		[SerializeField] private float jumpSpeed;
		[SerializeField] private float stickToGroundForce;
		[SerializeField] private float _gravityMultiplier;
		[SerializeField] private AudioClip[] _footstepSounds;
    [SerializeField] private AudioClip _jumpSound;           // the sound played when character leaves the ground.
    [SerializeField] private AudioClip _landSound;           // the sound played when character touches back on ground.
    [SerializeField] private float _stepInterval;
    
		private Camera firstPersonCamera;
		private bool _jump;
		private float _yRotation;
		private Vector2 _input;
		private Vector3 _moveDir = Vector3.zero;
		private CharacterController _characterController;
		private bool _previouslyGrounded;
		private Vector3 _originalCameraPosition;
		private float _stepCycle;
		private float _nextStep;
		private bool _jumping;
		private Animator _animator;
	private float rotationY;
	private float rotationX;
	private float forwardSpeed;
	private float sideSpeed;
	public float minX = -360.0f;
	public float maxX = 360.0f;
	
	public float minY = -45.0f;
	public float maxY = 45.0f;
	
	public float sensX = 10.0f;
	public float sensY = 10.0f;

	private float verticalRotation = 0;
	private float rotationLeftRight = 0;

	public bool isLock = false;
	public bool testMode = false;


		/// <summary>
		/// Plays the landing clip and pushes the next footstep half a step-cycle unit ahead, so a
		/// footstep does not sound right on top of the landing.
		/// </summary>
		private void PlayLandingSound()
    {
			GetComponent<AudioSource>().clip = _landSound;
			GetComponent<AudioSource>().Play();
			_nextStep = _stepCycle + .5f;
		}

	/// <summary>
	/// Each call flips the lock; while locked, Update still tracks grounding and landing but skips
	/// look, movement and footsteps.
	/// </summary>
	public void lockControl(){
		isLock = !isLock;
	}
	public void SetSenstitivity(float sens){
		sensY = sensX = sens;
	}


    // Use this for initialization
    private void Start()
    {
			// _nextStep starts at 0 here, so the first step past zero can trigger a footstep.
			_animator = GetComponentInChildren<Animator>();
			_characterController = GetComponent<CharacterController>();
			firstPersonCamera = Camera.main;
			_originalCameraPosition = firstPersonCamera.transform.localPosition;
			_stepCycle = 0f;
			_nextStep = _stepCycle/2f;
			_jumping = false;
	}

	public void jump(){
		_jump = true;
	}


    // Update is called once per frame
    private void Update()
		{
			// Applied every frame, so these values override anything set in the Inspector while
			// testMode is on.
			if (testMode)
			{
				walkSpeed = 20f;
				jumpSpeed = 20f;
			}

			// Walking off a ledge without jumping drops the downward stick force, so the fall
			// starts from zero vertical speed.
			if (!_characterController.isGrounded && !_jumping && _previouslyGrounded)
			{
					_moveDir.y = 0f;
			}

			if (!_previouslyGrounded && _characterController.isGrounded)
			{
					PlayLandingSound();
					_moveDir.y = 0f;
					_jumping = false;
			}

			// Stored after both checks so the next frame can detect leaving or touching the
			// ground.
			_previouslyGrounded = _characterController.isGrounded;

		if(!isLock){
			// Built from the speeds stored on the previous frame, because forwardSpeed and
			// sideSpeed are refreshed further down; walkSpeed of zero would divide by zero.
			_input = new Vector2(sideSpeed / walkSpeed, forwardSpeed / walkSpeed);
			
			// Yaw turns the whole body, while pitch below turns only the camera and is clamped
			// between minY and maxY.
			rotationLeftRight =  CnControls.CnInputManager.GetAxis("MouseTouchX") * sensX;
			transform.Rotate(0,rotationLeftRight, 0);
			
			verticalRotation -=  CnControls.CnInputManager.GetAxis("MouseTouchY") * sensX;
			verticalRotation = Mathf.Clamp (verticalRotation, minY, maxY);
			firstPersonCamera.transform.localRotation = Quaternion.Euler(verticalRotation,0,0);
			
			if (_characterController.isGrounded)
			{
				_moveDir.y = -stickToGroundForce;
				if(_jump)
				{
					_moveDir.y = jumpSpeed;
					PlayJumpSound ();
					_jump = false;
					_jumping = true;
				}
			}
			else
			{
				// Gravity builds up in _moveDir while airborne, but only its y component is used
				// for motion.
				_moveDir += Physics.gravity * _gravityMultiplier * Time.deltaTime;
			}
			
			forwardSpeed = CnControls.CnInputManager.GetAxis("Vertical") * walkSpeed;
			sideSpeed = CnControls.CnInputManager.GetAxis("Horizontal") * walkSpeed;

			Vector3 speed =  Vector3.right * sideSpeed + Vector3.up * _moveDir.y + Vector3.forward * forwardSpeed;
			Rigidbody rb = GetComponent<Rigidbody>();

			// Turns the local velocity into world space by the body's rotation and scales it to
			// this frame's displacement.
			speed =  transform.rotation *speed * Time.deltaTime;
			
			_characterController.Move(speed);
			
			ProgressStepCycle(walkSpeed);
		}
	}

	private void PlayJumpSound()
    {
			GetComponent<AudioSource>().clip = _jumpSound;
			GetComponent<AudioSource>().Play();
		}

		private void ProgressStepCycle(float speed)
    {
			
			Vector3 velocity = _characterController.velocity;
			if (velocity.sqrMagnitude > 0f)
			{
				if(_input.x != 0 || _input.y != 0)
				{
					// Speed and run lengthening advance the cycle; for example, a cycle of 1.0
					// with _stepInterval 0.5 sets the next footstep at 1.5.
					_stepCycle += (_characterController.velocity.magnitude + speed*((_isWalking) ? 1f : runstepLenghten))*Time.deltaTime;
				}
			}

			// No footstep until the cycle passes the threshold.
			if (!(_stepCycle > _nextStep))
			{
				return;
			}

			_nextStep = _stepCycle + _stepInterval;

			PlayFootStepAudio();
		}

		private void PlayFootStepAudio()
    {
			if (!_characterController.isGrounded)
				return;
			
			// Slots 0 and 1 swap after each play, so with [A, B] it plays B, then A, then B; the
			// array needs at least two clips.
			int header =1; 

			GetComponent<AudioSource>().clip = _footstepSounds[header];
			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
			_footstepSounds[header] = _footstepSounds[0];
			_footstepSounds[0] = GetComponent<AudioSource>().clip;
		}
}
