/*
 * Turns a tk2d UI click into a game action chosen by the clicked GameObject's name: scene loads,
 * MainScript win/pause/menu calls, store and ad calls, and the skip-level dialog. Handlers are
 * attached in OnEnable and detached in OnDisable. The Start and level buttons fade out and then
 * wait on a dummy tween, whose completion handler loads the scene. Static fields keep the retry
 * count and the cached menu panel shared by all buttons.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville;

public class ButtonClick : MonoBehaviour {

	private tk2dUIItem uiItem;
	public int MyNo = 0;
	public static GameObject panelmenu =null;
	private FadeInOut fadeJs;

	private GameObject toolSp;
	private GameObject tool;

	/// <summary>
	/// Static, so it is shared by every button and counts retries across all levels.
	/// </summary>
	public static int nRetry =0;

	// Use this for initialization
	void Start () {
		// Only the buttonStart and levelButton paths use the fade.
		fadeJs = GameObject.Find("tk2dCamera").GetComponent<FadeInOut>();
	}
	void OnEnable()
	{
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		uiItem.OnClickUIItem += Clicked;
		uiItem.OnDownUIItem += Downed;
		uiItem.OnUpUIItem += Released;
	}
	void OnDisable()
	{
		// Detaching here keeps a disable and re-enable from adding a second Clicked handler.
		uiItem.OnClickUIItem -= Clicked;
		uiItem.OnDownUIItem -= Downed;
		uiItem.OnUpUIItem -= Released;
	}
	// Update is called once per frame
	void Update () {
		
	}

	void Downed(tk2dUIItem clickedUIItem)
	{
		
	}
	
	void Released(tk2dUIItem clickedUIItem)
	{
		
	}

	void Clicked(tk2dUIItem clickedUIItem)
	{
		GameManager.getInstance().playSfx("click");
		// Behaviour depends on the GameObject's name, so renaming a button in the scene changes or
		// removes its action.
		switch(this.name)
		{
		case "btnRetry":
			GameObject.Find("Main").GetComponent<MainScript>().gameReplay();
			
			nRetry++;
			// On every eighth retry one ad provider is picked at random and the counter restarts.
			if(nRetry==8)
			{
				// The integer overload excludes the upper bound, giving 0, 1 or 2 with equal
				// chance.
				int num = Random.Range(0,3);
				if(num==0)
				{
					Chartboost.CBBinding.showInterstitial(null);
					
					print("adtypeshowchartboost");
				}
				else if(num==1)
				{
					AdBuddizBinding.showAd();
					
					print("adtypeaddbuddiz");
					
				}
				else
				{
					GameObject.Find("music").GetComponent<musicScript>().cacheInterstital();
					print("adtypeadmob");
				}
				
				nRetry = 0;
			}
			break;
		case "btnMenu":
			// Pauses only while the level is still being played, not on the win or fail screen.
			if( !MainScript.isWin && !MainScript.isFail){
                GameData.getInstance().main.pauseGame(true);
			}
			GameObject.Find("Main").GetComponent<MainScript>().showMenu(0);
			break;
		case "btnResume":
			if (MainScript.isPaused)
			{
                GameObject.Find("Main").GetComponent<MainScript>().showMenu(0);
			}
			break;
		case "btnNext":
			GameObject.Find("Main").GetComponent<MainScript>().nextLevel();
			break;
		case "btnTitle":
			GameObject.Find("Main").GetComponent<MainScript>().backMenu();
			break;
		case "btnBackMenu":
			Application.LoadLevel("mainMenu");
			break;
		case "pauseButton":
			if (MainScript.isWin)
			{
				return;
			}
			MainScript.isPaused = true;
			break;
		case "btnCancel":
			MainScript.isPaused = false;
			break;
		case "buttonStart":
			fadeJs.fadeOut();
			delay("fadeInOver");
			break;
		case "buttonHelp":
			Application.LoadLevel("helpMenu");
			break;
		case "buttonReturn":
			Application.LoadLevel("mainMenu");
			break;
		case "buttonLeft":
			break;
		case "buttonRight":
			break;

		case "buttonRate":

           print ("rateme");
           if(Application.platform==RuntimePlatform.WP8Player)
           {
                 UnityPluginForWindowsPhone.StoreBridge.rateAndReview();
           }
           else  if (Application.platform == RuntimePlatform.IPhonePlayer) {
           
                string url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + Const.appid
                          + "&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Example+Games";
                    
                Application.OpenURL (url);
           }
           else
           {
           

           }
        break;

		case "buttonMore":
			 if(Application.platform==RuntimePlatform.WP8Player)
			{
				 UnityPluginForWindowsPhone.StoreBridge.moregame();
			}else{

				Chartboost.CBBinding.showMoreApps();

			}
			break;
		case "buttonFull":
			GameManager.getInstance().buyFullVersion();
			break;
		case "buttonConti":
			GameObject.Find("main").GetComponent<MainMenuScript>().gameContinue();
			break;

		case "btnGC":
			GameManager.getInstance().ShowLeaderboard();

			break;
		case "levelButton":
			// A level is open only up to one past the last passed level: with levelPassed 3,
			// buttons 1 to 4 respond and 5 is ignored.
			if (MyNo > GameData.getInstance().levelPassed + 1)
			{
				return;
			}

			fadeJs.fadeOut();
			delay("levelButtonfadeInOver");
			break;


		case "btnSkip":
			quitmenu.quitmenu_.showMenu("skip");
			// GameObject.Find only finds active objects, so the panel is looked up before it is
			// hidden; btnExitNo depends on this cached reference.
			if(panelmenu==null)
			{
				panelmenu = GameObject.Find("PanelMenu");
			}
			panelmenu.SetActive(false);
			
			break;
		case "btnExitYes":
			// The type was set to "skip" by showMenu in the btnSkip case.
			if(quitmenu.quitmenu_.type=="skip")
			{
				MainScript.isWin = true; 
				GameData.getInstance().main.showMenu(1);
				quitmenu.quitmenu_.hideMenu();
				//系统日期
				int day = System.DateTime.Now.Date.Day; 
				int hour = System.DateTime.Now.Hour; 
				// Stores the day of the month and the hour joined by an underscore, for example
				// "14_9".
				PlayerPrefs.SetString("skipData",day+"_"+hour);
			}
			break;
		case "btnExitNo":
			
			if(panelmenu)
			{
				
				panelmenu.SetActive(true);
				quitmenu.quitmenu_.hideMenu();
			}
			break;
		}
	}

	/// <summary>
	/// Tweens the transform to its own position, so nothing moves; this only serves as a 0.5 second
	/// timer that lets the fade play before tweenOver gets p.
	/// </summary>
	public void delay(string p)
	{

		TweenParms parms = new TweenParms();
		parms.Prop("position", this.transform.position);
		HOTween.To(gameObject.transform, 0.5f, parms.OnComplete(tweenOver, p));
	}

	private void tweenOver(TweenEvent e)
	{
		// The first OnComplete parameter is the string passed to delay.
		switch ((string)((object[])e.parms)[0])
		{
		case "fadeInOver":
			Application.LoadLevel("LevelMenu");
			break;
		case "levelButtonfadeInOver":
			// The level number is stored before loading so the new scene can read it; MyNo 5 loads
			// "level5".
			GameData.getInstance().cLevel = MyNo;
			Application.LoadLevel("level" + MyNo.ToString());
			break;
		}
	}
}
