/*
 * Delegate type for callbacks that receive a single CookingPot.
 */
namespace GameCook
{
    public delegate void CookingPotHandler(CookingPot pot);
}
