/*
 * Creates and removes player objects in response to dispatcher events. Single-player loads place
 * one player at playerPosition. Two-player loads spawn left and right players near the screen
 * edges, each with five lives. A death costs a life, destroys the body after 3 seconds and
 * respawns it after 3 seconds while lives remain. Shop events pause and resume the single player's
 * controller.
 */
using UnityEngine;
using DemoObserver;

public class GameController : MonoBehaviour {

	public static GameController ins;
	private GameObject player;
	private GameObject leftPlayer;
	private GameObject rightPlayer;

	public GameObject playerPrefab;
	public GameObject leftPlayerPre;
	public GameObject rightPlayerPre;
	public GameObject energyShield;
	public Vector2 playerPosition;
	public LineRenderer line;
	public GameObject image1, image2;
	/// <summary>
	/// Remaining lives per side. They are reset to 5 by OnLoad2PlayerGame and capped at 5 by
	/// AddHealth.
	/// </summary>
	private int leftPlayerHealth = 5;
	private int rightPlayerHealth = 5;

	void Awake ()
	{ 
		ins = this;
		// Picks up a Player-tagged object already in the scene, if any, so the first load replaces
		// it instead of duplicating it.
		player = GameObject.FindGameObjectWithTag("Player");
	}

	private Vector2 camSize;

	void Start()
	{
		// Spawn positions are offset inward from ±camSize. With camSize (20,10), the left player
		// appears at x=-13, the right at x=13, and both at a y between -3.5 and 3.5.
		camSize = Resolution.screenInWorldPoint;
		// Each handler ignores the event parameter.
		this.RegisterListener(EventID.OnLoadNewGame,(param)=>OnLoadNewGame());
		this.RegisterListener(EventID.OnLoadMainMenu, (param) => OnLoadMainMenu());
		this.RegisterListener(EventID.OnLeftPlayerDied, (param) => OnLeftPlayerDied());
		this.RegisterListener(EventID.OnRightPlayerDied,(param) => OnRightPlayerDied());
		this.RegisterListener(EventID.OnLoad2Player,(param) => OnLoad2PlayerGame());
		this.RegisterListener(EventID.ShowShop,(param) => {
			if(player != null)
				player.GetComponent<PlayerController>().enabled = false;
		});
		this.RegisterListener(EventID.CloseShop,(param)=>{
			if(player != null)
				player.GetComponent<PlayerController>().enabled = true;
		});
	}

	void OnLoadMainMenu()
	{
		// Pending respawns are cancelled first so that a dead two-player character cannot reappear
		// on the menu.
		CancelInvoke("SpawnLeftPlayer");
		CancelInvoke("SpawnRightPlayer");
		if(rightPlayer!=null)
			Destroy(rightPlayer);
		if(leftPlayer != null)
			Destroy(leftPlayer);
		if(player != null)
			Destroy(player);
		var playerObj = Instantiate(playerPrefab, playerPosition,Quaternion.identity);
		playerObj.GetComponent<PlayerController>().SetObjectTip(line,image1,image2);
		player = playerObj;
	}

	/// <summary>
	/// Unlike the menu and two-player loads, this leaves any left or right players and their
	/// pending respawns in place.
	/// </summary>
	public void OnLoadNewGame()
	{
		if(player != null)
			Destroy(player);
			
		var playerObj = Instantiate(playerPrefab, playerPosition,Quaternion.identity);
		playerObj.GetComponent<PlayerController>().SetObjectTip(line,image1,image2);
		player = playerObj;
	}

	public void OnLoad2PlayerGame()
	{
		leftPlayerHealth = 5;
		rightPlayerHealth = 5;
		// Pending respawns are cleared before spawning, otherwise a scheduled spawn would add a
		// third player.
		CancelInvoke("SpawnLeftPlayer");
		CancelInvoke("SpawnRightPlayer");
		if(rightPlayer != null)
			Destroy(rightPlayer);
		if(leftPlayer != null)
			Destroy(leftPlayer);
		if(player != null)
			Destroy(player);
		SpawnLeftPlayer();
		SpawnRightPlayer();
	}

	public void OnLeftPlayerDied()
	{
		leftPlayerHealth--;
		// The old body is destroyed and the new one spawned on the same 3-second delay. Starting
		// from 5 lives, the fifth death leaves 0, and no respawn follows.
		Destroy(leftPlayer,3f);
		if(leftPlayerHealth > 0)
			Invoke("SpawnLeftPlayer",3f);
	}

	public void OnRightPlayerDied()
	{
		rightPlayerHealth--;
		Destroy(rightPlayer,3f);
		if(rightPlayerHealth > 0)
			Invoke("SpawnRightPlayer", 3f);
	}

	void SpawnLeftPlayer()
	{
		float posX = -camSize.x + 7f;
		float posY = Random.Range(-camSize.y + 6.5f, camSize.y - 6.5f);

		var playerObj = Instantiate(leftPlayerPre, new Vector3(posX,posY,0),Quaternion.identity);
		playerObj.GetComponent<LeftPlayerController>().SetObjectTip(line,image1,image2);
		leftPlayer = playerObj;
		// The shield is parented to the new player and removed after one second.
		GameObject t = Instantiate(energyShield, playerObj.transform);
		Destroy(t,1f);
	}

	void SpawnRightPlayer()
	{
		float posX = camSize.x - 7f;
		float posY = Random.Range(-camSize.y + 6.5f, camSize.y - 6.5f);

		var playerObj = Instantiate(rightPlayerPre, new Vector3(posX, posY, 0), Quaternion.identity);
		playerObj.GetComponent<RightPlayerController>().SetObjectTip(line,image1,image2);
		rightPlayer = playerObj;
		GameObject t = Instantiate(energyShield, playerObj.transform);
		Destroy(t,1f);
	}

	public void AddHealth(PlayerMode mode)
	{
		// Any mode other than Left is treated as the right player.
		if(mode == PlayerMode.Left)
		{
			if(leftPlayerHealth < 5)
				leftPlayerHealth++;
		}
		else
			if(rightPlayerHealth < 5)
				rightPlayerHealth++;
	}
}
