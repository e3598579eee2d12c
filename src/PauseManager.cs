/*
 * Pause menu that shows the music and sound toggles, flips and persists those settings, and
 * resumes, restarts or leaves the game. Settings are stored as ints, with 1 meaning on and any
 * other value off. Each button list is updated as a group so every copy of a toggle shows the same
 * sprite.
 */
using DemoObserver;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PauseManager : MonoBehaviour
{
    public GameObject onPlayUI;
    public GameObject pauseUI;

    public List<Button> btnMusics;
    public List<Button> btnsounds;

    public Sprite musicOn;
    public Sprite musicOff;

    public Sprite soundOn;
    public Sprite soundOff;

    private int music;
    private int sound;
    void Start()
    {
        music = PlayerState.ins.GetMusic();
        sound = PlayerState.ins.GetSound();
        SetMusic(music);
        SetSound(sound);
    }

    public void SetMusic(int music)
    {
        if (music == 1)
        {
            foreach (var x in btnMusics)
            {
                x.GetComponent<Image>().sprite = musicOn;
            }
        }
        else
        {
            foreach (var x in btnMusics)
            {
                x.GetComponent<Image>().sprite = musicOff;
            }
        }
    }
    public void SetSound(int sound)
    {
        if (sound == 1)
        {
            foreach (var x in btnsounds)
            {
                x.GetComponent<Image>().sprite = soundOn;
            }
        }
        else
        {
            foreach (var x in btnsounds)
            {
                x.GetComponent<Image>().sprite = soundOff;
            }
        }
    }
    /// <summary>
    /// Toggles between 1 and 0, then updates the buttons, the live audio and the stored setting so
    /// all three agree.
    /// </summary>
    public void ChangeSound()
    {
        sound = sound == 1 ? 0 : 1;
        SetSound(sound);
        AudioManager.instance.SetSoundAudio(sound);
        PlayerState.ins.SetSound(sound);
    }
    public void ChangeMusic()
    {
        music = music == 1 ? 0 : 1;
        SetMusic(music);
        AudioManager.instance.SetMusic(music);
        PlayerState.ins.SetMusic(music);
    }

    public void Resume()
    {
        onPlayUI.SetActive(true);
        pauseUI.SetActive(false);
        Time.timeScale = 1f;
    }
    /// <summary>
    /// timeScale is restored before posting, since UIManager.OnPause leaves it at 0.
    /// </summary>
    public void Replay()
    {
        Time.timeScale = 1f;
        this.PostEvent(EventID.OnLoadNewGame);
    }
    public void BackMainMenu()
    {
        Time.timeScale = 1f;
        this.PostEvent(EventID.OnLoadMainMenu);
    }

}
