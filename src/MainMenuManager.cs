/*
 * Main menu screen that shows the persisted coin, best score, apple and headshot totals and routes
 * menu buttons to game events. Values are read from PlayerState at start and again on each
 * OnLoadMainMenu, since play changes them in between. The static ins gives other code access to
 * SetCoinText.
 */
using DemoObserver;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public Text coinText;
    public Text bestScoreText;
    public Text appleText;
    public Text headShotText;
    private int coin;
    private int bestScore;
    private int apple;
    private int headShot;
    public GameObject shopView;

    public GameObject btnGame;
    public static MainMenuManager ins;

    public GameObject fly_Text;
    private void Awake()
    {
        ins = this;
    }

    void Start()
    {
        coin = PlayerState.ins.GetCoin();
        bestScore = PlayerState.ins.GetBestScore();
        apple = PlayerState.ins.GetApple();
        headShot = PlayerState.ins.GetHeadShot();
        coinText.text = coin + "";
        bestScoreText.text = bestScore + "";
        appleText.text = apple + "";
        headShotText.text = headShot + "";

        this.RegisterListener(EventID.OnLoadMainMenu, (_) =>
        {
            LoadMainMenu();
        });
    }

    public void SetCoinText(int value)
    {
        // Adds a delta to the cached total and persists it; for example, 100 coins plus 50 stores
        // 150, and a negative value subtracts.
        coin += value;
        coinText.text = coin + "";
        PlayerState.ins.SetCoin(coin);
    }

    /// <summary>
    /// Only updates the display; nothing is stored.
    /// </summary>
    public void SetAppleText(int value)
    {
        appleText.text = value + "";
    }
    public void SetHeadShotText(int value)
    {
        headShotText.text = value + "";
    }

    void LoadMainMenu()
    {
        coin = PlayerState.ins.GetCoin();
        bestScore = PlayerState.ins.GetBestScore();
        apple = PlayerState.ins.GetApple();
        headShot = PlayerState.ins.GetHeadShot();
        coinText.text = coin + "";
        bestScoreText.text = bestScore + "";
        appleText.text = apple + "";
        headShotText.text = headShot + "";
    }
    public void PlayerOne()
    {
        this.PostEvent(EventID.OnLoadNewGame);
    }
    public void PlayerMulti()
    {
        this.PostEvent(EventID.OnLoad2Player);
    }

    /// <summary>
    /// The shop view and the play buttons are shown alternately, and CloseShopView reverses this.
    /// </summary>
    public void Shop()
    {
        this.PostEvent(EventID.ShowShop);
        shopView.SetActive(true);
        btnGame.SetActive(false);
    }
    public void CloseShopView()
    {
        this.PostEvent(EventID.CloseShop);
        shopView.SetActive(false);
        btnGame.SetActive(true);
    }

    public void AddCoin()
    {
        
        // Adds 500000 coins through the same persisted path.
        SetCoinText(500000);
    }
}
