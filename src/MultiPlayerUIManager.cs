/*
 * Runs the two-player HUD. Each side starts with five health icons, each death event for a side
 * hides one icon, and losing the last icon ends the match with the opponent named the winner. The
 * class also shows the pause and win panels, resets everything on OnLoad2Player, and throttles
 * interstitial ads.
 */
using DemoObserver;
using UnityEngine;
using UnityEngine.UI;
public class MultiPlayerUIManager : MonoBehaviour
{
    public GameObject onPlayUI;

    public GameObject[] leftHealth;
    public GameObject[] rightHealth;
    public static MultiPlayerUIManager ins;

    public GameObject onWinUi;
    public GameObject onPauseUI;

    /// <summary>
    /// Remaining lives per side, kept in step with the visible icons in leftHealth and rightHealth;
    /// 5 is the full count.
    /// </summary>
    public int left = 5;
    public int right = 5;

    public Text textWin;
    private float lastTime;
    private float currentTime;
    private void Awake()
    {
        ins = this;
    }
    void Start()
    {
        this.RegisterListener(EventID.OnLoadMainMenu, (_) =>
        {
            OnLoadMainMenu();
        });
        this.RegisterListener(EventID.OnLoad2Player, (_) =>
        {
            OnLoad2P();
        });
        this.RegisterListener(EventID.OnLeftPlayerDied, (_) =>
        {
            OnLeftPDied();
        });
        this.RegisterListener(EventID.OnRightPlayerDied, (_) =>
        {
            OnRightDied();
        });
        lastTime = Time.time;
    }

    void OnLoadMainMenu()
    {
        Time.timeScale = 1f;
        onWinUi.SetActive(false);
        onPlayUI.SetActive(false);
        onPauseUI.SetActive(false);
    }
    void OnLoad2P()
    {
        left = 5;
        right = 5;
        foreach(var x in leftHealth)
        {
            x.SetActive(true);
        }
        foreach(var x in rightHealth)
        {
            x.SetActive(true);
        }
        onPlayUI.SetActive(true);
    }

    void OnLeftPDied()
    {
        // The icon for the current life is hidden before decrementing, so left 5 hides index 4 and
        // leaves 4 lives.
        leftHealth[left - 1].SetActive(false);
        left--;
        if(left <= 0)
        {
            GameOver(PlayerMode.Left);
        }
    }
    void OnRightDied()
    {
        rightHealth[right - 1].SetActive(false);
        right--;
        if (right <= 0)
        {
            GameOver(PlayerMode.Right);
        }
    }

    void GameOver(PlayerMode mode)
    {
        if (mode == PlayerMode.Left)
        {
            // The left player running out of lives means the right side, shown as Player 2, wins.
            textWin.text = "Player 2 Win";
            onWinUi.SetActive(true);
        }
        else
        {
            textWin.text = "Player 1 Win";
            onWinUi.SetActive(true);
        }
        this.PostEvent(EventID.OnWin2Player);
        // The counter is shared through PlayerState; an interstitial shows on counts 1, 4, 7 and
        // so on.
        PlayerState.showFullCount++;
        if (PlayerState.showFullCount % 3 == 1)
        {
            ManagerAds.Ins.ShowInterstitial(null);
        }
    }
    public void AddHealth(PlayerMode mode)
    {
        if (mode == PlayerMode.Left)
        {
            // Capped at five. Incrementing first and then showing left - 1 re-enables the icon
            // hidden last; for example, 3 becomes 4 and index 3 reappears.
            if (left < 5)
            {
                left++;
                leftHealth[left - 1].SetActive(true);
            }
        }
        else
        {
            if (right < 5)
            {
                right++;
                rightHealth[right - 1].SetActive(true);
            }
        }
    }

    public void RePlay()
    {
        onWinUi.SetActive(false);
        onPauseUI.SetActive(false);
        this.PostEvent(EventID.OnLoad2Player);
    }

    public void Pause()
    {
        currentTime = Time.time;
        // An interstitial shows at most once per 12 seconds of Time.time, which is scaled time, so
        // paused stretches do not count.
        if(currentTime - lastTime >= 12)
        {
            ManagerAds.Ins.ShowInterstitial(null);
            lastTime = currentTime;
        }
        Time.timeScale = 0;
        onPauseUI.SetActive(true);
    }

    public void Resume()
    {
        Time.timeScale = 1;
        onPauseUI.SetActive(false);
    }

}
