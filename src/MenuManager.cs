/*
 * Prepares saved settings and starts play. Awake fills in missing sound and scores prefs, always
 * rewrites levelMax from LevelMax, and enables the camera's AudioListener only when sound is 1.
 * btnStart restores timeScale and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour 
{
	[Header("GUI")]
	public GameObject popupMainMenu;
	public GameObject popupShopMenu;


	[Header("Main Camera")]
	public Camera cameraMain;
	public AudioListener cameraAudioListener;

	[Header("Game Parameters")]
	public int LevelMax = 6;

	public void OpenGameURL(string sURL)
  {
		   Application.OpenURL(sURL);
  }
  public void btnQuit()
  {
    Application.Quit();
  }
  public void btnStart()
  {
	 Time.timeScale = 1;
		SceneManager.LoadScene ("Game");
		// Needs an object named LANRIDORFlurry in the scene, or Find returns null and this throws.
		GameObject.Find("LANRIDORFlurry").GetComponent<LANRIDORFlurry>().pSetEventStr("Tap Play Game");
  }

	public void PlayerPrefsLoad()
	{
		if (!PlayerPrefs.HasKey ("sound"))
			PlayerPrefs.SetInt ("sound", 1);

		if (!PlayerPrefs.HasKey ("scores"))
			PlayerPrefs.SetInt ("scores", 0);

		PlayerPrefs.SetInt ("levelMax", LevelMax);

		cameraAudioListener.enabled = PlayerPrefs.GetInt("sound") == 1;
	}

	void Awake()
	{
		PlayerPrefsLoad ();
	}
	float ftimer;
	// Update is called once per frame
	void Update()
	{
		// Nothing in this class reads ftimer.
		ftimer += Time.unscaledDeltaTime;
	}
}
