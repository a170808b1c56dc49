/*
 * Drives the game screen's UI. On start it animates the header and level markers in. It turns a
 * tap on a tile into a merge check, scoring, particle effects and new random tiles, and it runs
 * the pause, settings, credit, screenshot and back-key popups. Match state lives in
 * C_Game.instance (tileList, gameState, gameOverCoroutine), and persistent values such as score,
 * best score and the sound and music flags live in C_Data.instance; both are read and written
 * directly. A tap flows B_Tile → CheckSum → PlayParticle → AddRandomTile → CheckGameOver. CheckSum
 * holds gameState at ShowEffect for the whole sequence, so other taps are dropped until it returns
 * to Gaming.
 */
using System;
using System.Collections;
using DG.Tweening;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Game : MonoBehaviour
{

	/// <summary>
	/// Assigned in Awake so other scripts can reach this component without a scene lookup; the last
	/// instance to wake overwrites it.
	/// </summary>
	public static UI_Game instance;

	public Text score;
	public Text bestScore;
	public Image alphaBackground;

	public GameObject[] lovePopups;

	public ParticleSystem loveParticle;
	public ParticleSystem coinParticle;
	public ParticleSystem billsParticle;
	public ParticleSystem goldParticle;
	public ParticleSystem goldsParticle;
	public ParticleSystem diamondParticle;
	public ParticleSystem heartParticle;

	public Transform level1;
	public Transform level2;
	public Transform level3;
	public Transform level4;
	public Transform level5;
	public Transform level6;

	public GameObject gameOverPopup;
	public GameObject pausePopup;

	public GameObject musicToggle;
	public GameObject soundToggle;

	public RectTransform topTitle;
	public RectTransform pauseButton;

	public Button like;
	public Button rank;
	public Button rate;
	public Button home;
	public Image homeBackground;
	public Image homeEmpty;
	public Text homeText;

	public Text titleLoveNameText;
	public Text titleLoveNameTextShadow;
	public Text gameOverScoreText;
	public Text gameOverBestScoreText;
	public Text pauseScoreText;
	public GameObject credit;

	/// <summary>
	/// Guard for the button handlers; each one sets Touch and restores NotTouch before returning.
	/// </summary>
	Enum.Button buttonState = Enum.Button.NotTouch;

	/// <summary>
	/// Gets the tapped tile's hitCount just before AddRandomTile and is reset to zero right after,
	/// so nothing carries over between taps.
	/// </summary>
	int sumHitCount;
	/// <summary>
	/// The waits are cached so the coroutines don't allocate a new object per yield; all of them
	/// run on scaled time, so a pause (timeScale 0) stalls them.
	/// </summary>
	WaitForSeconds tileSpeed = new WaitForSeconds(Value.TILE_MOVE_SPEED);
	WaitForSeconds someTime = new WaitForSeconds(0.1f);
	/// <summary>
	/// Tile make time plus love show time plus 1.8 s of fixed padding; CheckSum waits this long
	/// when a merge leaves gameState at heartEffect.
	/// </summary>
	WaitForSeconds heartEffectTime = new WaitForSeconds(Value.TILE_MAKE_SPEED + Value.TILE_LOVE_SHOW_TIME + 0.1f + 0.2f + 1.5f);
	WaitForSeconds failTime = new WaitForSeconds(Value.TILE_FAIL_EFFECT_SPEED);

	public GameObject tutorial;
	public GameObject BackKey;

	public Text backKeyText;

	public Text gameOverLoveText;

	public GameObject cameraButton;
	public GameObject cameraBackground;

	public GameObject saveSuccess;

	public GameObject waitFor;

	/// <summary>
	/// Set in CheckSum and handed to PlayParticle, whose parameter of the same name hides this
	/// field inside that method.
	/// </summary>
	int addScore;
	/// <summary>
	/// Written by AddRandomTile; ShowLove declares a local of the same name that hides it.
	/// </summary>
	int random;

	/// <summary>
	/// True while a love popup is on screen, so a second ShowLove call does nothing until the first
	/// finishes.
	/// </summary>
	bool showLove;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		buttonState = Enum.Button.NotTouch;

		UpdateScoreText();
		UpdateBestScoreText();

		// The love name appears in four labels: the title, its shadow copy, the game-over text and
		// the back-key prompt.
		titleLoveNameText.text = C_Data.instance.LoveName;
		titleLoveNameTextShadow.text = C_Data.instance.LoveName;

		gameOverLoveText.text = C_Data.instance.LoveName + "..";
		backKeyText.text = C_Data.instance.LoveName + "?";

		// Init Music and Sound
		InitMusicAndSoundToggle();

		// Started last so the toggles and labels are already set when the entry animation begins.
		StartCoroutine(InitUI());
	}

	void Update()
	{
		// The back key exists on Android, the platform of this build. GetKeyDown is true only on the
		// frame the key goes down, so holding it runs this once.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
			{
				// When the pause popup is open, back acts as resume; otherwise it opens the quit
				// prompt handled by B_BACK_NO and B_BACK_YES.
				if (pausePopup.activeSelf)
				{
					B_Resume();
				}
				else
				{
					BackKey.SetActive(true);
				}
			}
	}

	/// <summary>
	/// Slides the title to y 864 while the six level markers collapse to scale 0 at once (duration
	/// 0). After a quarter of BUTTON_EFFECT_SPEED it slides the pause button in. It then pops the
	/// markers back to scale 1 one by one, 0.05 s apart, so they appear as a staggered wave.
	/// </summary>
	IEnumerator InitUI()
	{
		topTitle.DOAnchorPosY(864, Value.BUTTON_EFFECT_SPEED / 2).SetEase(Ease.OutBack);
		level1.DOScale(0, 0);
		level2.DOScale(0, 0);
		level3.DOScale(0, 0);
		level4.DOScale(0, 0);
		level5.DOScale(0, 0);
		level6.DOScale(0, 0);
		yield return new WaitForSeconds(Value.BUTTON_EFFECT_SPEED / 4);
		pauseButton.DOAnchorPosX(-539, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level1.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level2.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level3.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level4.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level5.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
		yield return new WaitForSeconds(0.05f);
		level6.DOScale(1, Value.BUTTON_EFFECT_SPEED / 2);
	}

	/// <summary>
	/// Sets each knob's sprite and side from the saved flag. On negates the scene x offset and
	/// anchors to the right edge (x 1); off keeps the offset and anchors to the left edge (x 0).
	/// The scene layout is therefore treated as the off position, and B_Sound and B_Music negate
	/// the offset on every change to stay consistent with this.
	/// </summary>
	void InitMusicAndSoundToggle()
	{
		if (C_Data.instance.Sound)
		{
			RectTransform soundRect = soundToggle.GetComponent<RectTransform>();
			soundToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_on;
			soundRect.anchoredPosition = new Vector2(-soundRect.anchoredPosition.x, soundRect.anchoredPosition.y);
			soundRect.anchorMax = new Vector2(1, 0.5f);
			soundRect.anchorMin = new Vector2(1, 0.5f);
		}
		else
		{
			RectTransform soundRect = soundToggle.GetComponent<RectTransform>();
			soundToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_off;
			soundRect.anchorMax = new Vector2(0, 0.5f);
			soundRect.anchorMin = new Vector2(0, 0.5f);
		}

		if (C_Data.instance.Music)
		{
			RectTransform musicRect = musicToggle.GetComponent<RectTransform>();
			musicToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_on;
			musicRect.anchoredPosition = new Vector2(-musicRect.anchoredPosition.x, musicRect.anchoredPosition.y);
			musicRect.anchorMax = new Vector2(1, 0.5f);
			musicRect.anchorMin = new Vector2(1, 0.5f);
		}
		else
		{
			RectTransform musicRect = musicToggle.GetComponent<RectTransform>();
			musicToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_off;
			musicRect.anchorMax = new Vector2(0, 0.5f);
			musicRect.anchorMin = new Vector2(0, 0.5f);
		}
	}

	/// <summary>
	/// Drops taps while a merge or heart effect is playing, and after a game-over coroutine has
	/// been stored; that stored reference is what keeps input blocked once the game ends.
	/// </summary>
	public void B_Tile(int i)
	{
		if (C_Game.instance.gameState != Enum.Game.ShowEffect &&
			C_Game.instance.gameState != Enum.Game.heartEffect &&
			C_Game.instance.gameOverCoroutine == null)
		{
			StartCoroutine(CheckSum(i));
		}
	}

	/// <summary>
	/// Only an empty tile (number 0) can start a merge. After ShootRay and CheckTile, the tile's
	/// leftIndex, topIndex, rightIndex and bottomIndex name its neighbour tiles, with -1 meaning
	/// none, and the *Number fields hold their values. Those fields are what the rest of this
	/// method reads.
	/// </summary>
	IEnumerator CheckSum(int i)
	{
		// Set before anything else so B_Tile rejects further taps until the end of this coroutine.
		C_Game.instance.gameState = Enum.Game.ShowEffect;

		if (C_Game.instance.tileList[i].GetNumber() == 0)
		{
			C_Game.instance.tileList[i].ShootRay();

			if (C_Game.instance.tileList[i].CheckTile())
			{
				C_Sound.instance.PlaySuccess();

				// Each existing neighbour slides toward the tapped tile in its own coroutine; none
				// is awaited, and the fixed tileSpeed wait below covers the movement.
				if (C_Game.instance.tileList[i].leftIndex != -1)
				{
					StartCoroutine(C_Game.instance.tileList[C_Game.instance.tileList[i].leftIndex].MoveTile(C_Game.instance.tileList[i].gameObject));
				}
				if (C_Game.instance.tileList[i].topIndex != -1)
				{
					StartCoroutine(C_Game.instance.tileList[C_Game.instance.tileList[i].topIndex].MoveTile(C_Game.instance.tileList[i].gameObject));
				}
				if (C_Game.instance.tileList[i].rightIndex != -1)
				{
					StartCoroutine(C_Game.instance.tileList[C_Game.instance.tileList[i].rightIndex].MoveTile(C_Game.instance.tileList[i].gameObject));
				}
				if (C_Game.instance.tileList[i].bottomIndex != -1)
				{
					StartCoroutine(C_Game.instance.tileList[C_Game.instance.tileList[i].bottomIndex].MoveTile(C_Game.instance.tileList[i].gameObject));
				}

				yield return tileSpeed;

				C_Sound.instance.PlayCollision();

				yield return someTime;

				// Two neighbours: all four numbers are summed and half the sum is treated as the
				// merged value. Example: neighbours 4 and 4 with the other two numbers at 0 give
				// addScore 8, so PlayParticle(4) makes the tile 8 and adds 8 points.
				if (C_Game.instance.tileList[i].hitCount == 2)
				{
					addScore = C_Game.instance.tileList[i].leftNumber + C_Game.instance.tileList[i].topNumber + C_Game.instance.tileList[i].rightNumber + C_Game.instance.tileList[i].bottomNumber;
					PlayParticle(addScore / 2, C_Game.instance.tileList[i], addScore);
				}
				else if (C_Game.instance.tileList[i].hitCount == 3)
				{
					// Three neighbours: the value passed depends on the missing side. It is
					// topNumber when left, right or bottom is missing, and rightNumber when top is
					// missing. Example: left missing, the others 4 each → addScore 12 and the tile
					// becomes 8.
					addScore = C_Game.instance.tileList[i].leftNumber + C_Game.instance.tileList[i].rightNumber + C_Game.instance.tileList[i].bottomNumber + C_Game.instance.tileList[i].topNumber;
					if (C_Game.instance.tileList[i].leftIndex == -1)
					{
						PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore);
					}
					else if (C_Game.instance.tileList[i].topIndex == -1)
					{
						PlayParticle(C_Game.instance.tileList[i].rightNumber, C_Game.instance.tileList[i], addScore);
					}
					else if (C_Game.instance.tileList[i].rightIndex == -1)
					{
						PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore);
					}
					else if (C_Game.instance.tileList[i].bottomIndex == -1)
					{
						PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore);
					}
				}
				else if (C_Game.instance.tileList[i].hitCount == 4)
				{
					// With crossCheck the four neighbours form two pairs; the first matching
					// comparison in this chain decides the pairing. Each pair's value gets its own
					// PlayParticle with half the total, and then the tile is set to twice the
					// larger value. Example: left=top=2 and right=bottom=4 → addScore 12, +6 and
					// +6, and the tile ends at 8.
					if (C_Game.instance.tileList[i].crossCheck)
					{
						addScore = C_Game.instance.tileList[i].leftNumber + C_Game.instance.tileList[i].rightNumber + C_Game.instance.tileList[i].bottomNumber + C_Game.instance.tileList[i].topNumber;
						if (C_Game.instance.tileList[i].leftNumber == C_Game.instance.tileList[i].topNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].rightNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].leftNumber < C_Game.instance.tileList[i].rightNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].rightNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
						}
						else if (C_Game.instance.tileList[i].leftNumber == C_Game.instance.tileList[i].rightNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].leftNumber < C_Game.instance.tileList[i].topNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].topNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
						}
						else if (C_Game.instance.tileList[i].leftNumber == C_Game.instance.tileList[i].bottomNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].leftNumber < C_Game.instance.tileList[i].topNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].topNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
						}
						else if (C_Game.instance.tileList[i].topNumber == C_Game.instance.tileList[i].rightNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].topNumber < C_Game.instance.tileList[i].leftNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].topNumber * 2);
							}
						}
						else if (C_Game.instance.tileList[i].topNumber == C_Game.instance.tileList[i].bottomNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].topNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].topNumber < C_Game.instance.tileList[i].leftNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].topNumber * 2);
							}
						}
						else if (C_Game.instance.tileList[i].rightNumber == C_Game.instance.tileList[i].bottomNumber)
						{
							PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore / 2);
							PlayParticle(C_Game.instance.tileList[i].rightNumber, C_Game.instance.tileList[i], addScore / 2);

							if (C_Game.instance.tileList[i].rightNumber < C_Game.instance.tileList[i].leftNumber)
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].leftNumber * 2);
							}
							else
							{
								C_Game.instance.tileList[i].SetNumber(C_Game.instance.tileList[i].rightNumber * 2);
							}
						}
					}
					else
					{
						// Without crossCheck all four are scored as one merge of leftNumber.
						// Example: four 2s → addScore 8 and the tile becomes 4.
						addScore = C_Game.instance.tileList[i].leftNumber + C_Game.instance.tileList[i].rightNumber + C_Game.instance.tileList[i].bottomNumber + C_Game.instance.tileList[i].topNumber;
						PlayParticle(C_Game.instance.tileList[i].leftNumber, C_Game.instance.tileList[i], addScore);
					}
				}

				// gameState may have turned into heartEffect during the merge; new tiles wait
				// until that effect's full duration has passed.
				if (C_Game.instance.gameState == Enum.Game.heartEffect)
				{
					yield return heartEffectTime;
				}

				sumHitCount += C_Game.instance.tileList[i].hitCount;
				// The hit count picks how AddRandomTile rolls; the counter is cleared at once.
				AddRandomTile(sumHitCount);
				sumHitCount = 0;

				C_Game.instance.tileList[i].ClearTileRayData();

				yield return someTime;

				// Checked only after the new tile is placed. Storing the coroutine also makes
				// B_Tile ignore input from then on.
				if (C_Game.instance.CheckGameOver())
				{
					C_Game.instance.gameOverCoroutine = StartCoroutine(C_Game.instance.GameOver());
				}
			}
			else
			{
				// Failed merge: every existing neighbour shakes, and the fail effect's duration
				// passes before the tile's neighbour data is cleared.
				C_Sound.instance.PlayFail();

				if (C_Game.instance.tileList[i].leftIndex != -1)
				{
					C_Game.instance.tileList[C_Game.instance.tileList[i].leftIndex].Vibration();
				}
				if (C_Game.instance.tileList[i].rightIndex != -1)
				{
					C_Game.instance.tileList[C_Game.instance.tileList[i].rightIndex].Vibration();
				}
				if (C_Game.instance.tileList[i].bottomIndex != -1)
				{
					C_Game.instance.tileList[C_Game.instance.tileList[i].bottomIndex].Vibration();
				}
				if (C_Game.instance.tileList[i].topIndex != -1)
				{
					C_Game.instance.tileList[C_Game.instance.tileList[i].topIndex].Vibration();
				}

				yield return failTime;

				C_Game.instance.tileList[i].ClearTileRayData();
			}
		}

		// Also reached directly by taps on a non-empty tile, which skip all effects and only
		// refresh the score label.
		C_Game.instance.tileList[i].ClearTileRayData();

		UpdateScoreText();

		// GameOver is left in place so input stays blocked; any other state reopens input.
		if (C_Game.instance.gameState != Enum.Game.GameOver)
		{
			C_Game.instance.gameState = Enum.Game.Gaming;
		}
	}

	/// <summary>
	/// Moves the particle system for the merged value onto the tile with z set to 0. It calls Stop
	/// before Play so an effect that is still running restarts from the start. Any value without a
	/// case, such as 1 or 128, shows no effect but is still doubled and scored.
	/// </summary>
	void PlayParticle(int number, Tile t, int addScore)
	{
		switch (number)
		{
			case 2:
				billsParticle.gameObject.transform.position = t.transform.position;
				billsParticle.gameObject.transform.position = new Vector3(billsParticle.gameObject.transform.position.x, billsParticle.gameObject.transform.position.y, 0);
				billsParticle.gameObject.SetActive(true);
				billsParticle.Stop();
				billsParticle.Play();
				break;
			case 4:
				goldParticle.gameObject.transform.position = t.transform.position;
				goldParticle.gameObject.transform.position = new Vector3(goldParticle.gameObject.transform.position.x, goldParticle.gameObject.transform.position.y, 0);
				goldParticle.gameObject.SetActive(true);
				goldParticle.Stop();
				goldParticle.Play();
				break;
			case 8:
				goldsParticle.gameObject.transform.position = t.transform.position;
				goldsParticle.gameObject.transform.position = new Vector3(goldsParticle.gameObject.transform.position.x, goldsParticle.gameObject.transform.position.y, 0);
				goldsParticle.gameObject.SetActive(true);
				goldsParticle.Stop();
				goldsParticle.Play();
				break;
			case 16:
				diamondParticle.gameObject.transform.position = t.transform.position;
				diamondParticle.gameObject.transform.position = new Vector3(diamondParticle.gameObject.transform.position.x, diamondParticle.gameObject.transform.position.y, 0);
				diamondParticle.gameObject.SetActive(true);
				diamondParticle.Stop();
				diamondParticle.Play();
				break;
			case 32:
				heartParticle.gameObject.transform.position = t.transform.position;
				heartParticle.gameObject.transform.position = new Vector3(heartParticle.gameObject.transform.position.x, heartParticle.gameObject.transform.position.y, 0);
				heartParticle.gameObject.SetActive(true);
				heartParticle.Stop();
				heartParticle.Play();
				break;
			case 64:
				// 64 is scored differently: addScore is ignored and 500 is added for each
				// neighbour equal to 64. Example: two 64 neighbours → +1000 and the tile becomes
				// 128. The early return skips the normal scoring below.
				if (t.leftNumber == 64)
				{
					C_Data.instance.Score += 500;
				}
				if (t.topNumber == 64)
				{
					C_Data.instance.Score += 500;
				}
				if (t.rightNumber == 64)
				{
					C_Data.instance.Score += 500;
				}
				if (t.bottomNumber == 64)
				{
					C_Data.instance.Score += 500;
				}
				t.SetNumber(number * 2);

				return;
		}

		t.SetNumber(number * 2);

		C_Data.instance.Score += addScore;
	}

	void AddRandomTile(int hitCount)
	{
		// The empty list is rebuilt from scratch on each call by scanning every tile for number 0.
		C_Game.instance.emptyTileList.Clear();
		foreach (Tile t in C_Game.instance.tileList)
		{
			if (t.GetNumber() == 0)
			{
				C_Game.instance.emptyTileList.Add(t);
			}
		}

		// The board counts as crowded with fewer than 15 empty tiles. Random.Range(0, 100) yields
		// 0 to 99, so "> 78" hits 21 values (21%), "> 60" hits 39, "> 50" hits 49 and "> 80" hits
		// 19. Example: crowded, hitCount 3 → AddTile(1) 39% and AddTile(2) 61%.
		if (C_Game.instance.emptyTileList.Count < 15)
		{
			random = UnityEngine.Random.Range(0, 100);

			if (hitCount == 2)
			{
				if (random > 78)
					C_Game.instance.AddTile(2);
				else
					C_Game.instance.AddTile(1);
			}
			if (hitCount == 3)
			{
				if (random > 60)
					C_Game.instance.AddTile(1);
				else
					C_Game.instance.AddTile(2);
			}
			if (hitCount == 4)
			{
				if (random > 50)
					C_Game.instance.AddTile(1);
				else
					C_Game.instance.AddTile(2);
			}
		}
		else
		{
			// On an open board each hit count rolls a 19% chance for the higher argument. hitCount
			// 2 picks 2 or 1, 3 picks 3 or 2, 4 picks 4 or 3; any other hit count adds nothing.
			random = UnityEngine.Random.Range(0, 100);

			if (hitCount == 2)
			{
				if (random > 80)
					C_Game.instance.AddTile(2);
				else
					C_Game.instance.AddTile(1);
			}
			if (hitCount == 3)
			{
				if (random > 80)
					C_Game.instance.AddTile(3);
				else
					C_Game.instance.AddTile(2);
			}
			if (hitCount == 4)
			{
				if (random > 80)
					C_Game.instance.AddTile(4);
				else
					C_Game.instance.AddTile(3);
			}
		}
	}

	/// <summary>
	/// The best score label is refreshed as well, since both labels are read fresh from C_Data.
	/// </summary>
	void UpdateScoreText()
	{
		score.text = C_Data.instance.Score.ToString();
		UpdateBestScoreText();
	}

	void UpdateBestScoreText()
	{
		bestScore.text = C_Data.instance.BestScore.ToString();
	}

	/// <summary>
	/// Shows one of the love popups chosen at random (the upper bound of Range is exclusive, so any
	/// index fits) with the camera background behind it. It starts that popup's Heart effect
	/// without waiting for it, then hides both after LOVE_POPUP_SHOW_TIME plus 0.5 s.
	/// </summary>
	public IEnumerator ShowLove()
	{
		if (showLove == false)
		{
			showLove = true;

			int random = UnityEngine.Random.Range(0, lovePopups.Length);

			lovePopups[random].SetActive(true); //Show Love Popup
			cameraBackground.SetActive(true);

			StartCoroutine(lovePopups[random].GetComponent<Heart>().StartEffect());

			yield return new WaitForSeconds(Value.LOVE_POPUP_SHOW_TIME + 0.5f);

			lovePopups[random].SetActive(false);
			cameraBackground.SetActive(false);

			showLove = false;
		}
	}

	public GUITexture Capture_Model;
	/// <summary>
	/// True from the camera tap until Capture has asked for the save, so repeated taps can't start
	/// overlapping captures.
	/// </summary>
	bool Shot_Taken = false;
	string Screen_Shot_File_Name;
	byte[] imageByte;
	/// <summary>
	/// Holds the captured screen until OnImageSaved destroys it.
	/// </summary>
	Texture2D tex;

	public void B_Camera()
	{
		if (Shot_Taken == false)
		{
			C_Sound.instance.PlayCamera();
			Shot_Taken = true;
			waitFor.SetActive(true);
			StartCoroutine(Capture());
		}
	}

	/// <summary>
	/// The camera background is hidden first. The coroutine then waits for the end of the frame,
	/// because ReadPixels must run after rendering has finished. The full screen is copied from the
	/// bottom-left corner into an RGB24 texture without mipmaps, uploaded with Apply and encoded as
	/// JPG.
	/// </summary>
	IEnumerator Capture()
	{
		cameraBackground.SetActive(false);
		yield return new WaitForEndOfFrame();
		waitFor.SetActive(false);

		int width = Screen.width;
		int height = Screen.height;

		tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		imageByte = tex.EncodeToJPG();

		// OnImageSaved is subscribed for this capture and unsubscribes itself when the result comes.
		UM_Camera.Instance.OnImageSaved += OnImageSaved;
		UM_Camera.Instance.SaveScreenshotToGallery();

		// Cleared as soon as the save is requested, before its result arrives.
		Shot_Taken = false;
	}

	/// <summary>
	/// Both outcomes destroy the captured texture. On success the confirmation shows during a
	/// 1-second scale tween to 1 and is hidden when the tween completes.
	/// </summary>
	void OnImageSaved(UM_ImageSaveResult result)
	{
		UM_Camera.Instance.OnImageSaved -= OnImageSaved;

		if (result.IsSucceeded)
		{
			DestroyImmediate(tex);
			saveSuccess.SetActive(true);
			saveSuccess.transform.DOScale(1, 1).OnComplete(() =>
			{
				saveSuccess.SetActive(false);
			});
		}
		else
		{
			DestroyImmediate(tex);
		}
	}

	/// <summary>
	/// Tracks whether the credit panel is open; B_Credit flips it on each press.
	/// </summary>
	bool openCredit;

	public void B_Credit()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			C_Sound.instance.PlayButton();

			buttonState = Enum.Button.Touch;

			if (openCredit == false)
			{
				openCredit = true;
				credit.SetActive(true);
			}
			else
			{
				openCredit = false;
				credit.SetActive(false);
			}

			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// timeScale is global and outlives scene loads, so it is reset to 1 in case the game was
	/// paused. Unlike B_GoToLobby, this leaves C_Data's InGame and Score as they are.
	/// </summary>
	public void B_Home()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			Time.timeScale = 1.0f;

			C_Sound.instance.PlayButton();

			C_Sound.instance.playHeart = false;

			C_Game.instance.ClearData();

			SceneManager.LoadScene("03. Lobby");

			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// Clears the in-game flag and the score before reloading the game scene, so the new round
	/// starts at 0.
	/// </summary>
	public void B_Again()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			Time.timeScale = 1.0f;

			C_Sound.instance.PlayButton();

			C_Data.instance.InGame = false;

			C_Data.instance.Score = 0;

			C_Game.instance.ClearData();

			SceneManager.LoadScene("04. Game");

			buttonState = Enum.Button.NotTouch;
		}
	}

	public void B_Resume()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			Time.timeScale = 1.0f;

			C_Sound.instance.PlayButton();

			alphaBackground.gameObject.SetActive(false);
			pausePopup.SetActive(false);

			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// The current score is copied into the pause popup. timeScale 0 freezes tweens and the
	/// scaled-time waits used by CheckSum until B_Resume sets it back to 1.
	/// </summary>
	public void B_Pause()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			pauseScoreText.text = C_Data.instance.Score.ToString();

			C_Sound.instance.PlayButton();

			alphaBackground.gameObject.SetActive(true);

			pausePopup.SetActive(true);
			Time.timeScale = 0.0f;

			buttonState = Enum.Button.NotTouch;
		}
	}
		
	/// <summary>
	/// The click sound plays before the guard, so it plays even when the toggle doesn't change.
	/// Each change flips the flag, negates the knob's x offset and moves its anchor to the other
	/// edge, matching InitMusicAndSoundToggle.
	/// </summary>
	public void B_Sound()
	{
		C_Sound.instance.PlayButton();

		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			if (C_Data.instance.Sound == true)
			{
				C_Data.instance.Sound = false;
				RectTransform soundRect = soundToggle.GetComponent<RectTransform>();
				soundToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_off;
				soundRect.anchoredPosition = new Vector2(-soundRect.anchoredPosition.x, soundRect.anchoredPosition.y);
				soundRect.anchorMax = new Vector2(0, 0.5f);
				soundRect.anchorMin = new Vector2(0, 0.5f);
			}
			else
			{
				C_Data.instance.Sound = true;
				RectTransform soundRect = soundToggle.GetComponent<RectTransform>();
				soundToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_on;
				soundRect.anchoredPosition = new Vector2(-soundRect.anchoredPosition.x, soundRect.anchoredPosition.y);
				soundRect.anchorMax = new Vector2(1, 0.5f);
				soundRect.anchorMin = new Vector2(1, 0.5f);
			}

			buttonState = Enum.Button.NotTouch;
		}
	}

	public void B_Music()
	{
		C_Sound.instance.PlayButton();

		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			if (C_Data.instance.Music == true)
			{
				C_Data.instance.Music = false;
				RectTransform musicRect = musicToggle.GetComponent<RectTransform>();
				musicToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_off;
				musicRect.anchoredPosition = new Vector2(-musicRect.anchoredPosition.x, musicRect.anchoredPosition.y);
				musicRect.anchorMax = new Vector2(0, 0.5f);
				musicRect.anchorMin = new Vector2(0, 0.5f);
			}
			else
			{
				C_Data.instance.Music = true;
				RectTransform musicRect = musicToggle.GetComponent<RectTransform>();
				musicToggle.GetComponent<Image>().sprite = UI_Image.instance.toggle_on;
				musicRect.anchoredPosition = new Vector2(-musicRect.anchoredPosition.x, musicRect.anchoredPosition.y);
				musicRect.anchorMax = new Vector2(1, 0.5f);
				musicRect.anchorMin = new Vector2(1, 0.5f);
			}

			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// Calls C_Game.Clear rather than ClearData, and sets GameOver and resets InGame and Score
	/// before the lobby loads; timeScale is not touched here.
	/// </summary>
	public void B_GoToLobby()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			C_Game.instance.Clear();

			C_Sound.instance.PlayButton();

			C_Sound.instance.playHeart = false;

			C_Game.instance.gameState = Enum.Game.GameOver;

			C_Data.instance.InGame = false;
			C_Data.instance.Score = 0;

			SceneManager.LoadScene("03. Lobby");
			
			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// Opens the leaderboard through C_GPGS; the guard is restored right after the call returns.
	/// </summary>
	public void B_LearderBoard()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			buttonState = Enum.Button.Touch;

			C_Sound.instance.PlayButton();

			C_GPGS.instance.ShowLeaderBoard();

			buttonState = Enum.Button.NotTouch;
		}
	}

	public void B_Acheiverment()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			C_Sound.instance.PlayButton();

			buttonState = Enum.Button.Touch;

			C_GPGS.instance.ShowAchievement();

			buttonState = Enum.Button.NotTouch;
		}
	}

	/// <summary>
	/// Opens an external page in the device browser.
	/// </summary>
	public void B_FACEBOOK()
	{
		if (buttonState == Enum.Button.NotTouch)
		{
			C_Sound.instance.PlayButton();

			buttonState = Enum.Button.Touch;

			Application.OpenURL("https://www.facebook.com/examplestudio/");

			buttonState = Enum.Button.NotTouch;
		}
	}

	public void B_CloseTutorial()
	{
		tutorial.SetActive(false);
	}

	/// <summary>
	/// Runs from the back-key prompt. If a game is still in progress (game controller present,
	/// current scene is Game, state not GameOver), the tile data is saved. Otherwise the in-game
	/// flag and score are reset. In both cases the application then quits.
	/// </summary>
	public void B_BACK_NO()
	{
		if (C_Game.instance != null && C_Data.instance.currentScene == Enum.Scene.Game && C_Game.instance.gameState != Enum.Game.GameOver)
		{
			C_Data.instance.SaveTileData();
		}
		else
		{
			C_Data.instance.InGame = false;
			C_Data.instance.Score = 0;
		}


		Application.Quit();
	}

	/// <summary>
	/// Closes the back-key prompt and returns to the game.
	/// </summary>
	public void B_BACK_YES()
	{
		BackKey.SetActive(false);
	}

}
