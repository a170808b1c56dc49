/*
 * Boot scene: it initialises ads, the game service and purchases, loads the saved data, and then
 * opens the game scene to resume a board, the lobby if a name was entered, or name input
 * otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class C_Controller : MonoBehaviour
{
    private void Start()
    {
        C_AD.instance.InitAD();
        C_GPGS.instance.InitGameService();
        C_InApp.instance.InitInApp();

        C_Data.instance.LoadData();
        C_Data.instance.currentScene = Enum.Scene.Load;

        if (C_Data.instance.InGame)
        {
            SceneManager.LoadScene("04. Game");
        }
        else if (C_Data.instance.InputName)
        {
            SceneManager.LoadScene("03. Lobby");
        }
        else
        {
            SceneManager.LoadScene("02. InputName");
        }
    }
}
