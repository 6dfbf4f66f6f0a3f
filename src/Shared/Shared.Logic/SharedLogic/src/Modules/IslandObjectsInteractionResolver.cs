/*
 * Moves every item out of one registered object storage into the mail storage, tagged with a fixed
 * source name, and leaves that storage's slots empty. Its state class carries no data.
 */
using ConcreteSharedLogic.Modules;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class IslandObjectsInteractionResolver : ModuleBase<IslandObjectsInteractionResolverState>
    {
        private const string MailSource = "IslandObjectStorage";

        public IslandObjectsInteractionResolver(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal void DropFromObjectStorageToMailStorage(int storageId)
        {
            var storages = SharedLogic.Get<StoragesModule>();
            // Ids below 2 are ignored, and so are ids the storages module does not know.
            if (storageId < 2 || !storages.Contains(storageId))
            {
                return;
            }

            var storage = storages.GetById(storageId);
            var mail = SharedLogic.Get<MailStorageModule>();
            for (var i = 0; i < storage.GetMaxCapacity(); i++)
            {
                var stack = storage.GetAt(i);
                if (stack.IsEmpty())
                {
                    continue;
                }

                mail.AddItem(stack.ItemId, stack.Count, MailSource);
                // Each removal passes true, and a single InvokeChange after the loop reports the
                // whole batch.
                storage.RemoveAt(i, true);
            }

            storage.InvokeChange();
        }
    }
}
