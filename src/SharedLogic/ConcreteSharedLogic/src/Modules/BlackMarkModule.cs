/*
 * Holds the black mark count in a SafeByte, raising it up to a cap and lowering it only when
 * enough marks are held.
 */
using System;
using SharedLogic.Core;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    public class BlackMarkModule : ModuleBase<BlackMarkModuleState>
    {
        // The shop refuses to sell marks beyond this many.
        public const int MaxMarks = 99;

        public BlackMarkModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public byte GetMarksAmount()
        {
            return State.AmountOfMarks.Value;
        }

        [SharedLogicCommand]
        public void AddMark(byte amount)
        {
            // The sum is taken as an int before capping, so 95 plus 10 gives 99 rather than
            // wrapping.
            State.AmountOfMarks.Value = (byte)Math.Min(MaxMarks, State.AmountOfMarks.Value + amount);
        }

        [SharedLogicCommand]
        public bool SpendMarks(byte amount)
        {
            var current = State.AmountOfMarks.Value;
            // Too few marks returns false and leaves the count unchanged.
            if (current < amount)
            {
                return false;
            }

            State.AmountOfMarks.Value = (byte)(current - amount);
            return true;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new BlackMarkModuleState
            {
                AmountOfMarks = new SafeByte()
            };
            State.AmountOfMarks.Value = 0;
        }
    }
}
