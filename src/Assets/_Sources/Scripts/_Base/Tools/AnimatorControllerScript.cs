using UnityEngine;
/// <summary>
/// Script sets value of the Bool references (need insert animator in editor and write field name)
/// </summary>
public class AnimatorControllerScript : MonoBehaviour {

    [SerializeField]
    private Animator anim;

    [SerializeField]
    private string fieldName;

    /// <summary>
    /// From unityevent
    /// </summary>
    public void SetValue(bool value)
    {
        // fieldName must exactly match a Bool parameter on this Animator.
        anim.SetBool(fieldName, value);
    }
}
