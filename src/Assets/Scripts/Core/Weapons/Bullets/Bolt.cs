/*
 * Moves a projectile along its forward axis each LateUpdate, bending the path with a constant
 * gravity offset, and raycasts one step ahead for hits. A hit on an IDamageable applies random
 * damage between the min and max and raises OnImpact. Any hit on the attack layers destroys the
 * bolt, and so does running out of lifetime.
 */
using Core.Character;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Weapons.Bullets
{
    public class Bolt : MonoBehaviour
    {
        [SerializeField] private float _lifeTime = 5;
        
        [SerializeField] private float _speed = 100;

        [SerializeField] private float _minDamage;
        
        [SerializeField] private float _maxDamage;
        
        [SerializeField] private Vector3 _gravityForce = new Vector3(0 , -0.1f, 0);

        [SerializeField] private LayerMask _attackLayers;

        public UnityEvent OnImpact;

        private RaycastHit _hit;
        private Ray _ray = new Ray();
        private Transform _selfTrans;
    
        void Start()
        {
            _selfTrans = transform;
            // Turns speed into a per-frame distance using the first frame's delta time; after each
            // move it is replaced by the distance actually travelled.
            _speed *= Time.deltaTime;
        }

        void LateUpdate()
        {
            _ray.origin = _selfTrans.position ;
            _ray.direction = _selfTrans.forward;

            // The ray is as long as the coming step, so a collider within this frame's travel is
            // hit before the bolt passes it.
            if (Physics.Raycast(_ray, out _hit, _speed, _attackLayers, QueryTriggerInteraction.Ignore))
            {
                var target = _hit.collider.GetComponentInParent<IDamageable>();
                if (target != null)
                {
                    var damage = Random.Range(_minDamage, _maxDamage);
                    
                    target.Damage(damage, gameObject);
                    OnImpact.Invoke();
                }
                // Destroyed on any hit in the layer mask, including colliders without an
                // IDamageable.
                Destroy(gameObject);
            }
            else
            {
                var forwardVelocity = _selfTrans.forward * _speed;
                var gravityVelocity = _gravityForce * Time.deltaTime;
                var pointStartAim = _selfTrans.position + forwardVelocity + gravityVelocity;

                _selfTrans.LookAt(pointStartAim);
                // The next step length includes the gravity offset: a horizontal forward step of 1
                // plus a downward offset of 0.1 gives about 1.005.
                _speed = Vector3.Distance(_selfTrans.position, pointStartAim);
                _selfTrans.position = pointStartAim;
            }

            _lifeTime -= Time.deltaTime;

            if (_lifeTime <= 0)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Reports only the lower damage bound.
        /// </summary>
        public float GetDamage()
        {
            return _minDamage;
        }
    }
}
