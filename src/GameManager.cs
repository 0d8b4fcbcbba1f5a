/*
 * Runs one play session in the Game scene. Start restores saved boosters, money and best time from
 * PlayerPrefs, freezes time, and indexes room waypoints by tag. GenerateClosedRooms then hides
 * three keys in a chain of locked rooms and activates enemies. Update advances the level clock and
 * booster timers only once all three key flags are set. Win and Lose turn elapsed seconds into
 * gold added to the saved scores, while PlayerPrefs carry counts, money, level and a restart flag
 * across the scene reloads the buttons trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	[Header("Game Parameters")]


	public List<string> namelayers; 
	public string InteractObj;
	public string Sneak;
	public string Visible;
	public string Invisible;
	public string Waypoint;
	public string Key;
	public List<InteractiveObj> Interobj;
	public List<InteractiveObj> Doors;
    public List<GameObject> Keys;
	public List<GameObject> Enemies;
    public int[] cost;
    /// <summary>
    /// GenerateClosedRooms sets each flag as it places a key; Update ticks only when all three are
    /// true.
    /// </summary>
    public bool key2placed;
    public bool key1placed;
    public bool key0placed;
	/// <summary>
	/// One list per namelayers entry, in the same order, so points[i] holds the NavMeshPointGo
	/// components under the object tagged namelayers[i].
	/// </summary>
	public List<List<NavMeshPointGo>> points;
	
	public int ScoresOnCurrentLevel;

	public float time;
	public float Besttime;
	public Text BesttimeText;
	public int money;
	public Text moneytext;
	public Text shopBoosterInvisibletext;
	public Text shopBoosterSpeedtext;
	public Text endTime;
	public Text endLoseTime;
	public Text endMoney;
	public Text endLoseMoney;
	public Text endBonus;
	public GameObject helper;

	public Button boosterSpeed;
	public int boosterSpeedCount;
	public Text boosterSpeedCountText;
	public bool boosterSpeedTimerStart;
	public float boosterSpeedTimer;
	public Text boosterSpeedTimerText;

	public Button boosterInvisible;
	public int boosterInvisibleCount;
	public Text boosterInvisibleCountText;
	public bool boosterInvisibleTimerStart;
	public float boosterInvisibleTimer;
	public Text boosterInvisibleTimerText;
	public UnityEngine.UI.Image invisibleImg;

	[Header("GUI")]
	public GameObject popupPause;
	public GameObject popupWin;
	public GameObject popupLose;
	public GameObject popupShop;
	public GameObject popupMain;
	public Text textTime;

	[Header("Main Camera")]
	public Camera cameraMain;
	public AudioListener cameraAudioListener;

	[HideInInspector]
	public RandomItems randomItems;

	static GameManager _instance = null;

	/// <summary>
	/// Lazily finds the scene's GameManager and caches it statically; Unity's overloaded == treats
	/// a destroyed instance as null, so after a scene reload the next call searches again.
	/// </summary>
	public static GameManager Instance {
		get {

			if (_instance ==null){
				_instance = FindObjectOfType<GameManager>();
			}

			return _instance;
		}
	}
    /// <summary>
    /// Converts by name, ignoring case: a value named Kitchen becomes TRooms.Kitchen, and a name
    /// TRooms lacks makes Enum.Parse throw.
    /// </summary>
    public static TRooms ConvertEnum<TRooms>(NavMeshPointGo.Room source)
    {
        return (TRooms)System.Enum.Parse(typeof(TRooms), source.ToString(), true);
    }
     public static TRooms ConvertEnum<TRooms>(PlayerController.Rooms source)
    {
        return (TRooms)System.Enum.Parse(typeof(TRooms), source.ToString(), true);
    }
    /// <summary>
    /// Shows text only while the helper is hidden, so calls made while it is visible are dropped;
    /// Invoke counts scaled time, so with timeScale 0 the text stays up until time runs again.
    /// </summary>
    public void Help(string a) 
	{
		if (!helper.activeSelf) 
		{
			helper.SetActive (true);
			helper.GetComponentInChildren<Text> ().text = a;
			Invoke ("DisableHelp", 2f);
		}
	}
	public void DisableHelp()
	{
		helper.SetActive (false);
	}
	void Start () 
	{
		// ButtonRestart sets this flag before reloading; clearing it here means only that reload
		// opens the shop instead of the main popup.
		if (PlayerPrefs.GetInt ("restartgame", 0) == 1)
		{
			PlayerPrefs.SetInt ("restartgame", 0);
			popupMain.SetActive (false);
			popupShop.SetActive (true);
		}

		// Scaled time stays frozen until a button such as ButtonPause(false) sets timeScale to 1,
		// so the clock and booster timers in Update add nothing meanwhile.
		Time.timeScale = 0;
		boosterSpeedCount = PlayerPrefs.GetInt ("boosterSpeedCount", 0);
		boosterInvisibleCount = PlayerPrefs.GetInt ("boosterInvisibleCount", 0);
		boosterSpeedCountText.text = boosterSpeedCount.ToString();
		boosterInvisibleCountText.text = boosterInvisibleCount.ToString();
        shopBoosterInvisibletext.text = boosterInvisibleCount.ToString();
        shopBoosterSpeedtext.text = boosterSpeedCount.ToString();
        if (PlayerPrefs.HasKey ("Besttime"))
		{
			Besttime = PlayerPrefs.GetFloat ("Besttime");
			// Two-digit minutes and seconds: 125.7 seconds gives 2 and 5, shown as 02:05.
			BesttimeText.text = "Best Time: " + ((int)(Besttime / 60)).ToString ("00") + ":" + ((int)(Besttime % 60)).ToString ("00");
		}
		else 
		{
			Besttime = 9999999;
			BesttimeText.text = "Best Time: N/A";
		}
		money = PlayerPrefs.GetInt ("scores");
		moneytext.text = money.ToString ();
		// Order matters: points is built in this order, and room names are matched against these
		// strings to find a points index; GenerateClosedRooms reads points[0], the Hall entry, for
		// its candidate rooms.
		namelayers = new List<string> { "Hall", "Library", "Bathroom", "Kitchen", "Bedroom", "Livingroom", "Pantry", "Secretroom", "HideInHall", "HideInKitchen", "HideInPantry", "HideInLivingRoom" };
		Interobj = new List<InteractiveObj>();
		foreach (GameObject a in GameObject.FindGameObjectsWithTag("InteratObj")) 
		{
			foreach (InteractiveObj v in a.GetComponentsInChildren<InteractiveObj>()) 
			{
				Interobj.Add (v);
			}
		}
		points = new List<List<NavMeshPointGo>> ();//генерация точек
        foreach (string a in namelayers) 
		{
			List<NavMeshPointGo> pointstemp = new List<NavMeshPointGo>();
			// Each tag must be defined and present on a scene object, or FindGameObjectWithTag
			// throws or returns null and this line fails.
			foreach (NavMeshPointGo v in GameObject.FindGameObjectWithTag (a).GetComponentsInChildren<NavMeshPointGo>()) 
			{
				pointstemp.Add (v);
			}
			points.Add (pointstemp);
		}
	}
	/// <summary>
	/// Builds a chain of three rooms: Keys[2] is placed in a room whose doors get Keys[1] as their
	/// key, Keys[1] in a room whose doors get Keys[0], and Keys[0] in a room whose doors are
	/// unlocked, while the ToExit object takes Keys[2]. Each key replaces a FakeKey on an inner
	/// point of its room, then two more candidate rooms get their enemies activated.
	/// </summary>
	public void GenerateClosedRooms()
	{
		int random;
		List<NavMeshPointGo.Room> roomslist = new List<NavMeshPointGo.Room> ();
		// Candidates are rooms listed in NextRoom of any hall point, without duplicates, and only
		// those ordered before HideInHall in the Room enum.
		foreach (NavMeshPointGo pointgo in points[0])
		{
			foreach (NavMeshPointGo.Room room in pointgo.NextRoom)
			{
					if (!roomslist.Contains (room)  && room < NavMeshPointGo.Room.HideInHall) 
					{
						roomslist.Add (room);
					}
			}
		}
		// Five draws follow with four removals, so at least four candidates must remain here; on
		// an empty list Random.RandomRange(0, 0) returns 0 and roomslist[0] throws.
		roomslist.Remove (NavMeshPointGo.Room.Hall);

		// random first indexes roomslist, then the loop below overwrites it with the matching
		// namelayers index; a room name missing from namelayers leaves the roomslist index in
		// place.
		random = UnityEngine.Random.RandomRange(0,roomslist.Count);//генерация комнаты для первого ключа и закрытие дверей
		NavMeshPointGo.Room rom = roomslist[random];
		roomslist.RemoveAt (random);
		for(int i =0;i<namelayers.Count;i++)
		{
			if (namelayers [i] == rom.ToString ()) 
			{
				random = i;
				break;
			}
		}
		
		foreach(NavMeshPointGo point in points[random])
		{
			foreach (InteractiveObj door in point.Obj) 
			{
				// Locks only objects at or below LockedDoor whose name contains Door, giving each
				// Keys[1] as its key and refreshing its color.
				if (door.obj <= InteractiveObj.Interact.LockedDoor && door.name.Contains ("Door")) 
				{
					door.isLocked = true;
					door.key = Keys [1];
					door.ChangeColor ();
				}
			}
		}
		//генерация для первого ключа
		List<List<int>> keySlots = new List<List<int>> ();
		List<int> keyPoints = new List<int> ();
		// A qualifying point leads only to its own room, with one NextRoom equal to CurRoom; slots
		// records its FakeKey indices in Obj, and keyPoints keeps the point index parallel to
		// keySlots.
		for(int i =0;i<points [random].Count;i++)
		{
			if (points [random] [i].NextRoom.Count == 1 && points [random] [i].CurRoom == points [random] [i].NextRoom [0] && !key1placed) 
			{
				List<int> slots = new List<int> ();
				for(int j =0; j<points [random] [i].Obj.Length;j++)
				{
					if (points [random] [i].Obj [j].obj == InteractiveObj.Interact.FakeKey && !key1placed) 
					{
						slots.Add (j);
					}
				}
				if (slots.Count > 0) 
				{
					keySlots.Add (slots);
					keyPoints.Add (i);
				}
			}
		}
		// If no point qualified, keyPoints is empty, pick is 0, and keySlots[0] throws. Every chosen room
		// needs at least one FakeKey on such a point.
		int pick = UnityEngine.Random.RandomRange (0, keyPoints.Count);
		int slot = UnityEngine.Random.RandomRange (0, keySlots[pick].Count);
		InteractiveObj fakeKey = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]];
		// Spawns the Keys[2] prefab at the chosen FakeKey's position and rotation, under the same
		// parent.
		GameObject key = Instantiate (GameManager.Instance.Keys [2], (points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]]).gameObject.transform.position, points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]].gameObject.transform.rotation);
		key.layer = 0;
		key.transform.parent = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]].transform.parent;
		// The new key's InteractiveObj takes the fake's slot before the fake is destroyed, so the
		// point keeps no reference to the destroyed object.
		points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]] = key.GetComponent<InteractiveObj> ();
		Destroy (fakeKey.gameObject);
		key1placed = true;
		keySlots.Clear ();
		keyPoints.Clear ();
		//второй ключ
		random = UnityEngine.Random.RandomRange(0,roomslist.Count);//генерация комнаты для второго ключа и закрытие дверей
		NavMeshPointGo.Room rom1 = roomslist[random];
		roomslist.RemoveAt (random);
		for(int i =0;i<namelayers.Count;i++)
		{
			if (namelayers [i] == rom1.ToString ()) 
			{
				random = i;
				break;
			}
		}

		foreach(NavMeshPointGo point in points[random])
		{
			foreach (InteractiveObj door in point.Obj) 
			{
				if (door.obj <= InteractiveObj.Interact.LockedDoor && door.name.Contains ("Door")) 
				{
					door.isLocked = true;
					door.key = Keys [0];
					door.ChangeColor ();
				}
			}
		}
		//генерация для второго ключа
		for(int i =0;i<points [random].Count;i++)
		{
			if (points [random] [i].NextRoom.Count == 1 && points [random] [i].CurRoom == points [random] [i].NextRoom [0]) 
			{
				List<int> slots = new List<int> ();
				for(int j =0; j<points [random] [i].Obj.Length;j++)
				{
					if (points [random] [i].Obj [j].obj == InteractiveObj.Interact.FakeKey) 
					{
						slots.Add (j);
					}
				}
				if (slots.Count > 0) 
				{
					keySlots.Add (slots);
					keyPoints.Add (i);
				}
			}
		}
		pick = UnityEngine.Random.RandomRange (0, keyPoints.Count);
		slot = UnityEngine.Random.RandomRange (0, keySlots[pick].Count);
		fakeKey = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]];
		key = Instantiate (GameManager.Instance.Keys [1], (points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]]).gameObject.transform.position, points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]].gameObject.transform.rotation);
		key.layer = 0;
		key.transform.parent = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]].transform.parent;
		points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]] = key.GetComponent<InteractiveObj> ();
		Destroy (fakeKey.gameObject);
		key0placed = true;
		keySlots.Clear ();
		keyPoints.Clear ();
		//генерация ключа для выхода 
		random = UnityEngine.Random.RandomRange(0,roomslist.Count);//генерация комнаты для ключа выхода и закрытие дверей
		NavMeshPointGo.Room rom2 = roomslist[random];
		for(int i =0;i<namelayers.Count;i++)
		{
			if (namelayers [i] == rom2.ToString ()) 
			{
				random = i;
				break;
			}
		}
		foreach(NavMeshPointGo point in points[random])
		{
			foreach (InteractiveObj door in point.Obj) 
			{
				// Unlocks every object at or below LockedDoor here, with no name check, so this
				// room starts open.
				if (door.obj <= InteractiveObj.Interact.LockedDoor) 
				{
					door.isLocked = false;
					door.ChangeColor ();
				}
			}
		}
		for(int i =0;i<points [random].Count;i++)
		{
			if (points [random] [i].NextRoom.Count == 1 && points [random] [i].CurRoom == points [random] [i].NextRoom [0]) 
			{
				List<int> slots = new List<int> ();
				for(int j =0; j<points [random] [i].Obj.Length;j++)
				{
					if (points [random] [i].Obj [j].obj == InteractiveObj.Interact.FakeKey) 
					{
						slots.Add (j);
					}
				}
				if (slots.Count > 0) 
				{
					keySlots.Add (slots);
					keyPoints.Add (i);
				}
			}
		}
		pick = UnityEngine.Random.RandomRange (0, keyPoints.Count);
		slot = UnityEngine.Random.RandomRange (0, keySlots[pick].Count);
		fakeKey = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]];
		key = Instantiate (GameManager.Instance.Keys [0], (points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]]).gameObject.transform.position, points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]].gameObject.transform.rotation);
		key.layer = 0;
		key.transform.parent = points [random] [keyPoints [pick]].Obj [keySlots [pick] [slot]].transform.parent;
		points [random] [keyPoints[pick]].Obj [keySlots [pick] [slot]] = key.GetComponent<InteractiveObj> ();
		Destroy (fakeKey.gameObject);
		key2placed = true;
		foreach (InteractiveObj exit in Interobj)
		{
			if (exit.name == "ToExit")
			{
				exit.isLocked = true;
				exit.key = Keys [2];
				exit.ChangeColor ();
			}
		}
		//Враги
		for (int e = 0; e < 2; e++)
		{
			random = UnityEngine.Random.RandomRange (0, roomslist.Count);
			rom = roomslist[random];
			roomslist.RemoveAt (random);
			for(int i =0;i<namelayers.Count;i++)
			{
				if (namelayers [i] == rom.ToString ()) 
				{
					random = i;
					break;
				}
			}
			foreach(GameObject enemy in this.Enemies)
			{
				// Every enemy whose CurrentRoom has the drawn room's name is activated; none if no
				// enemy matches.
				if(enemy.GetComponent<AnimatronicsController>().CurrentRoom==GameManager.ConvertEnum<AnimatronicsController.Rooms>(rom))
				{ 
						enemy.SetActive (true);
				}
			}
		}
	}
    public void OpenGameURL(string sURL)
    {
        Application.OpenURL(sURL);
    }
    /// <summary>
    /// SceneManager.LoadScene completes after this method returns, so restartgame is already 1 when
    /// the next Start reads it.
    /// </summary>
    public void ButtonRestart()
		{
		Time.timeScale = 1;
				SceneManager.LoadScene ("Game");
		PlayerPrefs.SetInt ("restartgame", 1);
		LANRIDORFlurry.Instance.pSetEventStr("Restart game");
		}

		public void ButtonNextLevel()
		{
				Debug.Log ("<color=yellow><b>Уровень " + (PlayerPrefs.GetInt ("levelCurrent") + 1).ToString () + " загружен</b></color>");
				Time.timeScale = 1;

				// Advances only below levelMax, which MenuManager saves: with max 6, level 5
				// becomes 6 and level 6 stays 6; the scene reloads either way.
				if (PlayerPrefs.GetInt ("levelCurrent") < PlayerPrefs.GetInt ("levelMax"))
						PlayerPrefs.SetInt ("levelCurrent", PlayerPrefs.GetInt ("levelCurrent") + 1);

				SceneManager.LoadScene ("Game");
		}
		public void SoundPlay(string s)
		    {
		        // Looks the object up by name on each call; a missing object or AudioSource makes
		        // this throw.
		        GameObject.Find(s).GetComponent<AudioSource>().Play();
		    }
		public void ButtonMainMenu()
		{
		Time.timeScale = 1;
				// Reloads without setting restartgame, so Start leaves the main and shop popups as
				// the scene has them.
				SceneManager.LoadScene ("Game");
		LANRIDORFlurry.Instance.pSetEventStr("Go To MM");
		}

		public void PauseAds()
		{
				GBNHZshow.Instance.Show ("pause");
		}

		/// <summary>
		/// A zero timeScale stops the clock and booster countdowns in Update, since they run on
		/// scaled deltaTime.
		/// </summary>
		public void ButtonPause(bool pauseOn)
		{
            if (pauseOn)
            {
                Time.timeScale = 0;
                popupPause.SetActive(true);
                LANRIDORFlurry.Instance.pSetEventStr("Tap Pause Button");
            }
            else
            {
                Time.timeScale = 1;
                popupPause.SetActive(false);
                LANRIDORFlurry.Instance.pSetEventStr("Resume Game");
            }
		}

	/// <summary>
	/// Needs a stored booster and none running: triples agent acceleration and speed for 10
	/// seconds, which Update divides by 3 when the timer expires; the count is saved at once, so
	/// the booster is spent even if the level is left early.
	/// </summary>
	public void UseBoosterSpeed()
	{
		if(boosterSpeedCount > 0 && !boosterSpeedTimerStart)
			{
			boosterSpeed.interactable = false;
			PlayerController.Instance.agent.acceleration *= 3;
			PlayerController.Instance.agent.speed *= 3;
			boosterSpeedTimerStart = true;
			boosterSpeedTimer = 10;
			// The colon is a literal in this numeric format, so 10 prints as 00:10 and 9.4 as
			// 00:09, whole seconds rather than minutes.
			boosterSpeedTimerText.text = boosterSpeedTimer.ToString ("00:00");
			boosterSpeedCount -= 1;
			PlayerPrefs.SetInt ("boosterSpeedCount", boosterSpeedCount);
			boosterSpeedCountText.text = boosterSpeedCount.ToString ();
			}
	}
	public void UseBoosterInvisible()
	{
		// Same gating and 10-second timer; the player's tag becomes Invisible until Update sets it
		// back to Visible, and both tags must exist in the tag list.
		if(boosterInvisibleCount > 0 && !boosterInvisibleTimerStart)
			{
			invisibleImg.gameObject.SetActive (true);
			boosterInvisible.interactable = false;
			PlayerController.Instance.tag = "Invisible";
			boosterInvisibleTimerStart = true;
			boosterInvisibleTimer = 10;
			boosterInvisibleTimerText.text = boosterInvisibleTimer.ToString ("00:00");
			boosterInvisibleCount -= 1;
			PlayerPrefs.SetInt ("boosterInvisibleCount", boosterInvisibleCount);
			boosterInvisibleCountText.text = boosterInvisibleCount.ToString ();
			}
	}

	/// <summary>
	/// i is 0 for speed and 1 for invisibility and also indexes cost; when money is short or i is
	/// another value, only the texts are refreshed.
	/// </summary>
	public void BuyBooster(int i)
	{
		switch(i)
		{
		case 0:
			if (money >= cost [i]) 
			{
				GBNHZshow.Instance.Show ("buyitem");
				money -= cost [i];
				PlayerPrefs.SetInt ("scores", money);
				boosterSpeedCount += 1;
				PlayerPrefs.SetInt ("boosterSpeedCount", boosterSpeedCount);
			}
			break;
		case 1:
			if (money >= cost [i]) 
			{
				GBNHZshow.Instance.Show ("buyitem");
				money -= cost [i];
				PlayerPrefs.SetInt ("scores", money);
				boosterInvisibleCount += 1;
				PlayerPrefs.SetInt ("boosterInvisibleCount", boosterInvisibleCount);
			}
			break;
		}
		boosterSpeedCountText.text = boosterSpeedCount.ToString ();
		boosterInvisibleCountText.text = boosterInvisibleCount.ToString ();
        shopBoosterInvisibletext.text = boosterInvisibleCount.ToString();
        shopBoosterSpeedtext.text = boosterSpeedCount.ToString();
        moneytext.text = money.ToString ();
	}
		public void Win()
		{
		GBNHZshow.Instance.Show ("win");
				Time.timeScale = 0;
		// Saves the run when it beats the stored best, or 9999999 when none is stored; the
		// Besttime field and its text are not refreshed here.
		if (time < PlayerPrefs.GetFloat ("Besttime", 9999999))
		{
			PlayerPrefs.SetFloat ("Besttime", time);
		}
		endTime.text = "Time: " + ((int)(time / 60)).ToString ("00") + ":" + ((int)(time % 60)).ToString ("00");
		endBonus.text = "Bonus Escape: +100 gold "; 
		// One gold per whole second plus the 100 bonus: 125.7 seconds pays 225.
		ScoresOnCurrentLevel = (int)time + 100;
		endMoney.text = "Total Gained: " + ScoresOnCurrentLevel + " gold";
		// Adds to the saved total rather than the money field, so money and its text keep the old
		// amount until Start reads scores again.
		PlayerPrefs.SetInt("scores", (PlayerPrefs.GetInt("scores") + ScoresOnCurrentLevel));
		popupWin.SetActive(true);
		LANRIDORFlurry.Instance.pSetEventStr("Win Level "+PlayerPrefs.GetInt("levelCurrent"));
		LANRIDORFlurry.Instance.pEndTimedEvent("Time Level "+PlayerPrefs.GetInt("levelCurrent"));
		}
		/// <summary>
		/// No bonus on a loss, so 125.7 seconds pays 125; time stops at once while the popup waits
		/// for CheckIfDelayedLose.
		/// </summary>
		public void Lose()
		{
			Time.timeScale = 0;

			endLoseTime.text = "Time: " + ((int)(time / 60)).ToString ("00") + ":" + ((int)(time % 60)).ToString ("00"); 
			ScoresOnCurrentLevel = (int)time;
			endLoseMoney.text = "Total Gained: " + ScoresOnCurrentLevel + " gold";
			PlayerPrefs.SetInt("scores", (PlayerPrefs.GetInt("scores") + ScoresOnCurrentLevel));
			isDelayedLose = true;
		}
	private bool isDelayedLose = false;
	private float delayedLoseTimer = 3f;
	/// <summary>
	/// Counts down in unscaled time because Lose has set timeScale to 0; after three real seconds
	/// DelayedLose runs once, the flag is cleared and the timer is parked at 99999.
	/// </summary>
	private void CheckIfDelayedLose()
	{
		if( isDelayedLose )
		{
			delayedLoseTimer -= Time.unscaledDeltaTime;
			if( delayedLoseTimer < 0 )
			{
				DelayedLose();
				isDelayedLose = false;
				delayedLoseTimer = 99999;
			}
		}
	}
	/// <summary>
	/// LoseAds is reset on the first loss since loseCount was zero, so GBNHZshow gets lose only
	/// from the second loss on: the first loss sees 0, shows nothing and stores 1, and the second
	/// sees 1 and shows.
	/// </summary>
	private void DelayedLose()
	{
		popupLose.SetActive(true);

		if(loseCount == 0){
			PlayerPrefs.SetInt ("LoseAds", 0);
		}
		loseCount++;
		
		if (PlayerPrefs.GetInt ("LoseAds", 0) > 0) {
			GBNHZshow.Instance.Show ("lose");
		}

		PlayerPrefs.SetInt ("LoseAds", PlayerPrefs.GetInt ("LoseAds") + 1);

		LANRIDORFlurry.Instance.pSetEventStr("Lose Level "+PlayerPrefs.GetInt("levelCurrent"));
		LANRIDORFlurry.Instance.pEndTimedEvent("Time Level "+PlayerPrefs.GetInt("levelCurrent"));
	}

    /// <summary>
    /// Static, so it survives the scene reloads the buttons perform.
    /// </summary>
    private static int  loseCount = 0;

	// Use this for initialization
	void Awake()
    {
		ScoresOnCurrentLevel = 0;
		// Opens the timed event that Win and DelayedLose end using the same levelCurrent key.
		LANRIDORFlurry.Instance.pSetEventStr("Start Level "+PlayerPrefs.GetInt("levelCurrent"));
		LANRIDORFlurry.Instance.pBeginTimedEvent("Time Level "+PlayerPrefs.GetInt("levelCurrent"));
		}
        
	// Update is called once per frame
	void Update()
	{
		CheckIfDelayedLose ();
		// Only GenerateClosedRooms sets the key flags, so before it runs nothing below ticks,
		// boosters included; CheckIfDelayedLose above runs regardless.
		if (key0placed && key1placed && key2placed) 
		{
		time += Time.deltaTime;
		textTime.text = "Time: " + ((int)(time / 60)).ToString ("00") + ":" + ((int)(time % 60)).ToString ("00");
		if(boosterSpeedTimerStart)
			{
			boosterSpeedTimer -= Time.deltaTime;
			boosterSpeedTimerText.text = boosterSpeedTimer.ToString ("00:00");
			if (boosterSpeedTimer <= 0)
			{
					// Undoes the tripling; any other speed change made during the boost is divided
					// by 3 as well.
					PlayerController.Instance.agent.acceleration /= 3;
					PlayerController.Instance.agent.speed /= 3;
				boosterSpeedTimerStart = false;
				boosterSpeedTimer = 0;
				boosterSpeedTimerText.text = boosterSpeedTimer.ToString ("--:--");
				if(boosterSpeedCount > 0)
				{
				boosterSpeed.interactable = true;
				}
				else 
				{
					boosterSpeed.interactable = false;	
				}
			}
		}
		if(boosterInvisibleTimerStart)
			{
			boosterInvisibleTimer -= Time.deltaTime;
			boosterInvisibleTimerText.text = boosterInvisibleTimer.ToString ("00:00");
			if (boosterInvisibleTimer <= 0)
				{
					// Restores the tag UseBoosterInvisible changed and hides the invisibility
					// image.
					PlayerController.Instance.tag = "Visible";
				boosterInvisibleTimerStart = false;
				boosterInvisibleTimer = 0;
				boosterInvisibleTimerText.text = boosterInvisibleTimer.ToString ("--:--");
				invisibleImg.gameObject.SetActive (false);
				if (boosterInvisibleCount > 0) 
				{
					boosterInvisible.interactable = true;
				} 
				else 
				{
					boosterInvisible.interactable = false;
				}
			}
		}
		}
	}
}
