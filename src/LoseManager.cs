/*
 * Tracks per-run statistics from game events and fills the lose screen with them. Counters rise on
 * enemy deaths, shots, hits, headshots and apple hits, and OnLoadNewGame clears them together with
 * PlayerState's combo counters. OnLose rolls a random coin multiplier, reads the run's coins from
 * UIManager, updates the stored best score and writes all the texts; a rewarded video can then pay
 * out the multiplier. The leaderboard button logs in and submits the best score.
 */
using DemoObserver;
using UnityEngine;
using UnityEngine.UI;

public class LoseManager : MonoBehaviour
{
    private int headShotCount = 0;
    private int shotCount = 0;
    private int hitCount = 0;
    private int appleCount = 0;
    private int enemyDeadCount = 0;
    private int bestScore;
    public Text scoreText;
    public Text headShotText;
    public Text totalShotText;
    public Text hitCountText;
    public Text appleCountText;
    public Text bestScoreText;
    public Text rewardBonus;
    public Text coinText;

    public GameObject videoReward;
    public GameObject btnHasReward;
    public GameObject btnNoHasReward;

    public int coinInGame;
    private int bonus;
    private int lastBestScore;
    private const string ISLOGIN = "Login Leaderboard";
    public GameObject bestAnim;
    void Start()
    {
        this.RegisterListener(EventID.OnEnemyDead, (param) =>
        {
            OnEnemyDead();
        });
        this.RegisterListener(EventID.OnPlayerShoot, (param) =>
        {
            OnPlayerShoot();
        });
        this.RegisterListener(EventID.OnHeadShot, (param) =>
        {
            OnHeadShot();
        });
        this.RegisterListener(EventID.OnBulletHit, (param) =>
        {
            OnBulletHit();
        });
        this.RegisterListener(EventID.OnHitApple, (param) =>
        {
            OnHitApple();
        });
        this.RegisterListener(EventID.OnLose, (param) =>
        {
            OnLose();
        });
        this.RegisterListener(EventID.OnLoadNewGame, (param) =>
        {
            OnLoadNewGame();
        });
        // Read once at start; later runs compare against this cached value, which OnLose keeps in
        // step with PlayerState.
        bestScore = PlayerState.ins.GetBestScore();
        lastBestScore = bestScore;


    }

    void Update()
    {

    }

    void OnEnemyDead()
    {
        enemyDeadCount++;

    }

    void OnPlayerShoot()
    {
        shotCount++;
    }
 
    private void OnBulletHit()
    {
        hitCount++;
    }

    /// <summary>
    /// Apples are counted twice: the persistent total in PlayerState and this run's count for the
    /// lose screen.
    /// </summary>
    private void OnHitApple()
    {
        int apple = PlayerState.ins.GetApple();
        apple++;
        PlayerState.ins.SetApple(apple);
        appleCount++;
    }
    private void OnHeadShot()
    {
        headShotCount++;
        // Headshots likewise go to a persistent total as well as to the per-run counter.
        PlayerState.ins.AddHeadShot(1);
    }


    private void OnLoadNewGame()
    {
        PlayerState.hit_Combo = 0;
        PlayerState.head_Combo = 0;
        enemyDeadCount = 0;
        shotCount = 0;
        hitCount = 0;
        appleCount = 0;
        headShotCount = 0;


    }
    void OnLose()
    {
        // RewardBonus runs first so that bonus and the reward buttons are set before the texts are
        // filled. coinInGame is then copied from UIManager, which accumulates coins during the
        // run.
        RewardBonus();
        coinInGame = UIManager.ins.coinInGame;
        // The comparison is strictly greater, so matching the best score does not count as a new
        // best or play the animation.
        if (enemyDeadCount > bestScore)
        {
            bestAnim.SetActive(true);
            bestAnim.GetComponent<Animator>().SetTrigger("Best");
            lastBestScore = bestScore;
            bestScore = enemyDeadCount;
            PlayerState.ins.SetBestScore(bestScore);
  
        }
        else
        {
            bestAnim.SetActive(false);
        }
        
        scoreText.text = "Score: " + enemyDeadCount;
        coinText.text = "x" + coinInGame;
        headShotText.text = "x" + headShotCount;
        appleCountText.text = "x" + appleCount;
        hitCountText.text = "x" + hitCount;
        totalShotText.text = "x" + shotCount;
        bestScoreText.text = "Best:" + bestScore;
    }
    void RewardBonus()
    {
        // Random.value picks the multiplier: up to 0.4 gives no reward (40%), up to 0.7 gives x2
        // (30%), up to 0.9 gives x3 (20%), and below 1 gives x4 (about 10%).
        float rd = Random.value;
        bonus = 1;
        if (rd <= 0.4)
        {
            btnNoHasReward.SetActive(true);
            btnHasReward.SetActive(false);
            videoReward.SetActive(false);
        }
        else if(rd <= 0.7)
        {
            btnNoHasReward.SetActive(false);
            btnHasReward.SetActive(true);
            videoReward.SetActive(true);
            bonus = 2;
            rewardBonus.text = "x2";
        }
        else if (rd <= 0.9)
        {
            btnNoHasReward.SetActive(false);
            btnHasReward.SetActive(true);
            videoReward.SetActive(true);
            bonus = 3;
            rewardBonus.text = "x3";
        }
        else if(rd < 1)
        {
            btnNoHasReward.SetActive(false);
            btnHasReward.SetActive(true);
            videoReward.SetActive(true);
            bonus = 4;
            rewardBonus.text = "x4";
        }
    }

    public void RewardVideo()
    {
        ManagerAds.Ins.ShowRewardedVideo(CompleteVideo);
    }

    /// <summary>
    /// A watched video pays the run's coins bonus - 1 more times and hides its button, so it pays
    /// once.
    /// </summary>
    void CompleteVideo(bool isComplete)
    {
        if (isComplete)
        {
            // With 10 coins and bonus 3, 20 more coins are added through UIManager.SetCoinText and
            // the text shows x30.
            UIManager.ins.SetCoinText(coinInGame * (bonus - 1));
            coinText.text = "x" + coinInGame * bonus;
            videoReward.SetActive(false);
        }
    }
    public void NewGame()
    {
        Time.timeScale = 1f;
        this.PostEvent(EventID.OnLoadNewGame);
    }
    public void BackHome()
    {
        this.PostEvent(EventID.OnLoadMainMenu);
    }
    public void Rate()
    {
        ManagerAds.Ins.RateApp();
    }
    public void LeaderBoard()
    {
        GameServices.Instance.LogIn(CompleteLogIn);
    }

    /// <summary>
    /// On success the login is remembered in PlayerPrefs as 1, the best score is submitted and the
    /// leaderboard UI opens; a failed login does nothing.
    /// </summary>
    void CompleteLogIn(bool success)
    {
        if (success)
        {
            PlayerPrefs.SetInt(ISLOGIN, 1);
            GameServices.Instance.SubmitScore(bestScore, LeaderboardNames.leaderboard_top_solo_player, null);
            GameServices.Instance.ShowLeaderboadsUI();
        }
    }
}
