/*
 * A persistent audio hub with two sources: soundSource for one-shot effects, gated by the Sound
 * setting, and musicSource, gated by Music. StopMusic only pauses and StartMusic resumes when a
 * clip is loaded. RealStopMusic drops the clip, so the next PlayMusic starts its track over.
 * Settings are read from C_Data at each play, so toggles take effect on the next sound.
 */
using System.Collections;
using UnityEngine;

public class C_Sound : MonoBehaviour
{
    public static C_Sound instance;

    public AudioClip button;
    public AudioClip success;
    public AudioClip fail;
    public AudioClip heart1;
    public AudioClip heart2;
    public AudioClip heart3;
    public AudioClip lobby;
    public AudioClip collision;
    public AudioClip kiss;
    public AudioClip cameraSound;
    public AudioClip keyboard;

    public AudioSource soundSource;
    public AudioSource musicSource;

    [System.NonSerialized]
    public bool playHeart; // 하트 소리를 한번만 플레이 하기 위해서

    private void Awake()
    {
        instance = this;

        // Kept across scene loads, so the instance set at boot serves every scene.
        DontDestroyOnLoad(this);
    }

    public void PlayButton()
    {
        PlaySound(button);
    }

    public void PlaySuccess()
    {
        PlaySound(success);
    }
    public void PlayFail()
    {
        PlaySound(fail);
    }
    public void PlayCollision()
    {
        PlaySound(collision);
    }

    public void PlayLobby()
    {
        PlayMusic(lobby);
    }

    public void PlayCamera()
    {
        PlaySound(cameraSound);
    }

    public void PlayKeyboard()
    {
        PlaySound(keyboard);
    }

    public void PlayKiss()
    {
        PlaySound(kiss);
    }

    /// <summary>
    /// Must be started with StartCoroutine. Calls made while playHeart is true do nothing. A roll
    /// of 67 to 99 plays heart1, 34 to 66 plays heart2, and 0 to 33 plays heart3, since the last
    /// test always passes. Each branch waits the clip's length plus 1 s before accepting another
    /// call.
    /// </summary>
    public IEnumerator PlayHeart()
    {
        //하트 소리를 안 플레이 했으면 한번하고
        if (!playHeart)
        {
            playHeart = true;

            int random = Random.Range(0, 100);

            if (random > 66)
            {
                PlaySound(heart1);
                PlayKiss();
                yield return new WaitForSeconds(heart1.length + 1f);
            }
            else if (random > 33)
            {
                PlaySound(heart2);
                PlayKiss();
                yield return new WaitForSeconds(heart2.length + 1f);
            }
            else if (random > -1)
            {
                PlaySound(heart3);
                PlayKiss();
                yield return new WaitForSeconds(heart3.length + 1f);
            }

            playHeart = false;
        }
    }

    private void PlaySound(AudioClip a)
    {
        if (C_Data.instance.Sound)
        {
            soundSource.PlayOneShot(a);
        }
    }
    private void PlayMusic(AudioClip a)
    {
        if (C_Data.instance.Music)
        {
            //만약 musicSource에 들어있는 곡과 다르다면 바꿔준다
            if (musicSource.clip != a)
            {
                musicSource.Stop();
                musicSource.clip = a;
                musicSource.Play();
            }
            //같다면 잠깐 멈췄던 곡을 다시 플레이한다
            else
            {
                StartMusic();
            }
        }
    }

    /// <summary>
    /// Clearing the clip makes StartMusic do nothing and makes PlayMusic treat any clip as new.
    /// </summary>
    public void RealStopMusic()
    {
        musicSource.Stop();
        musicSource.clip = null;
    }

    public void StopMusic()
    {
        musicSource.Pause();
    }

    public void StartMusic()
    {
        if (musicSource.clip != null)
        {
            musicSource.UnPause();
        }
    }
}
