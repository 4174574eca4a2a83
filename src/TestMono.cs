/*
 * Runs a one-time scene check at start: it logs an image's world position and a component-wise
 * copy of it, then moves the cube to the sphere's world position by converting that position into
 * the local space of the cube's parent.
 */
using UnityEngine;
using GameLogic;

public class TestMono : MonoBehaviour
{
	private void Start()
	{
		GameObject quad = RenderHelper.Find("Quad");
		GameObject cube = RenderHelper.Find("Cube");
		GameObjectGui image = new GameObjectGui(RenderHelper.Find("Image"));
		GameObject canvas = RenderHelper.Find("Canvas");
		GameObject sphere = RenderHelper.Find("Sphere");

		Vector3 imageWorldPosition = image.GetWorldPosition();
		Vector3 imageWorldPositionCopy = new Vector3(imageWorldPosition.x, imageWorldPosition.y, imageWorldPosition.z);
		Debug.Log(LogHelper.Log(imageWorldPosition));
		Debug.Log(LogHelper.Log(imageWorldPositionCopy));

		Vector3 spherePosition = sphere.transform.position;
		// A w of 1 makes the matrix apply translation as well as rotation and scale.
		cube.transform.localPosition = cube.transform.parent.worldToLocalMatrix * new Vector4(spherePosition.x, spherePosition.y, spherePosition.z, 1);
	}
}
