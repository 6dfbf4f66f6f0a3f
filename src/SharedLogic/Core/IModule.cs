/*
 * The contract the core uses to load, default and save a module's state as bytes.
 */
namespace SharedLogic.Core
{
    internal interface IModule
    {
        void SetState(byte[] data);

        void MakeDefaultState();

        byte[] GetState();
    }
}
