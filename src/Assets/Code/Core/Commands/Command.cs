/*
 * Base for plain, non-component commands that must supply both Execute and its Undo.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
namespace Core.Commands
{
    public abstract class Command: ICommand
    {
        public abstract void Execute();
        public abstract void Undo();
    }
   
}
