/*
 * Collects the effect processes a move produces, plus a mistake count and an unable flag that
 * nothing here reads.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameLogic
{
    public class MoveResult
    {
        public int MistakeCount;
        public bool Unable;

        /// <summary>
        /// Returns its argument with its own type, so a caller can keep using it, for example to
        /// call StartAfter.
        /// </summary>
        public T Add<T>(T fxProcess) where T : FxProcess
        {
            FxProcessList.Add(fxProcess);
            return fxProcess;
        }

        public IEnumerable<FxProcess> TraverseFxProcess()
        {
            return FxProcessList;
        }

        public IEnumerable<FxProcess> TraverseFxProcess(FxProcess.GroupType groupType)
        {
            // Filtering is deferred, so processes added after this call still appear when the
            // result is enumerated.
            return FxProcessList.Where(p => p.Group == groupType);
        }

        private readonly List<FxProcess> FxProcessList = new List<FxProcess>();
    }
}
