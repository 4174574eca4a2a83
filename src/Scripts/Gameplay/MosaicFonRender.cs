/*
 * Creates a background sprite parented to the grid, centred on it and scaled to its size, that
 * stays hidden until Show fades it in.
 */
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class MosaicFonRender
    {
        private readonly GameObject GameObject;
        private readonly SpriteRenderer SpriteRenderer;
        private readonly MoveableBool Visible = new MoveableBool(false);
        private VersionFloat01 VisibleVersion = new VersionFloat01(0);
        public MosaicFonRender(GameObject gridGameObject, LevelData levelData)
        {
            GameObject = RenderHelper.CreateGameObject("Gameplay/MosaicFonPref");
            GameObject.transform.SetParent(gridGameObject.transform);
            // Centres the sprite on the middle cell. For example, 5 rows give 2.0.
            GameObject.transform.localPosition =
                GridHelper.ToVector3Local((levelData.LevelGrid.RowCount - 1) / 2.0f, (levelData.LevelGrid.ColumnCount - 1) / 2.0f, GridHelper.LayerFon);

            // Scales by 76/256 per cell. For example, 10 columns give 10 * 76 / 256 = 2.96875.
            GameObject.transform.localScale = new Vector3(levelData.LevelGrid.ColumnCount * 76 / 256f,
                                                          levelData.LevelGrid.RowCount * 76 / 256f, 1);

            SpriteRenderer = GameObject.GetComponent<SpriteRenderer>();
        }

        public void OnUpdate(float elapse)
        {
            Visible.OnUpdate(elapse);
            VisibleVersion.Set(Visible.ValueFloat);

            // The object is activated only when the zero state changes, and its colour is written
            // only when the alpha changes.
            if(Visible.IsZeroVersion.Changed)
            {
                GameObject.SetActive(Visible.NoZero());
            }
            if (VisibleVersion.Changed)
            {
                SpriteRenderer.color = RenderHelper.WhiteColor(VisibleVersion.CurrnetValue);
            }
        }

        public void Show()
        {
            Visible.Set(true);
        }
    }
}
