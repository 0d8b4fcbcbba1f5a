/*
 * Keeps a loading panel up until two loads report through callbacks: the LANRIDORCloud book fetch
 * and the GBNHZinit load event. Each callback appends a status line to charText and sets its own
 * flag, and whichever arrives second hides the panel, so arrival order does not matter. When the
 * characters sheet reads as non-null, each row's name, age and health are listed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestAds : MonoBehaviour 
{
	[SerializeField]
	private GameObject loadingPanel;

	[SerializeField]
	private Text charText;

	[SerializeField]
	private string bookId;


	private bool adsLoaded;
	private bool balanceLoaded;

	private void Start()
	{
		loadingPanel.SetActive( true );

		LANRIDORCloud.FetchBook( bookId, OnLoad );
		GBNHZinit.AddOnLoadListener(OnAdsLoad);

		charText.text = "Загрузка данных..\n";
	}

	private void OnDestroy()
	{
		// Removes the listener added in Start.
		GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
	}

	private void OnAdsLoad(bool ok)
	{
		charText.text += (ok == false) ? "Не загружены данные по Crosspromo и Youtube\n" : "Загружены данные по Crosspromo и Youtube\n";
		adsLoaded = true;
		
		if( balanceLoaded )
		{
			loadingPanel.SetActive(false);
		}
	}

	private void OnLoad(string id, bool success)
	{
		// Callbacks for other books are ignored and leave balanceLoaded unset.
		if( id == bookId )
		{
			CharInfo[] chars = LANRIDORCloud.ReadSheet<CharInfo>(bookId, "characters");

			// With a null sheet the method falls through to a message. success only tells whether
			// the data came from the cloud or from a local file.
			if( chars != null )
			{
				charText.text += (success == false) ? "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n" : "Облако доступно\nЗагружены данные из <b>облака</b>\n";

				for( int i = 0; i < chars.Length; i++ )
				{
					charText.text += i + " - " + chars[i].name + " (" + chars[i].age + ") <color=red>" + chars[i].health + "</color>\n";
				}
			}else{
				charText.text += (success == false) ? "<color=red>Облако недоступно</color>\nДанных в файле нет\n" : "Облако доступно\nДанных нет\n";
			}

			balanceLoaded = true;
			if( adsLoaded )
			{
				loadingPanel.SetActive(false);
			}
		}
	}

	public void Restart()
	{
		loadingPanel.SetActive( true );
		// Reloads build index 0 with the panel already showing.
		SceneManager.LoadScene(0);
	}

	public void Reward()
	{
		// Replaces all accumulated status text.
		charText.text = "Reward\n";
	}

	[System.Serializable]
	public class CharInfo
	{
		public string name;
		public int age;
		public float health;
	}
}
