/*
 * Wraps a mosaic cell render as an effect object that stays in process while the cell's blast-move
 * animator reports progress.
 */
namespace GameLogic
{
    public class BlastMoveFxObject : IFxObject
    {
        private readonly MosaicCellRender MosaicCellRender;

        public BlastMoveFxObject(MosaicCellRender mosaicCellRender)
        {
            MosaicCellRender = mosaicCellRender;
        }

        public bool InProcess()
        {
            return MosaicCellRender.BlastMoveAnimator.InProgress;
        }

        /// <summary>
        /// The wrapper creates nothing of its own, so there is nothing to release here.
        /// </summary>
        public void Destroy()
        {
        }
    }
}
