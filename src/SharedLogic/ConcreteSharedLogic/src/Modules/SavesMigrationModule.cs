/*
 * Stores the save format version. A new game's state is stamped with CurrentVersion, while a
 * loaded save keeps the version stored in it, and GetVersion returns that.
 */
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class SavesMigrationModule : ModuleBase<SavesMigrationModuleState>
    {
        public const ushort CurrentVersion = 5;

        public SavesMigrationModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public ushort GetVersion()
        {
            return State.Version;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new SavesMigrationModuleState
            {
                Version = CurrentVersion
            };
        }
    }
}
