/*
 * Shows a count beside one grid row or column, using a prefab with two text children positioned by
 * GridHelper from the line type and index. SetCount hides both texts for zero. For any other value
 * it writes the count into both texts and colours the second one red above 6 and white otherwise.
 */
using UnityEngine;

namespace GameLogic
{
    public class EditorGroupCounterRender<T> : IRender
    {
        private readonly Index1<T> Index;
        private readonly GameObject GameObject;

        private readonly TextGui GroupText1;
        private readonly TextGui GroupText2;

        public EditorGroupCounterRender(LineType lineType, Index1<T> index, GameObject gridGameObject)
        {
            Index = index;
            GameObject = RenderHelper.CreateGameObject("Gameplay/EditorGroupCounterPref");
            GameObject.transform.SetParent(gridGameObject.transform);
            GameObject.transform.localPosition = GridHelper.GetGroupCounterPosition(lineType, index.Value, 1f);
            GameObject.transform.localScale = RenderHelper.FloatToScale(1f);

            // These child names must match the objects inside the prefab.
            GroupText1 = new TextGui(RenderHelper.GetChild(GameObject, "GroupText1"));
            GroupText2 = new TextGui(RenderHelper.GetChild(GameObject, "GroupText2"));
        }

        public bool Destroyed {
            get;
            private set;
        }

        /// <summary>
        /// Example: 7 shows "7" twice with the second text red, 6 shows white, and 0 hides both
        /// texts without changing the text or colour they held.
        /// </summary>
        public void SetCount(int count)
        {
            if (count == 0)
            {
                GroupText1.SetActive(false);
                GroupText2.SetActive(false);
            }
            else
            {
                GroupText1.SetText(count.ToString());
                GroupText2.SetText(count.ToString());
                GroupText1.SetActive(true);
                GroupText2.SetActive(true);
                if (count > 6)
                {
                    GroupText2.SetColor(new Color(1f, 0, 0, 1f));
                }
                else
                {
                    GroupText2.SetColor(new Color(1f, 1f, 1f, 1f));
                }
            }
        }

        public void Destroy()
        {
            RenderHelper.DestroyGameObject(GameObject);
        }
    }
}
