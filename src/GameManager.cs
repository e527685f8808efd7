/*
 * Runs one level. The level index read from PlayerPrefs picks the kill target from totalEnemy.
 * Spawn then places a random enemy at a random child of spawnMain every five seconds until
 * gameOver or levelComplate is set. The delay methods set these flags at once and open the
 * matching menu two seconds later with an ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public static GameManager Instance;
	public GameObject[] enemy;
	public GameObject spawnMain;
	Transform[] spawnPoints;
	public bool levelComplate;
	public bool gameOver;
	public GameObject LevelCompleteMenu;
	public GameObject GameOverMenu;
	public Text TotalEnemyText;
	public int LevelNo;
	public int enemyDeathCount;
	public int[] totalEnemy;
	public AudioClip[] zombieDeathclip;
	public AudioSource ad;
    public GameObject[] weapon;

	void Awake()
	{
		Instance = this;
	}
	void Start()
	{
		Time.timeScale = 1;
		LevelNo = PlayerPrefs.GetInt("Level");
		spawnPoints = new Transform[spawnMain.transform.childCount];
		for (int i = 0; i < spawnMain.transform.childCount; i++)
		{
			spawnPoints[i] = spawnMain.transform.GetChild(i);
		}

		// LevelNo indexes totalEnemy directly, so level 3 starts with totalEnemy[3] enemies left
		// to kill, and the array needs an entry for each reachable level.
		enemyDeathCount = totalEnemy[LevelNo];
		TotalEnemyText.text = enemyDeathCount.ToString();

		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			AudioListener.pause = false;
		}
		else
		{
			AudioListener.pause = true;
		}
		InvokeRepeating("Spawn", 1, 5);
	}

	void Spawn()
	{
		if (!gameOver && !levelComplate)
		{
			int spawnPointIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
			Transform spawnPoint = spawnPoints[spawnPointIndex];
			GameObject e = Instantiate(enemy[UnityEngine.Random.Range(0, enemy.Length)], spawnPoint.position, spawnPoint.rotation);
			e.transform.parent = this.transform;
			e.name = "Enemy";
		}
	}
	public void GameOverDelay()
	{
		gameOver = true;
		Invoke("GameOver", 2f);
	}

	void GameOver()
	{
		GameOverMenu.SetActive(true);
		FacebookAdManager.Instance.ShowInterstitial();

	}
	public void LevelCompleteDelay()
	{
		levelComplate = true;
		Invoke("LevelComplete", 2f);
	}

	void LevelComplete()
	{
		// "Level" is the level being played, while "LevelNo" is the highest unlocked. "LevelNo" is
		// raised only when this level is at or beyond it.
		if (PlayerPrefs.GetInt("LevelNo") <= LevelNo)
		{
			PlayerPrefs.SetInt("LevelNo", LevelNo + 1);
		}
		LevelCompleteMenu.SetActive(true);
		FacebookAdManager.Instance.ShowInterstitial();

	}
	public void Pause()
	{
		Time.timeScale = 0;
	}
	public void Resume()
	{
		Time.timeScale = 1;
	}

	public void Next()
	{
		// The stored level stops advancing after 19. The same scene is reloaded, and Start reads
		// the new index.
		if (LevelNo < 19)
		{
			PlayerPrefs.SetInt("Level", LevelNo + 1);
		}

		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
	public void Restart()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

	}
	public void Home()
	{
		SceneManager.LoadScene("MainMenu");

	}
}
