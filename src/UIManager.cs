/*
 * Drives the single-player HUD and screen switching. It keeps the score, the persisted coin total
 * and the coins earned this run, reacts to enemy deaths, player death, new game, menu and
 * two-player events, and sells power-ups for coins. Player death shows the lose screen after a
 * one-second delay and posts OnLose. Interstitial ads are throttled through lastTime, which both
 * death and pause share.
 */
using DemoObserver;
using UnityEngine;
using UnityEngine.UI;
public class UIManager : MonoBehaviour
{
    public static UIManager ins;
    public Text scoreText;
    public Text coinScore;
    private int score;


    public GameObject loseUI;

    public GameObject pauseUI;
    public GameObject onPlayUI;
    public GameObject mainMenuUI;

    private int playerShotCount;
    private int playerShotHitCount;

    public GameObject fly_Text;

    [HideInInspector]
    public int player_Coin;
    /// <summary>
    /// Coins earned in the current run, read by LoseManager on loss; purchases do not lower it.
    /// </summary>
    [HideInInspector]
    public int coinInGame;

    private float lastTime;
    private float currentTime;
    private void Awake()
    {
        ins = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        scoreText.text = score + "";
        this.RegisterListener(EventID.OnEnemyDead, (param) =>
        {
            OnEnemyDead();
        });
        this.RegisterListener(EventID.OnPlayerDead, (param) =>
        {
            OnPlayerDead();
        });
        this.RegisterListener(EventID.OnLoadNewGame, (param) =>
        {
            OnLoadNewGame();
        });
        this.RegisterListener(EventID.OnLoadMainMenu, (param) =>
        {
            OnLoadMenu();
        });
        this.RegisterListener(EventID.OnLoad2Player, (_) =>
        {
            OnLoad2P();
        });

        player_Coin = PlayerState.ins.GetCoin();

        coinScore.text = player_Coin.ToString();
        lastTime = Time.time;
    }

    void OnLoad2P()
    {
        loseUI.SetActive(false);
        pauseUI.SetActive(false);
        onPlayUI.SetActive(false);
        mainMenuUI.SetActive(false);
    }
    /// <summary>
    /// Earned coins raise both the run total and the persisted total, while SetCoinUsingItem
    /// changes only the persisted total.
    /// </summary>
    public void SetCoinText(int value)
    {
        fly_Text.SetActive(true);
        fly_Text.GetComponent<Fly>().Play(value);
        coinInGame += value;
        player_Coin += value;
        PlayerState.ins.SetCoin(player_Coin);

        coinScore.text = player_Coin + "";
    }
    public void SetCoinUsingItem(int value)
    {
        fly_Text.SetActive(true);
        fly_Text.GetComponent<Fly>().Play(value);
        player_Coin += value;
        PlayerState.ins.SetCoin(player_Coin);

        coinScore.text = player_Coin + "";
    }

    void OnEnemyDead()
    {
        score++;
        scoreText.text = score + "";



    }
    void OnPlayerDead()
    {
        // Shows the lose screen one second after the death event; OnLoadNewGame and OnLoadMenu
        // cancel it if it is still pending.
        Invoke("PlayerDead", 1f);
    }

    void PlayerDead()
    {
        currentTime = Time.time;
        if(currentTime - lastTime >= 12)
        {
            ManagerAds.Ins.ShowInterstitial(null);
            lastTime = currentTime;
        }
        // Active power-ups are cleared on death so they do not carry into the next run.
        PlayerState.isThreePow = false;
        PlayerState.isExp = false;
        PlayerState.isXuyen = false;
        loseUI.SetActive(true);
        onPlayUI.SetActive(false);

        // LoseManager handles this event and reads coinInGame from here, which stays unchanged
        // until the next new game or menu load.
        this.PostEvent(EventID.OnLose);
    }
    public void OnPause()
    {
        currentTime = Time.time;
        if (currentTime - lastTime >= 12)
        {
            ManagerAds.Ins.ShowInterstitial(null);
            lastTime = currentTime;
        }
        Time.timeScale = 0;
        onPlayUI.SetActive(false);
        pauseUI.SetActive(true);
    }

    void OnLoadNewGame()
    {
        // Cancels a lose screen still pending from a death within the last second.
        CancelInvoke("PlayerDead");
        onPlayUI.SetActive(true);
        pauseUI.SetActive(false);
        loseUI.SetActive(false);
        mainMenuUI.SetActive(false);
        score = 0;
        scoreText.text = score + "";
        coinInGame = 0;
        // Reloaded from PlayerState, since other screens such as the menu may have changed the
        // stored coins.
        player_Coin = PlayerState.ins.GetCoin();  
        coinScore.text = player_Coin + "";

    }
    void OnLoadMenu()
    {
        CancelInvoke("PlayerDead");
        mainMenuUI.SetActive(true);
        loseUI.SetActive(false);
        onPlayUI.SetActive(false);
        pauseUI.SetActive(false);
        coinInGame = 0;
        player_Coin = PlayerState.ins.GetCoin();
    }

    public void ThreePow()
    {
        // Each power-up costs coins (20 here, 25 for ExpShoot) and is bought only if affordable.
        // The three flags are exclusive, so buying one clears the others.
        if (player_Coin >= 20)
        {
            SetCoinUsingItem(-20);
            PlayerController.instance.PlayEffect(0);
            PlayerState.isThreePow = true;
            PlayerState.isExp = false;
            PlayerState.isXuyen = false;
        }
    }
    public void ExpShoot()
    {
        if(player_Coin >= 25)
        {
            SetCoinUsingItem(-25);
            PlayerController.instance.PlayEffect(1);
            PlayerState.isThreePow = false;
            PlayerState.isExp = true;
            PlayerState.isXuyen = false;
        }
    }
    public void XuyenShoot()
    {
        if (player_Coin >= 20)
        {
            SetCoinUsingItem(-20);
            PlayerController.instance.PlayEffect(2);
            PlayerState.isThreePow = false;
            PlayerState.isExp = false;
            PlayerState.isXuyen = true;
        }
    }
    public void ButtonClick()
    {
        AudioManager.instance.PlayAudio(AudioType.ButtonClick);
    }

}
