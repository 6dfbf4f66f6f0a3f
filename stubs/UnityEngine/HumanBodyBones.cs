// Stand-in for the Unity engine: UnityEngine.HumanBodyBones (the bones the game asks for).
namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Chest = 8,
        Head = 10,
        LeftHand = 17,
        RightHand = 18
    }
}
