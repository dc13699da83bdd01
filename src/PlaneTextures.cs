/*
 * Builds five 1x1 solid-color textures (white, blue, red, magenta, yellow) in Start and publishes
 * the component through a static Instance. Popper's debug GUI uses them to draw bars and ticks.
 */
using UnityEngine;

public class PlaneTextures : MonoBehaviour {
  public Texture2D TexW;
  public Texture2D TexB;
  public Texture2D TexR;
  public Texture2D TexP;
  public Texture2D TexY;

  static PlaneTextures sInst;
  public static PlaneTextures Instance { get { return sInst; } }

  void Start() {
    TexW = new Texture2D(1, 1);
    TexW.SetPixel(0, 0, Color.white);
    TexW.Apply();

    TexB = new Texture2D(1, 1);
    TexB.SetPixel(0, 0, Color.blue);
    TexB.Apply();

    TexR = new Texture2D(1, 1);
    TexR.SetPixel(0, 0, Color.red);
    TexR.Apply();

    TexP = new Texture2D(1, 1);
    TexP.SetPixel(0, 0, new Color(1f, 0f, 1f));
    TexP.Apply();

    TexY = new Texture2D(1, 1);
    TexY.SetPixel(0, 0, new Color(1f, 1f, 0f));
    TexY.Apply();

    // Set last, so Instance stays null until every texture exists.
    sInst = this;
  }
}
