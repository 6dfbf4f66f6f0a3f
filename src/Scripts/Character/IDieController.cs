/*
 * Single parameterless Die method that implementing character types define.
 */
namespace Core.Character
{
    public interface IDieController
    {
        void Die();
    }
}
