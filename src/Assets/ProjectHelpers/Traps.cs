/*
 * Damages whatever environment object walks into this trigger collider. Unity calls
 * OnTriggerEnter, which finds the EnvironmentObject and passes it to DoAction. DoAction applies
 * the configured damage the same way whatever the trap type.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    [SerializeField]
    private bool isActive;
    private enum TrapTypes{trap,thorns,snare}
    [SerializeField]
    private TrapTypes _trapType;
    [SerializeField]
    private float _actionRange=5;
    [SerializeField]
    private float damage=5;
    [SerializeField]
    private float deltaSpeed=5;
    [SerializeField]
    private float restTime=60;

    private void OnTriggerEnter(Collider _collider)
    {
       // The collider's own object is checked first, then its parents, so a hit on a child
       // collider still finds the object that owns it.
       var eobj= _collider.GetComponent<EnvironmentObject>()??_collider.GetComponentInParent<EnvironmentObject>();
        if (!eobj) return;
        DoAction(eobj);
    }

    private void DoAction(EnvironmentObject eobj)
    {
        // The float damage is truncated to int, so 5.9 deals 5. Damage is applied before the type
        // switch, so every trap type deals it.
        eobj.GetDamage((int)damage,GameItems.DamageType.Null,null, default(Vector3));
        switch (_trapType)
        {
            case TrapTypes.trap:
                break;
            case TrapTypes.thorns:
                break;
            case TrapTypes.snare:
                break;
            default:
                // Only reached if the serialized value is outside the three enum members.
                throw new System.ArgumentOutOfRangeException();
        }
    }
}
