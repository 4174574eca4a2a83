/*
 * Base for effect requests. Each request carries a fixed group and a list of follow-up processes.
 * StartAfter fills that list and TraverseFxProcess reads it back, so requests form a tree of
 * follow-ups.
 */
using System.Collections.Generic;

namespace GameLogic
{
    public abstract class FxProcess
    {
        /// <summary>
        /// Members after Fake take consecutive values from 1 in declaration order. Inserting or
        /// reordering members changes their numeric values.
        /// </summary>
        public enum GroupType
        {
            Fake = 0,
            Mistake,
            CellOpenTimeout,
            CellOpen,
            BonusFly,
            AfterBonusFly,
            Blast,
            BonusCellOpen,
            RefreshBonusPanel,
            CompleteColor,
            CompleteGroup,
            SwitchColor,
            Wave,
            GridShake,
            ShowGrid,
            PuzzleSimple,
            FinishGame,
            LevelMenu,
            Question,
            Shop,
        }

        public readonly GroupType Group;

        protected FxProcess(GroupType group)
        {
            Group = group;
        }

        /// <summary>
        /// Returns false by default; subclasses may override it to allow stacking with another
        /// process.
        /// </summary>
        public virtual bool IsStakable(FxProcess other)
        {
            return false;
        }

        public void StartAfter(FxProcess fxProcess)
        {
            FxProcessList.Add(fxProcess);
        }

        public void StartAfter(IEnumerable<FxProcess> fxProcessList)
        {
            FxProcessList.AddRange(fxProcessList);
        }

        public IEnumerable<FxProcess> TraverseFxProcess()
        {
            // Returns the list itself, not a copy, so processes added later through StartAfter
            // also appear in it.
            return FxProcessList;
        }

        private readonly List<FxProcess> FxProcessList = new List<FxProcess>();
    }
}
