/*
 * Cycles a renderer's main texture through the phase textures at a fixed rate, looping forever.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
	public Texture2D[] phases;
	public float framesPerSecond = 25;

	private void Start()
	{
	}

	private void Update()
	{
		int index = (int)(Time.time * framesPerSecond);
		// At 25 frames per second with 10 phases, a time of 1.0 gives 25, which wraps to phase 5.
		index = index % phases.Length;
		GetComponent<Renderer>().material.mainTexture = phases[index];
	}
}
