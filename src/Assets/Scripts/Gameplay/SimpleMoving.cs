/*
 * Moves this transform from the Vertical and Horizontal input axes. It passes the measured
 * velocity to child CharacterMovers as move input, and it sets each child Animator's move speed.
 */
using Core.Character;
using UnityEngine;
 
public class SimpleMoving : MonoBehaviour
{
	private CharacterMover[] _charMovers;
	private Animator[] _anims;
	private Transform _selfTrans;

	[SerializeField] private float _speed = 3f;
	 
	private void Start()
	{
		_charMovers = GetComponentsInChildren<CharacterMover>();
		_anims = GetComponentsInChildren<Animator>();
		_selfTrans = transform;
	}

	private Vector3 _oldPos;
	 
	private void Update()
	{
		Vector2 inputVec = Vector2.zero;
		// Velocity comes from the position change since the last frame; on the first frame _oldPos
		// is the zero vector, so this value can be very large.
		Vector3 v = (_selfTrans.position - _oldPos) / Time.deltaTime;
		Vector3 localVelocity = _selfTrans.InverseTransformDirection(v);
		_oldPos = _selfTrans.position;
		inputVec.x = localVelocity.x;
		inputVec.y = localVelocity.z;
		// Dividing by _speed normalises the input, so moving forward at 3 units per second with
		// _speed 3 gives (0, 1).
		inputVec /= _speed;
		Debug.Log(inputVec);
		
		
		for (int i = 0; i < _charMovers.Length; i++)
		{
			// The look target is 10 units ahead and 1 unit up.
			_charMovers[i].SetMoveInputs(inputVec, _selfTrans.position + _selfTrans.forward * 10 + Vector3.up, true);
		}
		for (int i = 0; i < _anims.Length; i++)
		{
			_anims[i].SetFloat(AnimatorHashes.MoveSpeed, _speed);
		}
		
		// Movement is applied after measuring, so the velocity sent above reflects the previous
		// frame's input.
		_selfTrans.position += _selfTrans.forward * _speed * Time.deltaTime * Input.GetAxis("Vertical");
        _selfTrans.position += _selfTrans.right * _speed * Time.deltaTime * Input.GetAxis("Horizontal");
	}
}
