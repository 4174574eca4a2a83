/*
 * Draws one tile of the row/column puzzle at an animated position and clips the drawn square to
 * the board edges. The board spans x from -0.5 to ColumnCount-0.5 and y from 0.5 down to
 * -(RowCount-1)-0.5.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class Puzzle6TileRender : PuzzleTileRender
	{
		public RealCoord SetInfoRealCoord;
		readonly MoveableVector3 Position = new MoveableVector3();
		public Index2<RealCoord> RealCoord;
		bool Visible = true;

		public Puzzle6TileRender(RealCoord setInfoRealCoord, Index2<RealCoord> realCoord, GameObject puzzleGameObject,
			Index2<RightCoord> rightCoord, Index1<LevelSet> levelIndex, AssetBundleManager assetBundleManager)
			: base(puzzleGameObject, rightCoord, levelIndex, PrefabType.Simple, MaterialType.Unlit, assetBundleManager)
		{
			this.SetInfoRealCoord = setInfoRealCoord;
			RealCoord = realCoord;

			Position.Set(PuzzleHelper.GetPositionLocal(realCoord, 0.5f));
		}

		public void MoveTo(Index2<RealCoord> realCoord)
		{
			RealCoord = realCoord;
			// Animates to the new slot; SetPosition instead jumps there at once with an offset and
			// makes the tile visible again.
			Position.MoveWithConstTime(PuzzleHelper.GetPositionLocal(realCoord, 0.5f), 3, Helper.Slow, false);
		}

		public void SetPosition(Index2<RealCoord> realCoord, Vector3 positionDelta)
		{
			Position.Set(PuzzleHelper.GetPositionLocal(realCoord, 0.5f) + positionDelta);
			Visible = true;
		}

		float MoveZ;

		public void OnUpdate(float elapse)
		{
			Position.OnUpdate(elapse);

			// The unit square is clipped, then rescaled and re-centred. For example, x = -0.3
			// gives left -0.8, clipped to -0.5, and right 0.2, so the width is 0.7 and the centre
			// is -0.15.
			var p = Position.Current;
			var left = p.x - 0.5f;
			var right = p.x + 0.5f;
			var top = p.y + 0.5f;
			var bottom = p.y - 0.5f;
			Helper.LimitDown(ref left, -0.5f);
			Helper.LimitUp(ref right, SetInfoRealCoord.ColumnCount - 1 + 0.5f);
			Helper.LimitUp(ref top, 0.5f);
			Helper.LimitDown(ref bottom, -(SetInfoRealCoord.RowCount - 1) - 0.5f);
			var x = (left + right) / 2;
			var y = (top + bottom) / 2;
			var widthX = right - left;
			var widthY = top - bottom;

			SetCurrentScale(new Vector3(widthX, widthY, 1));
			SetCurrentPosition(new Vector3(x, y, p.z));
			// A tile clipped to almost nothing, or hidden by Hide, is turned off until SetPosition
			// is called.
			GameObject.SetActive(widthX > 0.01f && widthY > 0.01f && Visible);
		}

		public void Hide()
		{
			Visible = false;
			GameObject.SetActive(false);
		}
	}
}
