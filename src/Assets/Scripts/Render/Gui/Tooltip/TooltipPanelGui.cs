/*
 * Fading tooltip that sizes itself to its text and is placed near a point given in real screen
 * coordinates. Show records the text and point and starts the fade-in from zero. The next OnUpdate
 * then resizes the panel and works out its position in virtual space. Any left mouse press starts
 * the fade-out.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class TooltipPanelGui : GameObjectGui
	{
		public const int Height = 250;
		public const int OffsetX = 50;
		public const int OffsetY = 50;
		public float Width = 1000;

		private readonly TextGui Text;
		private readonly MoveableBool Visible = new MoveableBool();

		private bool NeedRefreshSize;
		private XVector2<RealScreenSpace> Position;

		public TooltipPanelGui(GameObject gameObject)
			: base(gameObject)
		{
			Text = new TextGui(GetChild("Text"));

			Visible.SetSpeed(5);
		}

		public static TooltipPanelGui Create(GameObject parent)
		{
			var tooltipPanelGui = new TooltipPanelGui(RenderHelper.CreateGameObject("Gui/TooltipPanelGui"));
			tooltipPanelGui.SetParent(parent);
			return tooltipPanelGui;
		}

		public void OnUpdate(float elapse)
		{
			var width = Text.GetPreferredWidth();

			Visible.OnUpdate(elapse);
			SetCanvasGroupAlpha(Visible.ValueFloat);

			if (NeedRefreshSize)
			{
				NeedRefreshSize = false;
				RefreshSize();
			}

			if (Input.GetMouseButtonDown(0))
			{
				Hide();
			}
		}

		public bool Hidden()
		{
			return Visible.IsZero();
		}

		public void Hide()
		{
			Visible.Set(false);
		}

		public void Show(string text, XVector2<RealScreenSpace> position)
		{
			// A very large text box lets the preferred width measure the text without wrapping.
			Text.SetSize(new XVectorDelta2<VirtualScreenSpace>(10000, 10000));
			Text.SetText(text);
			Position = position;
			// Sizing is put off to the next OnUpdate, where the preferred width of the new text is
			// read.
			NeedRefreshSize = true;
			// Resetting to false at once and then aiming for true makes every Show fade in from
			// transparent, even if the tooltip was already visible.
			Visible.Set(false, skip: true);
			Visible.Set(true);
			SetCanvasGroupAlpha(0);
		}

		private void RefreshSize()
		{
			var width = Text.GetPreferredWidth();
			// 200 units of padding are added to the text width.
			Width = width + 200;
			var size = new XVectorDelta2<VirtualScreenSpace>(Width, Height);
			SetSize(size);

			var virtualPosition = LinearSpaceHelper.RealToVirtualMap.Map(Position);
			var rightDownVirtualPosition = new XVector2<VirtualScreenSpace>(LinearSpaceHelper.VirtualScreenSpace.Width / 2, virtualPosition.Y - Height / 2);
			// The panel is offset by half its height from the point toward the vertical middle of
			// the virtual screen.
			if (virtualPosition.Y < LinearSpaceHelper.VirtualScreenSpace.Height / 2)
				rightDownVirtualPosition = new XVector2<VirtualScreenSpace>(LinearSpaceHelper.VirtualScreenSpace.Width / 2, virtualPosition.Y + Height / 2);

			// The panel starts centered on the screen horizontally and is shifted only as far as
			// needed to cover the point's X. For example, with the center at 960, a width of 800
			// and a point at 300, the left edge at 560 moves to 300.
			if (rightDownVirtualPosition.X - size.X / 2 > virtualPosition.X)
			{
				var offset = rightDownVirtualPosition.X - size.X / 2 - virtualPosition.X;
				rightDownVirtualPosition += new XVectorDelta2<VirtualScreenSpace>(-offset, 0);
			}
			if (rightDownVirtualPosition.X + size.X / 2 < virtualPosition.X)
			{
				var offset = rightDownVirtualPosition.X + size.X / 2 - virtualPosition.X;
				rightDownVirtualPosition += new XVectorDelta2<VirtualScreenSpace>(-offset, 0);
			}

			Visible.Set(true);
			// The result is mapped back to real coordinates and stored, replacing the requested
			// point.
			Position = LinearSpaceHelper.RealToVirtualMap.BackMap(rightDownVirtualPosition);
			SetPosition(Position);
		}
	}
}
