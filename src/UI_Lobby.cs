using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Lobby : MonoBehaviour
{
	public void B_Start()
	{
		C_Sound.instance.PlayButton();

		SceneManager.LoadScene("04. Game");
	}

	/// <summary>
	/// A rewarded video buys a name change (C_AD.RewardedVideoAdRewardedEvent).
	/// </summary>
	public void B_ChangeName()
	{
		C_Sound.instance.PlayButton();

		C_AD.instance.ShowRewardedVideo();
	}
}
