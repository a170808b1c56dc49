/*
 * Maps tile values to sprites and colors through one scene-wide instance that Awake publishes, so
 * callers can use GetSprite or GetColor after this component wakes. Values 2 through 64 each pick
 * their own entry, -1 picks the end sprite, and other values fall back to the empty sprite or the
 * last color.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Image : MonoBehaviour {
    /// <summary>
    /// Each Awake overwrites this, so the last UI_Image to wake is the one callers reach.
    /// </summary>
    public static UI_Image instance;


    // Sprites for each number
    public Sprite sprite2;
    public Sprite sprite4;
    public Sprite sprite8;
    public Sprite sprite16;
    public Sprite sprite32;
    public Sprite sprite64;
    public Sprite spriteEnd;
    public Sprite empty;
    public Sprite toggle_on;
    public Sprite toggle_off;


    /// <summary>
    /// Needs at least seven entries, because index 6 serves both -1 and every unlisted value, such
    /// as 0 or 128.
    /// </summary>
    public Color[] c;
    public Color[] sparkleParticleColor;


    void Awake() {
        instance = this;
    }


    public Sprite GetSprite(int number) {
        switch (number) {
            case -1:
                return spriteEnd;
#region Default
            case 0:
                return empty;
            case 2:
                return sprite2;
            case 4:
                return sprite4;
            case 8:
                return sprite8;
            case 16:
                return sprite16;
            case 32:
                return sprite32;
            case 64:
                return sprite64;
            default:
                return empty;
#endregion
        }
    }


    /// <summary>
    /// Returns the corresponding color to a tile number
    /// </summary>
    public Color GetColor(int number) {
        switch (number) {
            case -1:
                return c[6];
#region Default
            case 2:
                return c[0];
            case 4:
                return c[1];
            case 8:
                return c[2];
            case 16:
                return c[3];
            case 32:
                return c[4];
            case 64:
                return c[5];
            default:
                return c[6];
#endregion
        }
    }
}
