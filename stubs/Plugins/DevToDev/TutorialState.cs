// Stand-in for DevToDev: DevToDev.TutorialState, the special tutorial steps (numbered steps are positive).
namespace DevToDev
{
    public static class TutorialState
    {
        public const int Start = -1;
        public const int Finish = -2;
    }
}
