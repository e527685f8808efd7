/*
 * Sets up the main menu from PlayerPrefs. The "Sound" key chooses which sound button shows and
 * whether audio is paused, and "LevelNo" decides which level buttons are unlocked. Choosing a
 * level stores it under "Level" and loads scene 1 asynchronously behind a loading bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MainMenu : MonoBehaviour
{
    public GameObject SoundOnBtn;
    public GameObject SoundOffBtn;
    public GameObject loadingObj;
    public Image Loadingstatus;
    public GameObject[] LevelButton;
    public GameObject[] LevelLock;
    void Start()
    {
        Time.timeScale = 1;
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundOnBtn.SetActive(true);
            SoundOffBtn.SetActive(false);
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
            SoundOnBtn.SetActive(false);
            SoundOffBtn.SetActive(true);
        }

        for (int i = 0; i < LevelButton.Length; i++)
        {
            // Buttons up to and including the stored LevelNo are unlocked. With LevelNo 2, indexes
            // 0, 1 and 2 open and the rest show their lock. LevelLock must be at least as long as
            // LevelButton.
            if (i <= PlayerPrefs.GetInt("LevelNo"))
            {
                LevelButton[i].SetActive(true);
                LevelLock[i].SetActive(false);
            }
            else
            {
                LevelButton[i].SetActive(false);
                LevelLock[i].SetActive(true);
            }
        }
    }

    public void Play()
    {
        FacebookAdManager.Instance.ShowInterstitial();
    }

    public void Games()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
    public void SoundOff()
    {
        PlayerPrefs.SetInt("Sound", 1);
        AudioListener.pause = true;
    }

    public void SoundOn()
    {
        PlayerPrefs.SetInt("Sound", 0);
        AudioListener.pause = false;
    }

    public void LevelSelection(int level)
    {
        PlayerPrefs.SetInt("Level", level);
        loadingObj.SetActive(true);
        StartCoroutine(LoadYourAsyncScene());
    }
    IEnumerator LoadYourAsyncScene()

    {
        AsyncOperation op = SceneManager.LoadSceneAsync(1);
        op.allowSceneActivation = false;
        // With activation held off, progress stops at 0.9 once loading is done. The loop fills the
        // bar until then, and only afterwards is the scene allowed to switch.
        while (op.progress < 0.9f)
        {
            Loadingstatus.fillAmount = op.progress;
            yield return null;
        }
        op.allowSceneActivation = true;

    }

    public void Yes()
    {
        Application.Quit();
    }
}
