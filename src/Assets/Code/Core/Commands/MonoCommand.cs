/*
 * Component counterpart to Command, letting commands live on GameObjects and run coroutines.
 */
using UnityEngine;
namespace Core.Commands
{
    public abstract class MonoCommand : MonoBehaviour, ICommand
    {
        public abstract void Execute();
        public abstract void Undo();
    }

}
