/*
 * Records each sum produced by the Sum command in serialized module state and returns copies of
 * that record. Two module classes share identical logic and state shape, and each starts from an
 * empty list built by its default-state hook.
 */
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using SharedLogic;
using SharedLogic.Core;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class ExampleState
    {
        [Key(0)] public List<int> CalculatedSums;
    }

    public class ExampleModule : ModuleBase<ExampleState>
    {
        public ExampleModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal int Sum(int a, int b)
        {
            int sum = a + b;
            State.CalculatedSums.Add(sum);
            return a + b;
        }

        public List<int> GetSums()
        {
            // ToList hands back a new list, so callers cannot change the stored sums through it.
            return State.CalculatedSums.ToList();
        }

        protected override void MakeDefaultStateProtected()
        {
            // The list must exist before Sum runs, since Sum appends to it without a null check.
            State = new ExampleState
            {
                CalculatedSums = new List<int>()
            };
        }
    }
    
    /// <summary>
    /// Same behavior as ExampleModule, kept as a separate module type.
    /// </summary>
    public class ExampleModule2 : ModuleBase<ExampleState>
    {
        public ExampleModule2(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        internal int Sum(int a, int b)
        {
            int sum = a + b;
            State.CalculatedSums.Add(sum);
            return a + b;
        }

        public List<int> GetSums()
        {
            return State.CalculatedSums.ToList();
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new ExampleState
            {
                CalculatedSums = new List<int>()
            };
        }
    }
}
