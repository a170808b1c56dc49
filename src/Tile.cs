/*
 * Each Tile is one board cell that holds a number, shows it as a sprite and colour, and finds its
 * neighbours with 2D raycasts. ShootRay fills the per-direction index and number fields. CheckTile
 * reads them to decide whether this tile can merge, sets hitCount, and clears the fields of
 * neighbours that take no part. ClearTileRayData resets them. SetNumber redraws the tile; reaching
 * Value.MAX_NUMBER switches the game to the heart state and runs MaxNumberEffect on this tile and
 * each neighbour, looked up in C_Game.instance.tileList by the neighbour's index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tile : MonoBehaviour {
    
    /// <summary>
    /// Value that neighbours' raycasts report and that is used to look this tile up in
    /// C_Game.instance.tileList.
    /// </summary>
    public int index;
    /// <summary>
    /// Current value; 0 means empty, with the texture and background hidden.
    /// </summary>
    int number;

    public Image portrait;
    public Image portraitBackground;
    public Image texturebackground;
    public ParticleSystem heartParticle;
    public ParticleSystem sparkle;

    /// <summary>
    /// Index of the nearest qualifying tile in each direction, or -1 when there is none.
    /// </summary>
    [NonSerialized]
    public int leftIndex = -1, topIndex = -1, rightIndex = -1, bottomIndex = -1;

    /// <summary>
    /// Home anchored position of the portrait, taken in Start; MoveTile snaps both images back here
    /// after sliding.
    /// </summary>
    Vector2 portraitPos;
    /// <summary>
    /// Number of the tile found in each direction, or 0 when there is none.
    /// </summary>
    [NonSerialized]
    public int leftNumber, topNumber, rightNumber, bottomNumber;
    [NonSerialized]
    public int leftTopNumber, topRightNumber, rightBottomNumber, bottomLeftNumber;
    /// <summary>
    /// Diagonal results, filled only when ShootRay runs with includeZero.
    /// </summary>
    [NonSerialized]
    public int leftTopIndex = -1, topRightIndex = -1, rightBottomIndex = -1, bottomLeftIndex = -1;
    /// <summary>
    /// How many neighbour directions CheckTile kept in the merge: 2, 3 or 4.
    /// </summary>
    [NonSerialized]
    public int hitCount;
    /// <summary>
    /// Set when CompareNumber accepts a second equal pair.
    /// </summary>
    [NonSerialized]
    public bool crossCheck;

    RaycastHit2D[] hits;

    RectTransform rtPortrait;
    RectTransform rtPortraitBackground;

    RectTransform objectTransform;

    /// <summary>
    /// One cached delay object, reused by every MoveTile call.
    /// </summary>
    WaitForSeconds someTime = new WaitForSeconds(0.1f);
    
	/// <summary>
	/// MoveTile uses these cached transforms, so it must not run before Start.
	/// </summary>
	void Start () {
        portraitPos = portrait.gameObject.GetComponent<RectTransform>().anchoredPosition;
        rtPortrait = portrait.gameObject.GetComponent<RectTransform>();
        rtPortraitBackground = portraitBackground.gameObject.GetComponent<RectTransform>();
    }

    public void SetNumber(int i, bool first = false) {
        number = i;

        // The heart branch runs ShootRay with includeZero so that all eight directions, empty
        // tiles included, get the effect. Every coroutine is started on this tile, even the
        // neighbours' ones.
        if (number == Value.MAX_NUMBER) {
            //하트연출상태로 돌입합니다.
            C_Game.instance.gameState = Enum.Game.heartEffect;
            ShootRay(false, true);

            if (leftIndex != -1)
                StartCoroutine(C_Game.instance.tileList[leftIndex].MaxNumberEffect());
            if (topIndex != -1)
                StartCoroutine(C_Game.instance.tileList[topIndex].MaxNumberEffect());
            if (rightIndex != -1)
                StartCoroutine(C_Game.instance.tileList[rightIndex].MaxNumberEffect());
            if (bottomIndex != -1)
                StartCoroutine(C_Game.instance.tileList[bottomIndex].MaxNumberEffect());

            if (leftTopIndex != -1)
                StartCoroutine(C_Game.instance.tileList[leftTopIndex].MaxNumberEffect());
            if (topRightIndex != -1)
                StartCoroutine(C_Game.instance.tileList[topRightIndex].MaxNumberEffect());
            if (rightBottomIndex != -1)
                StartCoroutine(C_Game.instance.tileList[rightBottomIndex].MaxNumberEffect());
            if (bottomLeftIndex != -1)
                StartCoroutine(C_Game.instance.tileList[bottomLeftIndex].MaxNumberEffect());

            StartCoroutine(MaxNumberEffect());
            C_Data.instance.HeartCount++;
            // The recursive call takes the else branch with 64, so the 64 sprite and its level
            // shake show at once; MaxNumberEffect later empties the tile.
            SetNumber(64);

        } else {
            // Reaching 2 through 64 shakes the matching UI_Game level indicator, unless first is
            // true. The sparkle handling below decides its final state.
            if (GetNumber() == 2 && first == false) {

                UI_Game.instance.level1.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level1.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);

            } else if (GetNumber() == 4 && first == false) {

                UI_Game.instance.level2.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level2.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);

            } else if (GetNumber() == 8 && first == false) {

                UI_Game.instance.level3.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level3.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);

            } else if (GetNumber() == 16 && first == false) {

                UI_Game.instance.level4.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level4.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);

            } else if (GetNumber() == 32 && first == false) {

                UI_Game.instance.level5.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level5.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);

            } else if (GetNumber() == 64 && first == false) {

                UI_Game.instance.level6.localScale = new Vector3(1, 1, 1);
                UI_Game.instance.level6.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.7f, 5, 45, true);

            } else {
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);
            }

            // Final sparkle state: 32 and 64 play it with colour entries 0 and 1, and every other
            // value stops and hides it.
            if (GetNumber() == 32) {
                ParticleSystem.MainModule main = sparkle.main;
                main.startColor = UI_Image.instance.sparkleParticleColor[0];
                sparkle.gameObject.SetActive(true);
                sparkle.Play();

            } else if (GetNumber() == 64) {
                ParticleSystem.MainModule main = sparkle.main;
                main.startColor = UI_Image.instance.sparkleParticleColor[1];
                sparkle.gameObject.SetActive(true);
                sparkle.Play();
                
            } else {
                sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                sparkle.gameObject.SetActive(false);
            }
            
            // Both images restart at zero scale and grow to 1 over TILE_MAKE_SPEED, so each change
            // pops in.
            portrait.transform.localScale = Vector3.zero;
            portraitBackground.transform.localScale = Vector3.zero;

            portrait.sprite = UI_Image.instance.GetSprite(number);
            portrait.transform.DOScale(1, Value.TILE_MAKE_SPEED);

            portraitBackground.color = UI_Image.instance.GetColor(number);
            portraitBackground.transform.DOScale(1, Value.TILE_MAKE_SPEED);

            // An empty tile turns its texture transparent and fades the background with duration
            // 0, which is instant. Any other value restores both.
            if (number == 0) {
                texturebackground.color = new Color(1, 1, 1, 0);
                portraitBackground.DOFade(0, 0);
            }   
            else {
                texturebackground.color = new Color(1, 1, 1, 1);
                portraitBackground.DOFade(1, 0);
            }
                
        }
        
    }

    public void ChangeSpriteForGameOver() {
        portrait.transform.localScale = Vector3.zero;
        // GetSprite is called with -1 to get the game-over image.
        portrait.sprite = UI_Image.instance.GetSprite(-1);
        portrait.transform.DOScale(1, Value.TILE_MAKE_SPEED);
    }
    
    /// <summary>
    /// Timeline: after 0.1s the tile shows 64 without a shake, then the heart sound and particles
    /// start. After TILE_LOVE_SHOW_TIME, ShowLove begins, live particles are scattered and the tile
    /// empties. One second later emission stops, and 1.5s after that the particle object is
    /// disabled.
    /// </summary>
    public IEnumerator MaxNumberEffect() {
        
        yield return new WaitForSeconds(0.1f);
        SetNumber(64, true);
        yield return new WaitForSeconds(Value.TILE_MAKE_SPEED);

        StartCoroutine(C_Sound.instance.PlayHeart());

        heartParticle.gameObject.SetActive(true);
        heartParticle.Play();
        yield return new WaitForSeconds(Value.TILE_LOVE_SHOW_TIME);
        StartCoroutine(UI_Game.instance.ShowLove());
        // GetParticles copies at most the buffer length (1000) and returns how many it copied;
        // only that many are changed and written back.
        ParticleSystem.Particle[] p = new ParticleSystem.Particle[1000];
        int length = heartParticle.GetParticles(p);

        for (int i = 0; i < length; i++) {
            // The int overload of Random.Range excludes the maximum, so each axis gets a whole
            // number from -10 to 9.
            p[i].velocity = new Vector2(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10));
        }
        SetNumber(0);
        heartParticle.SetParticles(p, length);

        // The shape module writes through to the particle system, so changing shapeType on this
        // copy takes effect.
        ParticleSystem.ShapeModule sh = heartParticle.shape;
        sh.shapeType = ParticleSystemShapeType.Cone;
        yield return new WaitForSeconds(1f);

        sh.shapeType = ParticleSystemShapeType.Box;
        heartParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);

        yield return new WaitForSeconds(1.5f);
        heartParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides this tile's portrait and background to the anchored position of g over
    /// TILE_MOVE_SPEED, after a shake and a 0.1s wait. The texture and sparkle are hidden at the
    /// start.
    /// </summary>
    public IEnumerator MoveTile(GameObject g) {
        sparkle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        texturebackground.color = new Color(1, 1, 1, 0);
        objectTransform = g.GetComponent<RectTransform>();
        Vibration();
        yield return someTime;
        rtPortraitBackground.DOAnchorPos(objectTransform.anchoredPosition, Value.TILE_MOVE_SPEED);
        // Only the portrait tween has a callback; both tweens share one duration.
        rtPortrait.DOAnchorPos(objectTransform.anchoredPosition, Value.TILE_MOVE_SPEED).OnComplete(() => {
            // Zero-length tweens send both images home at once, before SetNumber(0) empties the
            // tile.
            rtPortrait.DOAnchorPos(portraitPos, 0);
            rtPortraitBackground.DOAnchorPos(portraitPos, 0);
            SetNumber(0);
        });

    }

    public int GetNumber() {
        return number;
    }

    public void Vibration() {
        portrait.gameObject.transform.DOShakeScale(Value.TILE_FAIL_EFFECT_SPEED, 0.5f, 5, 45, true);
    }

    /// <summary>
    /// The four orthogonal rays always run; diagonals run only when includeZero is true.
    /// </summary>
    public void ShootRay(bool gameOver = false, bool includeZero = false) {
        ShootRayOneDirection(Vector2.left, out leftIndex, out leftNumber, gameOver, includeZero);
        ShootRayOneDirection(Vector2.up, out topIndex, out topNumber, gameOver, includeZero);
        ShootRayOneDirection(Vector2.right, out rightIndex, out rightNumber, gameOver, includeZero);
        ShootRayOneDirection(Vector2.down, out bottomIndex, out bottomNumber, gameOver, includeZero);

        if (includeZero) {
            ShootRayOneDirection(new Vector2(-1, 1), out leftTopIndex, out leftTopNumber, gameOver, includeZero);
            ShootRayOneDirection(new Vector2(1, 1), out topRightIndex, out topRightNumber, gameOver, includeZero);
            ShootRayOneDirection(new Vector2(1, -1), out rightBottomIndex, out rightBottomNumber, gameOver, includeZero);
            ShootRayOneDirection(new Vector2(-1, -1), out bottomLeftIndex, out bottomLeftNumber, gameOver, includeZero);
        }
    }

    /// <summary>
    /// The ray starts inside this tile's own collider, so that hit is skipped. Unless includeZero
    /// is set, empty tiles are passed over, and the first numbered tile in the returned order is
    /// taken.
    /// </summary>
    void ShootRayOneDirection(Vector2 v, out int index, out int number, bool gameOver, bool includeZero) {
        hits = Physics2D.RaycastAll(transform.position, v);

        // Defaults used when no hit qualifies.
        index = -1;
        number = 0;

        if (hits != null) {
            foreach (RaycastHit2D h in hits) {
                if (h.collider.gameObject != this.gameObject) {
                    Tile tile = h.collider.GetComponent<Tile>();

                    if (includeZero || tile.GetNumber() != 0) {
                        index = tile.index;
                        number = tile.GetNumber();

                        break;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Tests the four orthogonal numbers. If all four are equal and non-zero, hitCount is 4.
    /// Otherwise the first equal non-zero pair, in the order shown, goes to CompareNumber with the
    /// other two directions as a and b. Example: left=top=8, right=4, bottom=0 gives
    /// CompareNumber(4, 0, 8), which matches nothing and ends with hitCount 2 and right and bottom
    /// cleared. If there is no pair, the result is false and hitCount is left unchanged.
    /// </summary>
    public bool CheckTile() {
        bool canMerge = false;

        if (leftNumber == topNumber && topNumber == rightNumber && rightNumber == bottomNumber && leftNumber != 0) {
            hitCount = 4;
            canMerge = true;
        }else if (leftNumber == topNumber && leftNumber != 0) {
            canMerge = CompareNumber(ref rightNumber, ref bottomNumber, ref topNumber, ref rightIndex, ref bottomIndex);
        } else if (leftNumber == rightNumber && leftNumber != 0) {
            canMerge = CompareNumber(ref topNumber, ref bottomNumber, ref rightNumber, ref topIndex, ref bottomIndex);
        } else if (leftNumber == bottomNumber && leftNumber != 0) {
            canMerge = CompareNumber(ref topNumber, ref rightNumber, ref bottomNumber, ref topIndex, ref rightIndex);
        } else if (topNumber == rightNumber && topNumber != 0) {
            canMerge = CompareNumber(ref leftNumber, ref bottomNumber, ref rightNumber, ref leftIndex, ref bottomIndex);
        } else if (topNumber == bottomNumber && topNumber != 0) {
            canMerge = CompareNumber(ref leftNumber, ref rightNumber, ref bottomNumber, ref leftIndex, ref rightIndex);
        } else if (rightNumber == bottomNumber && rightNumber != 0) {
            canMerge = CompareNumber(ref leftNumber, ref topNumber, ref bottomNumber, ref leftIndex, ref topIndex);
        }

        return canMerge;
    }

    /// <summary>
    /// Here a and b are the two directions outside the pair, and c is the pair's value. Example:
    /// a=8, b=2, c=8 matches c==a, so when C_Data.instance.thirdTileAddTest is true, hitCount
    /// becomes 3 and b is cleared. If a C_Data flag refuses a case, nothing is cleared and false is
    /// returned.
    /// </summary>
    bool CompareNumber(ref int aNumber, ref int bNumber, ref int cNumber, ref int aIndex, ref int bIndex) {
        bool canMerge = true;

        // A second equal non-zero pair is accepted only when C_Data.instance.crossCheck is true.
        if (aNumber == bNumber && aNumber != 0) {
            canMerge = C_Data.instance.crossCheck;
            if (canMerge) {
                hitCount = 4;
                crossCheck = true;
            }
            
        } else if (cNumber == bNumber && bNumber != aNumber) {
            canMerge = C_Data.instance.thirdTileAddTest;

            if (canMerge) {
                hitCount = 3;
                aIndex = -1;
                aNumber = 0;
            }

        } else if (cNumber == aNumber) {
            canMerge = C_Data.instance.thirdTileAddTest;
            if (canMerge) {
                hitCount = 3;
                bIndex = -1;
                bNumber = 0;
            }

        } else {
            hitCount = 2;
            aIndex = -1;
            bIndex = -1;
            aNumber = 0;
            bNumber = 0;
        }

        return canMerge;
    }

    /// <summary>
    /// Restores the same defaults ShootRayOneDirection uses for no hit, so results from an earlier
    /// check are not read again.
    /// </summary>
    public void ClearTileRayData() {
        leftNumber = 0;
        rightNumber = 0;
        bottomNumber = 0;
        topNumber = 0;

        leftIndex = -1;
        rightIndex = -1;
        bottomIndex = -1;
        topIndex = -1;

        hitCount = 0;

        leftTopNumber = 0;
        topRightNumber = 0;
        rightBottomNumber = 0;
        bottomLeftNumber = 0;

        leftTopIndex = -1;
        topRightIndex = -1;
        rightBottomIndex = -1;
        bottomLeftIndex = -1;

        crossCheck = false;
    }
}
