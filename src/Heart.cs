using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each love popup: the popup pops in and its light fades in, stays until LOVE_POPUP_SHOW_TIME,
/// then fades out, so the effect ends as UI_Game.ShowLove hides the popup at LOVE_POPUP_SHOW_TIME + 0.5 s.
/// </summary>
public class Heart : MonoBehaviour
{
    public Image light;

    public IEnumerator StartEffect()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(1, Value.LIGHT_FADE_TIME).SetEase(Ease.OutBack);

        light.color = new Color(1, 1, 1, 0);
        light.DOFade(1, Value.LIGHT_FADE_TIME);

        yield return new WaitForSeconds(Value.LOVE_POPUP_SHOW_TIME);

        light.DOFade(0, Value.LIGHT_FADE_TIME);
    }
}
