// The older game's player namespace, which the helper's player conditions import; its classes (PlayerStats,
// Player_Scr) are in the global namespace, as their other callers name them.
namespace Player
{
}
