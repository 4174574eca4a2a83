/*
 * Sets up the main camera and converts grid cell coordinates into world positions. The constructor
 * fits the orthographic size to the aspect ratio and recomputes the static GridScale from the
 * screen height. Creating an instance therefore changes state shared with every
 * CellCoordShiftToVector3Global call. ToVector3Global applies the grid scale and then adds the
 * corner offset set by SetGridConer.
 */
using UnityEngine;

namespace GameLogic
{
    public class SceneHierarchy
    {
        public readonly GameObject CameraGameObject;

        public readonly Camera Camera;

        public readonly float Scale;

        public readonly float CameraSize;

        public Vector3 GridConer = new Vector3(-4.3f, 1.7f, -5f);

        public static Vector3 GridScale = new Vector3(0.5f, 0.5f, 0.5f);

        public SceneHierarchy()
        {
            CameraGameObject = RenderHelper.Find("Main Camera");
            Camera = CameraGameObject.GetComponent<Camera>();

            // Screens wider than 3:2 shrink the view proportionally. For example, aspect 2.0 gives
            // Scale 0.75 and CameraSize 3.75, while aspect 1.6 gives Scale 0.9375.
            if (Camera.aspect > 1.5f)
            {
                Scale = 1.5f / Camera.aspect;
            }
            else
            {
                Scale = 1f;
            }
            CameraSize = 5f * Scale;
            Camera.orthographicSize = CameraSize;

            float height = Screen.height * GuiHelper.GetRealToVirtualScaleFactor();

            // Divides the visible world height (twice the orthographic size, divided by 0.01) by
            // the virtual screen height. For example, size 5 and a virtual height of 1000 give a
            // scale of 1.
            GridScale = RenderHelper.FloatToScale(Camera.orthographicSize * 2f / 0.01f / height);
        }

        public void SetGridConer(int row, int column)
        {
            // Centres the grid by negating the local position of its midpoint. For example, 4 rows
            // and 5 columns give the midpoint (1.5, 2).
            Vector3 oldGrid = GridHelper.ToVector3Local((row - 1f) / 2f, (column - 1f) / 2f, 0f);
            GridConer = new Vector3(-oldGrid.x, -oldGrid.y, 0f);
        }

        public Vector3 ToVector3Global(Index2<LevelGrid> cellCoord, float z)
        {
            var vector3 = GridHelper.ToVector3Local(cellCoord, z);

            // Each local component is scaled by GridScale before the corner offset is added.
            return new Vector3(vector3.x * GridScale.x + GridConer.x, vector3.y * GridScale.y + GridConer.y, vector3.z * GridScale.z + GridConer.z);
        }

        public static Vector3 CellCoordShiftToVector3Global(Vector2 shift)
        {
            // Swaps the axes: the column shift (y) becomes world x, and the row shift (x) becomes
            // negative world y.
            return new Vector3(shift.y * GridScale.x, -shift.x * GridScale.y, 0f);
        }
       


    }
}
