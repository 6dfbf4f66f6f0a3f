/*
 * Rolls item drops through three layers of weighted tables and keeps the random seed and step
 * counter that make each roll. When state is set, every root, tier and block definition is grouped
 * by its key into one table seeded with the shared seed. GetDrop rolls a root unit for the drop
 * id, takes its non-empty slots as tier ids, and rolls each tier table for a block id. It then
 * rolls each chosen block table for an item and advances the step. Two helper queries read the
 * definitions directly without rolling: one finds a most likely item, the other lists all
 * reachable items.
 */
using ConcreteSharedLogic.src.Items;
using MessagePack;
using GALMEZA;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using SharedLogic.SharedLogic.src.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    /// <summary>
    /// Serialized module state; the seed and step together feed every generator the drop rolls use.
    /// </summary>
    [MessagePackObject()]
    public sealed class DropState
    {
        [Key(0)]
        public int Seed;
        /// <summary>
        /// Counter of completed drops; GetDrop stores it in each result and then increments it.
        /// </summary>
        [Key(1)]
        public ulong Step;

        public DropState() { }
    }


    /// <summary>
    /// One dropped item entry; durable items come as several entries with Count 1, each with its
    /// own durability multiplier.
    /// </summary>
    public sealed class DropResultItem
    {
        public readonly string ID;
        public readonly int Count;
        public readonly float DurabilityMult;

        public DropResultItem(string id, int count, float durabilityMult)
        {
            ID = id;
            Count = count;
            DurabilityMult = durabilityMult;
        }
    }

    /// <summary>
    /// Drop output together with the seed and step used to roll it.
    /// </summary>
    public sealed class DropResult
    {
        public readonly List<DropResultItem> Items;
        public readonly int Seed;
        public readonly ulong Step;

        public DropResult(ulong step, int seed, List<DropResultItem> items)
        {
            Step = step;
            Seed = seed;
            Items = items;
        }
    }

    /// <summary>
    /// Drop tables live in the three caches, which AfterSetState rebuilds, so any lookup before
    /// state is set finds no cache.
    /// </summary>
    public class DropModule : ModuleBase<DropState>
    {
        /// <summary>
        /// Plain id and count pair returned by GetAllPossibleDrop, taken straight from block
        /// definitions without rolling.
        /// </summary>
        public class DropObject
        {
            public string Id;
            public int Count;
        }
        private static System.Random _random = new System.Random();

        /// <summary>
        /// Tables keyed by drop id, tier id and block id; definitions sharing a key become units of
        /// the same table.
        /// </summary>
        private Dictionary<string, RootDiceTable> _rootCache;
        private Dictionary<string, TierDiceTable> _tierCache;
        private Dictionary<string, BlockDiceTable> _blockCache;

        public DropModule(SharedLogicCore sharedLogic) : base(sharedLogic) { }
        /// <summary>
        /// Reads and writes the step straight through to the serialized state, so changes persist
        /// with it.
        /// </summary>
        private ulong _step { get => State.Step; set => State.Step = value; }
        

        /// <summary>
        /// Groups root definitions by DropId: the first definition with a key creates a table
        /// seeded from State.Seed and later ones add units to it; for example, two definitions with
        /// DropId "x" give one table with two units.
        /// </summary>
        private void CacheRootTables()
        {
            var tables = Definitions.GetAll<RootDiceDef>();
            _rootCache = new Dictionary<string, RootDiceTable>();

            foreach (var tableDef in tables)
            {
                RootDiceTable table = null;
                if (_rootCache.ContainsKey(tableDef.DropId))
                {
                    table = _rootCache[tableDef.DropId];
                }
                else
                {
                    table = new RootDiceTable(State.Seed);
                    _rootCache.Add(tableDef.DropId, table);
                }
                table.AddUnit(new RootDiceUnit(tableDef));
            }
        }

        private void CacheTierTables()
        {
            var tables = Definitions.GetAll<TierDiceDef>();
            _tierCache = new Dictionary<string, TierDiceTable>();

            foreach (var tableDef in tables)
            {
                TierDiceTable table = null;
                if (_tierCache.ContainsKey(tableDef.TierId))
                {
                    table = _tierCache[tableDef.TierId];
                }
                else
                {
                    table = new TierDiceTable(State.Seed);
                    _tierCache.Add(tableDef.TierId, table);
                }
                table.AddUnit(new TierDiceUnit(tableDef));
            }
        }

        private void CacheBlockTables()
        {
            var tables = Definitions.GetAll<BlockDiceDef>();
            _blockCache = new Dictionary<string, BlockDiceTable>();

            foreach (var tableDef in tables)
            {
                BlockDiceTable table = null;
                if (_blockCache.ContainsKey(tableDef.BlockId))
                {
                    table = _blockCache[tableDef.BlockId];
                }
                else
                {
                    table = new BlockDiceTable(State.Seed);
                    _blockCache.Add(tableDef.BlockId, table);
                }
                table.AddUnit(new BlockDiceUnit(tableDef));
            }
        }

        /// <summary>
        /// Sets the state step to the given value before rolling, so the result uses that step and
        /// the stored step ends one past it.
        /// </summary>
        public DropResult GetDrop(string dropId, ulong step)
        {
            _step = step;
            return GetDrop(dropId);
        }
        /// <summary>
        /// Each stage sets the step on the tables it fetches before rolling them, then the step is
        /// raised once, after the result has captured the pre-increment value.
        /// </summary>
        public DropResult GetDrop(string dropId)
        {
            var rootDiceTable = GetRootDiceTable(dropId);
            var rootDiceUnit = rootDiceTable.Dice();
            var tierIds = GetTierIds(rootDiceUnit.Definition);
            var tierDiceTables = GetTierDiceTables(tierIds);
            var blockDiceTables = GetBlockDiceTables(tierDiceTables);
            var items = GetItems(blockDiceTables);
            var result = new DropResult(_step, State.Seed, items);
            IncreaseStep();

            return result;
        }

        /// <summary>
        /// Picks without randomness: it takes the tier named in the most slots across the drop's
        /// root definitions, then that tier's highest-weight block, then that block's
        /// highest-weight item; root weights play no part.
        /// </summary>
        public string GetMostPossibleItemIdInDrop(string dropId)
        {
            var rootDef = Definitions.GetAll<RootDiceDef>().Where(c => c.DropId == dropId);
            var tierDef = Definitions.GetAll<TierDiceDef>();
            var blockDef = Definitions.GetAll<BlockDiceDef>();

            Dictionary<string, int> counts = new Dictionary<string, int>();

            foreach (var itemDef in rootDef)
            {
                foreach (string slotTierName in itemDef.Slots)
                {
                    if (string.IsNullOrEmpty(slotTierName))
                    {
                        continue;
                    }
                    // Counts every slot occurrence, so a tier listed twice in one root definition
                    // counts twice.
                    if (!counts.ContainsKey(slotTierName))
                    {
                        counts[slotTierName] = 1;
                    }
                    else
                    {
                        counts[slotTierName]++;
                    }
                }
            }

            string tier = string.Empty;
            int slotCount = 0;
            foreach (var pair in counts)
            {
                // The strict comparison keeps the first tier reached on a tie; the same holds for
                // the block and item picks below.
                if (pair.Value > slotCount)
                {
                    tier = pair.Key;
                    slotCount = pair.Value;
                }
            }

            var queryTier = tierDef.Where(c => c.TierId == tier);
            
            string block = string.Empty;
            float weight = 0f;
            foreach (var item in queryTier)
            {
                // Weight starts at 0, so entries with weight 0 or less are never picked.
                if (item.Weight > weight)
                {
                    block = item.BlockId;
                    weight = item.Weight;
                }
            }

            var queryBlock = blockDef.Where(c => c.BlockId == block);

            string itemId = string.Empty;
            weight = 0f;
            foreach (var item in queryBlock)
            {
                if (item.Weight > weight)
                {
                    itemId = item.Id;
                    weight = item.Weight;
                }
            }
            // Reached when the drop id, tier or block matches nothing with a positive weight.
            if (string.IsNullOrEmpty(itemId))
            {
                throw new ArgumentOutOfRangeException(nameof(itemId));
            }

            return itemId;
        }

        /// <summary>
        /// Lists every item in every block reachable from any of the drop's tiers, ignoring
        /// weights; an item found in two blocks appears twice.
        /// </summary>
        public List<DropObject> GetAllPossibleDrop(string dropId)
        {
            var rootDef = Definitions.GetAll<RootDiceDef>();
            var tierDef = Definitions.GetAll<TierDiceDef>();
            var blockDef = Definitions.GetAll<BlockDiceDef>();

            var newRootDef = rootDef.FindAll(x => x.DropId == dropId);
            List<string> allTiersInDropId = new List<string>();
            for (int i = 0; i < newRootDef.Count(); i++)
            {
                foreach (var tier in newRootDef[i].Slots)
                {
                    allTiersInDropId.Add(tier);
                }
            }
            // Removes duplicate tiers so that each tier's blocks are gathered only once.
            allTiersInDropId = allTiersInDropId.Distinct().ToList();

            List<string> allBlockIds = new List<string>();
            for (int i = 0; i < allTiersInDropId.Count; i++)
            {
                var newTierDef = tierDef.FindAll(x => x.TierId == allTiersInDropId[i]);
                for (int j = 0; j < newTierDef.Count; j++)
                {
                    allBlockIds.Add(newTierDef[j].BlockId);
                }
            }
            allBlockIds = allBlockIds.Distinct().ToList();

            List<DropObject> gotItems = new List<DropObject>();
            for (int i = 0; i < allBlockIds.Count; i++)
            {
                var query = blockDef.Where(x => x.BlockId == allBlockIds[i]);
                
                foreach (var item in query)
                {
                    gotItems.Add(new DropObject { Id = item.Id, Count = item.Count});
                }
            }
            
            return gotItems;
        }

        /// <summary>
        /// Fetches the root table and sets its generator to the current step before rolling.
        /// </summary>
        internal RootDiceTable GetRootDiceTable(string dropId)
        {
            if (!_rootCache.ContainsKey(dropId))
            {
                throw new NullReferenceException($"Root table with id:{dropId} not found in cache");
            }
            var table = _rootCache[dropId];
            table.SetRandomStep(_step);

            return table;
        }

        /// <summary>
        /// Empty or null slot names are skipped, so a root unit with three slots, one of them
        /// empty, yields two tier ids.
        /// </summary>
        internal string[] GetTierIds(RootDiceDef def)
        {
            var ids = new List<string>();
            foreach (var id in def.Slots)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    ids.Add(id);
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Keeps the slot order; a tier named in two slots appears twice and maps to the same
        /// cached table.
        /// </summary>
        internal TierDiceTable[] GetTierDiceTables(string[] tierIds)
        {
            var tables = new TierDiceTable[tierIds.Length];

            for (int i = 0; i < tierIds.Length; i++)
            {
                var diceTable = GetTierDiceTable(tierIds[i]);
                tables[i] = diceTable;
            }

            return tables;
        }

        internal TierDiceTable GetTierDiceTable(string tierId)
        {
            if (!_tierCache.ContainsKey(tierId))
            {
                throw new NullReferenceException($"Tier table with id: {tierId} not found in cache");
            }
            var table = _tierCache[tierId];
            table.SetRandomStep(_step);

            return table;
        }

        /// <summary>
        /// A tier table listed more than once must give a different block each time. For each table
        /// it remembers the block ids already taken and rerolls while the roll repeats one. Once
        /// every unit's block is taken, that slot is skipped and adds no block table. Example: a
        /// tier with blocks A and B in three slots gives A, then B after rerolls, then nothing.
        /// </summary>
        internal BlockDiceTable[] GetBlockDiceTables(TierDiceTable[] tierDiceTables)
        {
            List<BlockDiceTable> tables = new List<BlockDiceTable>();
            Dictionary<TierDiceTable, List<string>> blocks = new Dictionary<TierDiceTable, List<string>>();

            for (int i = 0; i < tierDiceTables.Length; i++)
            {
                if (!blocks.ContainsKey(tierDiceTables[i]))
                {
                    blocks.Add(tierDiceTables[i], new List<string>());
                }
                
                var diceUnit = tierDiceTables[i].Dice();
                var blockId = diceUnit.Definition.BlockId;

                var isBlockIdFinded = true;
                while (blocks[tierDiceTables[i]].Contains(blockId))
                {
                    // Checks for exhaustion before rerolling, so a tier with no unused block ends
                    // the loop.
                    if (tierDiceTables[i].Units.All(tierDice => blocks[tierDiceTables[i]].Contains(tierDice.Definition.BlockId)))
                    {
                        isBlockIdFinded = false;
                        break;
                    }
                    diceUnit = tierDiceTables[i].Dice();
                    blockId = diceUnit.Definition.BlockId;
                }

                if (!isBlockIdFinded) 
                    continue;

                blocks[tierDiceTables[i]].Add(blockId);
                var diceTable = GetBlockDiceTable(blockId);
                tables.Add(diceTable);
            }

            return tables.ToArray();
        }

        /// <summary>
        /// Block tables are set to the step here, before GetItems rolls them, so a block fetched
        /// twice is reset twice before any roll.
        /// </summary>
        internal BlockDiceTable GetBlockDiceTable(string blockId)
        {
            if (!_blockCache.ContainsKey(blockId))
            {
                throw new NullReferenceException($"Block with id: {blockId} not found in cache");
            }
            var table = _blockCache[blockId];
            table.SetRandomStep(_step);

            return table;
        }

        /// <summary>
        /// Maps each rolled item id to its definition count; a later roll of the same id overwrites
        /// the earlier count.
        /// </summary>
        internal Dictionary<string, int> GetItemPairs(BlockDiceTable[] tables)
        {
            Dictionary<string, int> items = new Dictionary<string, int>();

            for (int i = 0; i < tables.Length; i++)
            {
                var diceUnit = tables[i].Dice();
                items[diceUnit.Definition.Id] = diceUnit.Definition.Count;
            }

            return items;
        }

        /// <summary>
        /// Rolls each block table once for an item. A durable item with count 3 becomes three
        /// entries of count 1, each with a multiplier drawn between the definition's min and max.
        /// Any other item becomes one entry with its full count and multiplier 1. A durable item
        /// with count 0 or less adds nothing.
        /// </summary>
        internal List<DropResultItem> GetItems(BlockDiceTable[] tables)
        {
            List<DropResultItem> dropItems = new List<DropResultItem>();
            // Durability values get their own generator built from the seed and step, separate
            // from the table rolls.
            var durabilityRandom = new SharedRandom(State.Seed, _step);
            for (int i = 0; i != tables.Length; i++)
            {
                var diceUnit = tables[i].Dice();
                var count = diceUnit.Definition.Count;
                var item = Definitions.Get<GameItem>(diceUnit.Definition.Id);
                var isDura = item is IDurabityble;
                if (isDura)
                {
                    for (; count > 0; count--)
                    {
                        dropItems.Add(new DropResultItem(diceUnit.Definition.Id, 1, durabilityRandom.NextFloat(diceUnit.Definition.DurabilityMinMult, diceUnit.Definition.DurabilityMaxMult)));
                    }
                }
                else
                {
                    dropItems.Add(new DropResultItem(diceUnit.Definition.Id, count, 1));
                }
            }
            return dropItems;
        }

        void IncreaseStep()
        {
            _step++;
        }
        /// <summary>
        /// Rebuilds every table cache from current definitions and seed whenever state is replaced,
        /// so tables always match the loaded seed.
        /// </summary>
        protected override void AfterSetState()
        {
            CacheRootTables();
            CacheTierTables();
            CacheBlockTables();
        }
        /// <summary>
        /// A new state gets a fresh random seed and starts at step 0.
        /// </summary>
        protected override void MakeDefaultStateProtected()
        {
            State = new DropState()
            {
                Seed = new Random().Next(),
                Step = 0,
            };
        }
    }

    /// <summary>
    /// Feeds the weighted roll of the base dice table with values from a SharedRandom between 0 and
    /// the total weight.
    /// </summary>
    public abstract class AbstractDropTable<T> : AbstractDiceTable<T> where T : IDiceUnit
    {
        private SharedRandom _rnd;

        protected AbstractDropTable(int seed)
        {
            _rnd = new SharedRandom(seed);
        }

        /// <summary>
        /// Rebuilds the generator from its existing seed and the given step, so rolls after this
        /// call depend on those two values and not on earlier rolls.
        /// </summary>
        public void SetRandomStep(ulong step)
        {
            _rnd = new SharedRandom(_rnd.Seed, step);
        }

        protected override float GetRandomValue(float totalWeight)
        {
            return _rnd.NextFloat(0.0f, totalWeight);
        }
    }

    public sealed class RootDiceTable : AbstractDropTable<RootDiceUnit>
    {
        public RootDiceTable(int seed) : base(seed)
        {
        }
    }

    /// <summary>
    /// Dice unit that wraps a root definition and takes its weight; the tier and block units below
    /// do the same for their definitions.
    /// </summary>
    public sealed class RootDiceUnit : IDiceUnit
    {
        public RootDiceUnit(RootDiceDef def)
        {
            Weight = def.Weight;
            Definition = def;
        }

        public float Weight { get; }
        public RootDiceDef Definition { get; }
    }

    public sealed class TierDiceTable : AbstractDropTable<TierDiceUnit>
    {
        public TierDiceTable(int seed) : base(seed)
        {
        }
    }

    public sealed class TierDiceUnit : IDiceUnit
    {
        public TierDiceUnit(TierDiceDef def)
        {
            Weight = def.Weight;
            Definition = def;
        }

        public float Weight { get; }
        public TierDiceDef Definition { get; }
    }

    public sealed class BlockDiceTable : AbstractDropTable<BlockDiceUnit>
    {
        public BlockDiceTable(int seed) : base(seed)
        {
        }
    }

    public sealed class BlockDiceUnit : IDiceUnit
    {
        public BlockDiceUnit(BlockDiceDef def)
        {
            Weight = def.Weight;
            Definition = def;
        }

        public float Weight { get; }
        public BlockDiceDef Definition { get; }
    }
}
