/*
 * Scrolls a child mesh's main texture offset by Offset times Speed units per second.
 */
using UnityEngine;

public class EffectUVScroller : MonoBehaviour
{
	public Vector2 Offset;
	public float Speed = 1f;
	public Material Mat;
	void Start()
	{
		MeshRenderer renderer = GetComponentInChildren<MeshRenderer>();
		if(renderer == null)
		{
			return;
		}
		// Per-renderer material instance, so shared users stay still.
		Mat = renderer.material;
	}

	void Update ()
	{
		if(Mat == null)
		{
			return;
		}
		Mat.mainTextureOffset += Offset*Time.deltaTime*Speed;
	}
}
