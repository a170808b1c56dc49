using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_InputName : MonoBehaviour
{
	public InputField inputField;

	/// <summary>
	/// Saves the typed name and opens the lobby; an empty name stays on the screen.
	/// </summary>
	public void B_OK()
	{
		C_Sound.instance.PlayButton();

		if (inputField.text.Length == 0)
			return;

		C_Data.instance.LoveName = inputField.text;
		C_Data.instance.InputName = true;

		SceneManager.LoadScene("03. Lobby");
	}
}
