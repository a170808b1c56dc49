/*
 * Runs the game board. Start launches InitTile, which collects the Tile children into tileList and
 * either replays a saved board or places seven 2s on distinct random cells for which CheckGameOver
 * is false. AddTile drops 2s or 4s into cells from emptyTileList and undoes any placement that
 * makes CheckGameOver true. CheckGameOver asks each empty tile to cast rays and test itself. The
 * GameOver coroutine submits the best score, marks the empty tiles, resets the score, clears
 * InGame and shows the popup, whose buttons fade in before an interstitial. gameState is shared
 * with C_Data's pause save.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_Game : MonoBehaviour
{
    public static C_Game instance;

    public GameObject tiles;

    /// <summary>
    /// Filled once by InitTile in child order. The positions here are the indices that randomList
    /// draws from.
    /// </summary>
    public List<Tile> tileList = new List<Tile>();
    /// <summary>
    /// Scratch list shared between AddTile, whose caller fills it, and CheckNumberGameOver, which
    /// clears and refills it.
    /// </summary>
    public List<Tile> emptyTileList = new List<Tile>();

    /// <summary>
    /// Read by C_Data on pause and written by InitTile, LoadTileData and GameOver.
    /// </summary>
    public Enum.Game gameState;

    int tileCount;

    public Coroutine gameOverCoroutine;

    /// <summary>
    /// Working state for the current AddTile run, reset at the start of each call.
    /// CheckNumberGameOver declares locals with the same names.
    /// </summary>
    int count;
    int emptyTileLength;
    int countGameOverCount;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Set before InitTile starts: InitTile sets ShowEffect first and keeps it during its waits,
        // so the state ends as InitTile leaves it.
        gameState = Enum.Game.Gaming;

        StartCoroutine(InitTile());

        // Stops the music and drops its clip, so a later StartMusic after an interstitial stays
        // silent until PlayMusic runs.
        C_Sound.instance.RealStopMusic();

        if (C_Data.instance.NoAds)
        {
            C_AD.instance.HideBanner();
        }
        else
        {
            C_AD.instance.ShowBanner();
        }

        if (!C_Data.instance.NoAds)
        {
            Percent.CrossMarketingManager.showAds();
        }

        C_Data.instance.currentScene = Enum.Scene.Game;
    }
    private IEnumerator InitTile()
    {
        gameState = Enum.Game.ShowEffect;

        // Filled with -1, so no tile reads as already chosen by IndexOf before it is drawn.
        int[] randomList = new int[7] { -1, -1, -1, -1, -1, -1, -1 };

        //무조건 한번은 초기화
        foreach (Transform t in tiles.transform)
        {
            // Every child must carry a Tile. Each tile is emptied first, so both the load and the
            // draw start from a blank board.
            Tile tile = t.gameObject.GetComponent<Tile>();
            tile.SetNumber(0, true);
            tileList.Add(tile);
        }

        //게임을 이어하는거라면
        if (C_Data.instance.InGame)
        {
            // LoadTileData runs as its own coroutine and this one carries on at once. The tutorial
            // check below therefore runs before the board is restored, and LoadTileData sets
            // Gaming when it finishes.
            StartCoroutine(C_Data.instance.LoadTileData());
        }
        else
        {
            //중복이 없게 번호 뽑기
            int tempCount = 0;
            while (true)
            {
                // The integer Random.Range excludes its upper bound, giving 0 to MAX_TILE - 1. The
                // loop ends after seven distinct indices, so it needs MAX_TILE to be at least 7
                // and no larger than tileList.Count.
                int number = Random.Range(0, Value.MAX_TILE);
                if (tileList[number].GetNumber() == 0 && System.Array.IndexOf(randomList, number) == -1)
                {
                    randomList[tempCount] = number;
                    tempCount++;
                }

                if (tempCount == 7)
                {
                    break;
                }
            }

            // A trial placement: put down seven 2s and test them. If the result is game over, draw
            // a new set and try again. Otherwise wipe the board and leave, and the animated
            // placement happens below.
            while (true)
            {
                for (int j = 0; j < 7; j++)
                {
                    tileList[randomList[j]].SetNumber(2, true);
                }

                if (CheckGameOver())
                {
                    foreach (Tile t in tileList)
                    {
                        t.SetNumber(0, true);
                    }

                    // randomList is not reset to -1 here, so IndexOf rejects the previous set's
                    // indices and the new set shares no cell with the failed one.
                    tempCount = 0;
                    while (true)
                    {
                        int number = Random.Range(0, Value.MAX_TILE);
                        if (tileList[number].GetNumber() == 0 && System.Array.IndexOf(randomList, number) == -1)
                        {
                            randomList[tempCount] = number;
                            tempCount++;
                        }

                        if (tempCount == 7)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    foreach (Tile t in tileList)
                    {
                        t.SetNumber(0, true);
                    }

                    break;
                }
            }

            // Sorted so the tiles appear in index order, one every 0.1 s, for 0.7 s in total.
            System.Array.Sort(randomList);

            for (int i = 0; i < 7; i++)
            {
                tileList[randomList[i]].SetNumber(2, true);
                yield return new WaitForSeconds(0.1f);
            }

            gameState = Enum.Game.Gaming;
        }

        // The tutorial is shown on both paths while the best score is under 1000.
        if (C_Data.instance.BestScore < 1000)
        {
            UI_Game.instance.tutorial.SetActive(true);
        }
    }

    public void Clear()
    {
        foreach (Tile t in tileList)
        {
            // Passes false where every other call here passes true.
            t.SetNumber(0, false);
        }
    }

    //number 만큼 타일 추가 생성 //약 5프로 4, 나머지 2
    public void AddTile(int number)
    {
        // Counts the tiles actually placed in this call.
        count = 0;

        // Callers must fill emptyTileList beforehand; the loop removes a cell from it each time a
        // tile is placed or undone.
        emptyTileLength = emptyTileList.Count;

        countGameOverCount = 0;

        // Each pass takes a random remaining cell and tries a 2 or a 4 there. A placement that
        // causes game over is undone and the cell dropped.
        while (true)
        {
            //전부 겜오버라면
            if (emptyTileLength == countGameOverCount)
            {
                //또 돌아야 하니까 초기화 해주고
                countGameOverCount = 0;

                if (CheckNumberGameOver(2))
                {
                    break;
                }

                if (CheckNumberGameOver(4))
                {
                    break;
                }

                //그래도 아무런 타일을 못 얻었으면 + 기존에 비워진 타일이 존재했다면
                //남은 빈타일 중 하나에 2를 한번 더 줘본다
                emptyTileList.Clear();
                foreach (Tile t in tileList)
                {
                    if (t.GetNumber() == 0)
                    {
                        emptyTileList.Add(t);
                    }
                }

                if (emptyTileList.Count != 0)
                {
                    emptyTileList[Random.Range(0, emptyTileList.Count)].SetNumber(2, false);
                }

                break;
            }

            int i = Random.Range(0, emptyTileList.Count);
            // per runs from 0 to 99. Values 0 to 5, six in a hundred, give a 4, and the rest give
            // a 2.
            int per = Random.Range(0, 100);

            //숫자 2나 4 삽입

            if (per > 5)
            {
                emptyTileList[i].SetNumber(2, true);
            }
            else
            {
                emptyTileList[i].SetNumber(4, true);
            }

            if (CheckGameOver())
            {
                emptyTileList[i].SetNumber(0, true);
                emptyTileList.Remove(emptyTileList[i]);

                countGameOverCount++;

                //하나의 타일이라도 추가한 후다
                if (count > 0)
                {
                    break;
                }

                continue;
            }

            emptyTileList.Remove(emptyTileList[i]);

            count++;

            // Stops when the requested number is placed or no cells remain. For example, a request
            // for 2 with five empty cells places two tiles if none fail.
            if (count == number || emptyTileList.Count == 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Tries the number on empty cells in random order and keeps the first one that leaves
    /// CheckGameOver false, returning true. If none works, it returns false with every tried cell
    /// reset to 0.
    /// </summary>
    private bool CheckNumberGameOver(int number)
    {
        emptyTileList.Clear();

        foreach (Tile tile in tileList)
        {
            if (tile.GetNumber() == 0)
            {
                emptyTileList.Add(tile);
            }
        }

        int emptyTileLength = emptyTileList.Count;

        int countGameOverCount = 0;

        while (true)
        {
            if (emptyTileLength == countGameOverCount)
            {
                return false;
            }

            int i = Random.Range(0, emptyTileList.Count);
            Tile temp = emptyTileList[i];
            emptyTileList.Remove(temp);

            temp.SetNumber(number, true);

            if (CheckGameOver())
            {
                countGameOverCount++;
                temp.SetNumber(0, true);
                continue;
            }

            return true;
        }
    }


    public int GetZeroTileCount()
    {
        int count = 0;

        foreach (Tile t in tileList)
        {
            if (t.GetNumber() == 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns false at the first empty tile whose CheckTile passes after ShootRay, so a full board
    /// returns true. Each tested tile's ray data is cleared before the method moves on or returns.
    /// </summary>
    public bool CheckGameOver()
    {
        foreach (Tile t in tileList)
        {
            if (t.GetNumber() == 0)
            {
                t.ShootRay(true, false);

                if (t.CheckTile())
                {
                    t.ClearTileRayData();
                    return false;
                }

                t.ClearTileRayData();
            }
        }

        return true;
    }

    public IEnumerator GameOver()
    {
        C_GPGS.instance.UpdateLeaderBoard(C_Data.instance.BestScore);

        yield return new WaitForSeconds(0.4f);

        //남은 빈타일들 다른 스프라이트로 바꾸기
        List<Tile> emptyTileList = new List<Tile>();

        foreach (Tile tile in tileList)
        {
            if (tile.GetNumber() == 0)
            {
                emptyTileList.Add(tile);
            }
        }

        foreach (Tile tile in emptyTileList)
        {
            tile.ChangeSpriteForGameOver();
            yield return new WaitForSeconds(0.1f);
        }

        // Filled before ClearData sets the score to 0.
        UI_Game.instance.gameOverScoreText.text = C_Data.instance.Score.ToString();
        UI_Game.instance.gameOverBestScoreText.text = C_Data.instance.BestScore.ToString();

        ClearData();

        // Set before the popup so a pause from here on does not save this board for resume, and the
        // next launch does not reopen a board saved at an earlier pause.
        gameState = Enum.Game.GameOver;
        C_Data.instance.InGame = false;

        // This pause, followed by the popup and GameOverEffect, shapes the timing of the end
        // screen.
        yield return new WaitForSeconds(0.5f);

        UI_Game.instance.alphaBackground.gameObject.SetActive(true);

        UI_Game.instance.gameOverPopup.SetActive(true);

        StartCoroutine(GameOverEffect());
    }

    /// <summary>
    /// Each button is enabled only when its image finishes fading, so none can be pressed mid-fade.
    /// The interstitial waits for the home text fade and is skipped under NoAds.
    /// </summary>
    private IEnumerator GameOverEffect()
    {
        yield return new WaitForSeconds(2f);

        //그리고 보여줌
        UI_Game.instance.like.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f).OnComplete(() =>
        {
            UI_Game.instance.like.GetComponent<UnityEngine.UI.Button>().enabled = true;
        });
        UI_Game.instance.rank.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f).OnComplete(() =>
        {
            UI_Game.instance.rank.GetComponent<UnityEngine.UI.Button>().enabled = true;
        });
        UI_Game.instance.rate.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f).OnComplete(() =>
        {
            UI_Game.instance.rate.GetComponent<UnityEngine.UI.Button>().enabled = true;
        });
        UI_Game.instance.home.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f).OnComplete(() =>
        {
            UI_Game.instance.home.GetComponent<UnityEngine.UI.Button>().enabled = true;
        });
        UI_Game.instance.homeEmpty.DOFade(1f, 1f);
        UI_Game.instance.homeBackground.DOFade(1f, 1f);
        UI_Game.instance.homeText.DOFade(1f, 1f).OnComplete(() =>
        {
            if (!C_Data.instance.NoAds)
            {
                C_AD.instance.ShowInterstitialAd();
            }
        });
    }

    /// <summary>
    /// Setting Score to 0 goes through the setter, which saves it and leaves BestScore untouched.
    /// </summary>
    public void ClearData()
    {
        foreach (Tile tile in instance.tileList)
        {
            tile.ClearTileRayData();
        }

        C_Data.instance.Score = 0;
    }
}
