/*
 * Shows up to three stars, each with its own animated visibility value. Set chooses how many are
 * on, and OnUpdate advances the values and applies them as canvas alpha each frame.
 */
using Utils;
using UnityEngine;

namespace GameLogic
{
    public class StarPanelGui : GameObjectGui
    {

        private readonly GameObjectGui Star1;
        private readonly GameObjectGui Star2;
        private readonly GameObjectGui Star3;

        private readonly MoveableBool Star1Visible = new MoveableBool(false);
        private readonly MoveableBool Star2Visible = new MoveableBool(false);
        private readonly MoveableBool Star3Visible = new MoveableBool(false);

        public StarPanelGui(GameObject gameObject)
            : base(gameObject)
        {
            Star1 = new GameObjectGui(GetChild("Star1"));
            Star2 = new GameObjectGui(GetChild("Star2"));
            Star3 = new GameObjectGui(GetChild("Star3"));
        }

        public void OnUpdate(float elapse)
        {
            Star1Visible.OnUpdate(elapse);
            Star2Visible.OnUpdate(elapse);
            Star3Visible.OnUpdate(elapse);

            // Alpha follows each visibility value's float form, not its on/off state.
            Star1.SetCanvasGroupAlpha(Star1Visible.ValueFloat);
            Star2.SetCanvasGroupAlpha(Star2Visible.ValueFloat);
            Star3.SetCanvasGroupAlpha(Star3Visible.ValueFloat);
        }

        public void Set(int starCount)
        {
            // Stars turn on cumulatively. For example, 2 shows the first two and hides the third;
            // 0 or less hides all, and more than 3 shows all three.
            Star1Visible.Set(starCount >= 1);
            Star2Visible.Set(starCount >= 2);
            Star3Visible.Set(starCount >= 3);
        }
    }
}
