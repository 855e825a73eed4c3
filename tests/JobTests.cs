using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game run through the host, as a user would; the engine's state is static, so
// every test starts from a fresh scene.
public class JobTests {
	StringWriter log = new StringWriter();
	GameData data = GameData.getInstance();

	public JobTests() {
		Console.SetError(log);
		Host.Register();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Input.acceleration = new Vector3();
		Player.isMoveL = Player.isMoveR = false;
		data.levelPassed = 0;
		data.cLevel = 1;
	}

	static void Run(params string[] lines) {
		foreach(string line in lines) Host.Run(line);
	}

	string Log() {
		string s = log.ToString();
		log.GetStringBuilder().Clear();
		return s;
	}

	static Transform T(string name) { return GameObject.Find(name).transform; }
	static bool Shown(string name) { return GameObject.Find(name) != null; }
	static void Place(float x, float y) { T("man").position = new Vector3(x, y, 0); }

	[Fact]
	public void SplashSetsTrialAndOpensMainMenu() {
		GameData.isTrial = true;
		Host.Load("splash");
		Assert.False(GameData.isTrial);
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void StartFadesThenOpensLevelMenu() {
		Host.Load("mainMenu");
		Run("click buttonStart", "wait 20");
		float alpha = T("tk2dCamera").GetComponent<FadeInOut>().alpha;
		Assert.InRange(alpha, 0.5f, 0.9f);
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Run("wait 10");
		Assert.Equal("LevelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void HelpAndBack() {
		Host.Load("mainMenu");
		Run("click buttonHelp");
		Assert.Equal("helpMenu", Application.loadedLevelName);
		Run("click buttonReturn");
		Assert.Equal("mainMenu", Application.loadedLevelName);
		Host.Load("LevelMenu");
		Run("click btnBackMenu");
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void RateOpensTheReviewPageOnIPhoneOnly() {
		Host.Load("mainMenu");
		Run("platform IPhonePlayer", "click buttonRate");
		Assert.Contains("OpenURL itms-apps://", Log());
		Run("platform WP8Player", "click buttonRate");
		Assert.DoesNotContain("OpenURL", Log());
		Run("platform WindowsPlayer", "click buttonRate");
		string s = Log();
		Assert.Contains("rateme", s);
		Assert.DoesNotContain("OpenURL", s);
	}

	[Fact]
	public void MoreGamesUsesChartboostOffWindowsPhone() {
		Host.Load("mainMenu");
		Run("click buttonMore");
		Assert.Contains("Chartboost more apps", Log());
		Run("platform WP8Player", "click buttonMore");
		Assert.DoesNotContain("Chartboost", Log());
	}

	[Fact]
	public void BuyingFullVersionLeavesTrialAsItWas() {
		GameData.isTrial = true;
		Host.Load("mainMenu");
		Run("platform WP8Player", "click buttonFull");
		Assert.True(GameData.isTrial);
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ContinueLoadsTheLevelAfterTheLastPassed() {
		data.levelPassed = 2;
		Host.Load("mainMenu");
		Run("click buttonConti");
		Assert.Equal("level3", Application.loadedLevelName);
		Assert.Equal(3, data.cLevel);
	}

	[Fact]
	public void LeaderboardIsShown() {
		Host.Load("mainMenu");
		Run("click btnGC");
		Assert.Contains("Leaderboard shown", Log());
	}

	[Fact]
	public void LevelSelectOpensUpToOneAfterTheLastPassed() {
		data.levelPassed = 1;
		Host.Load("LevelMenu");
		Run("click levelButton 3", "wait 31");
		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Run("click levelButton 2", "wait 31");
		Assert.Equal("level2", Application.loadedLevelName);
		Assert.Equal(2, data.cLevel);
	}

	[Fact]
	public void RetryRestartsTheLevelAndEveryEighthShowsOneAd() {
		ButtonClick.nRetry = 0;
		Host.Load("level1");
		Run("key RightArrow 10");
		for(int i = 1; i <= 8; i++) {
			Assert.DoesNotContain("Ad:", Log());
			Run("click btnMenu", "click btnRetry", "wait 1");
			Assert.Equal(new Vector3(), T("man").position);
			Assert.False(MainScript.isPaused);
		}
		Assert.Single(Regex.Matches(Log(), "Ad:"));
		Assert.Equal(0, ButtonClick.nRetry);
	}

	[Fact]
	public void PauseStopsTheHeroUntilResumedAndIsIgnoredAfterAWin() {
		Host.Load("level1");
		Run("click btnMenu", "key RightArrow 10");
		Assert.True(MainScript.isPaused && Shown("pauseMenu"));
		Assert.Equal(0, T("man").position.x);
		Run("click btnResume");
		Assert.False(MainScript.isPaused || Shown("pauseMenu"));
		Run("click pauseButton");
		Assert.True(MainScript.isPaused);
		Run("click btnMenu", "click btnCancel");
		Assert.False(MainScript.isPaused);
		Run("click btnMenu");
		Place(1000, 0);
		Run("wait 2", "click pauseButton");
		Assert.True(MainScript.isWin);
		Assert.False(MainScript.isPaused);
	}

	[Fact]
	public void NextLevelThenBackToTheLevelMenu() {
		Host.Load("level1");
		Run("click btnSkip", "click btnExitYes", "click btnNext");
		Assert.Equal("level2", Application.loadedLevelName);
		Assert.Equal(2, data.cLevel);
		Run("click btnMenu", "click btnTitle");
		Assert.Equal("LevelMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SkipAskesFirstAndCountsTheLevelPassed() {
		Host.Load("level1");
		Run("click btnSkip");
		Assert.Equal("skip", quitmenu.quitmenu_.type);
		Assert.True(Shown("quitmenu"));
		Assert.False(Shown("PanelMenu"));
		Run("click btnExitNo");
		Assert.True(Shown("PanelMenu"));
		Assert.False(Shown("quitmenu") || MainScript.isWin);
		Run("click btnSkip", "click btnExitYes");
		Assert.True(MainScript.isWin && Shown("winMenu"));
		Assert.False(Shown("quitmenu"));
		Assert.Equal(1, data.levelPassed);
		Assert.Matches(@"^\d+_\d+$", PlayerPrefs.GetString("skipData"));
	}

	[Fact]
	public void QuitMenuAnswersOnlyItsOwnPrompt() {
		Host.Load("level1");
		quitmenu.quitmenu_.showMenu("quit");
		Run("click btnExitYes");
		Assert.False(MainScript.isWin);
		ButtonClick.panelmenu = null;
		Run("click btnExitNo");
		Assert.True(Shown("quitmenu"));
	}

	[Fact]
	public void MoveWalksFacesAndStopsAtTheWall() {
		Host.Load("level1");
		Run("key RightArrow 10");
		Assert.Equal(50, T("man").position.x, 1);
		Assert.Equal(1, T("man").localScale.x);
		Run("key LeftArrow 30");
		Assert.InRange(T("man").position.x, -36, -30);
		Assert.Equal(-1, T("man").localScale.x);
		Run("platform Android", "tilt 0.3", "wait 10");
		Assert.True(T("man").position.x > -20);
		Assert.Equal(1, T("man").localScale.x);
	}

	[Fact]
	public void InTheAirTheDirectionIsSetOnceUntilLanding() {
		Host.Load("level1");
		Run("key Space", "key LeftArrow 5");
		float x = T("man").position.x;
		Run("key RightArrow 10");
		Assert.True(T("man").position.x < x);
		Assert.Equal(-1, T("man").localScale.x);
		Run("wait 60", "key RightArrow 5");
		Assert.Equal(1, T("man").localScale.x);
	}

	[Fact]
	public void JumpNeedsGroundUnderTheMiddleOrASide() {
		Host.Load("level1");
		Run("key Space", "wait 5");
		Assert.True(T("man").position.y > 20);
		Run("wait 80");
		Assert.InRange(T("man").position.y, 0, 1);
		Place(1400, 100);
		Run("key Space", "wait 5");
		Assert.True(T("man").position.y < 100);
		// Past the ground's end at 1300 only the probe on the left finds ground.
		Place(1310, 0);
		Run("key Space", "wait 5");
		Assert.True(T("man").position.y > 20);
	}

	[Fact]
	public void FlipTurnsTheHeroAndGravity() {
		Host.Load("level1");
		Run("key S");
		Assert.Equal(-1, data.gDir);
		Assert.Equal(50, T("man").position.y, 1);
		Assert.Equal(-1, T("man").localScale.y);
		Run("wait 40");
		Assert.True(T("man").position.y > 200);
	}

	[Fact]
	public void AntiGravityZoneSetsDirectionFromItsFlipOnChangeOnly() {
		Host.Load("level1");
		Place(650, 0);
		Run("wait 5");
		Assert.Equal(-1, data.gDir);
		Assert.Equal(-1, T("man").localScale.y);
		Assert.True(T("man").position.y < 100);
		T("antiG").localScale = new Vector3(1, -1, 1);
		Run("wait 2");
		Assert.Equal(1, data.gDir);
	}

	[Fact]
	public void MakeBoxLeavesABoxAndRestartsUntilNoIconIsLeft() {
		Host.Load("level1");
		Run("key RightArrow 10", "key C");
		GameObject box = GameObject.Find("flybox(Clone)");
		Assert.Equal(50, box.transform.position.x, 1);
		Assert.True(Shown("smoke(Clone)"));
		Assert.Equal(new Vector3(), T("man").position);
		Assert.False(Shown("boxicon_1"));
		Assert.Equal(1, T("triggerArea").GetComponent<TriggerArea>().nCreated);
		Run("key C", "key C");
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("flybox").Length);
		Assert.Equal(2, T("triggerArea").GetComponent<TriggerArea>().nCreated);
	}

	[Fact]
	public void CoinFliesToTheBarAndCounts() {
		Host.Load("level1");
		Run("key RightArrow 20");
		Assert.Equal(1, data.starCollected);
		Assert.Equal(1 / 1.2f, T("pbrCoin").GetComponent<pbrCoin>().myDes, 3);
		Run("wait 20");
		Assert.Single(GameObject.FindGameObjectsWithTag("coin"));
	}

	[Fact]
	public void GoalWinsTheLevel() {
		Host.Load("level1");
		Place(1000, 0);
		Run("wait 2");
		Assert.True(MainScript.isWin && Shown("winMenu"));
		Assert.Equal(1, data.levelPassed);
	}

	[Fact]
	public void SwitchTogglesItsBar() {
		Host.Load("level1");
		Place(330, 0);
		Run("wait 2");
		Assert.True(T("x_1").GetComponent<Switcher>().ison);
		Assert.Equal(0, T("barblock_1").localScale.y);
		Assert.Equal(1, T("x_1").GetComponent<tk2dSpriteAnimator>().CurrentFrame);
		Place(250, 0);
		Run("wait 2");
		Place(330, 0);
		Run("wait 2");
		Assert.False(T("x_1").GetComponent<Switcher>().ison);
		Assert.Equal(1, T("barblock_1").localScale.y);
		Assert.Equal(0, T("x_1").GetComponent<tk2dSpriteAnimator>().CurrentFrame);
	}

	[Fact]
	public void DieSpinsThenFails() {
		Host.Load("level1");
		Run("send man die", "wait 100");
		Assert.False(MainScript.isFail);
		Run("wait 30");
		Assert.True(MainScript.isFail && Shown("failMenu"));
		Assert.True(T("man").position.y < -100);
	}

	[Fact]
	public void AbsorbPullsShrinksThenWins() {
		Host.Load("level1");
		Run("send man beAbsorb");
		Assert.True(MainScript.isWin);
		Run("wait 20");
		Assert.Equal(new Vector3(1200, 100, -1), T("manmc").position);
		Assert.False(Shown("winMenu"));
		Run("wait 130");
		Assert.True(Shown("winMenu"));
		Assert.InRange(T("manmc").localScale.x, 0.009f, 0.011f);
	}
}
