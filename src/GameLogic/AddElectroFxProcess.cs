/*
 * Draws a short electric effect between two grid cells. AddElectroFxProcess carries the two cell
 * coordinates. Its render spawns the effect object and plays the electro sound when the process
 * starts, counts elapsed time on each update, and destroys the effect object when the process is
 * destroyed.
 */
using UnityEngine;
using Utils;
using DataBaseLib;
using NetLoggerLib;

namespace GameLogic
{
	public class AddElectroFxProcess : FxProcess
	{
		public readonly Index2<LevelGrid> Coord1;
		public readonly Index2<LevelGrid> Coord2;

		public AddElectroFxProcess(Index2<LevelGrid> coord1, Index2<LevelGrid> coord2) : base (GroupType.GridShake)
		{
			Coord1 = coord1;
			Coord2 = coord2;
		}
	}

	public class AddElectroFxProcessRender : ControllerFxProcessRender
	{
		private readonly AddElectroFxProcess AddElectroStateFxProcess;
		private float Time;
		private IFxObject ElectroFxObject;

		public AddElectroFxProcessRender(IMosaicFxController mosaicFxController, AddElectroFxProcess stateFxProcess) : base (mosaicFxController, stateFxProcess)
		{
			AddElectroStateFxProcess = stateFxProcess;
		}

		public override void OnStartProcess()
		{
			ElectroFxObject = MosaicFxController.AddElectro (AddElectroStateFxProcess.Coord1, AddElectroStateFxProcess.Coord2);
			SoundManager.Instance.Play (SoundType.Electro);
		}

		public override void OnUpdateProcess(float elapse)
		{
			// Frame time adds up here, so with 0.016 s frames the flag is first set on the frame
			// where the total passes one second, about the 63rd frame.
			Time += elapse;
			if (Time > 1f) {
				SetNeedDestroy ();
			}
		}

		public override void OnDestroyProcess()
		{
			ElectroFxObject.Destroy ();
		}
	}
}
