using System;
using UnityEngine;

/// <summary>
/// A limb the character's inverse kinematics moves: its goal and hint, and the objects they reach for.
/// </summary>
[Serializable]
public class Limb
{
    public AvatarIKGoal limbGoal;
    public Transform goalTargetTrans;
    public AvatarIKHint limbHint;
    public Transform hintTargetTrans;
}
