using UnityEngine;

/// <summary>
/// Simple tiled sprite.
/// </summary>
[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Always reports Tiled, so NGUI draws this sliced sprite as tiles.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
