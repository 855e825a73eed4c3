/*
 * Plays the game through Host commands under xUnit and checks scenes, flags and positions after
 * each step. The engine, GameData and several script fields are static and shared, so parallel
 * runs are turned off and the constructor resets the values the tests change. Debug.Log writes to
 * standard error, which each test captures so it can check logged sounds, ads and links. Objects
 * are looked up by name among active ones, so a hidden menu counts as not shown.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the host as a user would; the engine's state is static, so each one
// starts from a fresh scene.
public class GameTests {
	StringWriter log = new StringWriter();
	/// <summary>
	/// The same instance serves every test, so only the fields reset in the constructor start
	/// fresh.
	/// </summary>
	GameData data = GameData.getInstance();

	public GameTests() {
		// Sends Debug.Log output into log, where Log() can read it.
		Console.SetError(log);
		// Re-registering only reassigns the same dictionary keys, so it is harmless on every test.
		Host.Register();
		Application.platform = RuntimePlatform.WindowsPlayer;
		// These movement flags are static and would otherwise carry over from an earlier test.
		Player.isMoveL = Player.isMoveR = false;
		data.levelPassed = 0;
		data.cLevel = 1;
	}

	static void Run(params string[] lines) {
		foreach(string line in lines) Host.Run(line);
	}

	string Log() {
		string s = log.ToString();
		// Clearing the buffer means each later check sees only what was logged since the last
		// call.
		log.GetStringBuilder().Clear();
		return s;
	}

	static string Level { get { return Application.loadedLevelName; } }
	/// <summary>
	/// Throws NullReferenceException when the object is missing or hidden.
	/// </summary>
	static Transform T(string name) { return GameObject.Find(name).transform; }
	static bool Shown(string name) { return GameObject.Find(name) != null; }
	static Vector3 Man { get { return T("man").position; } set { T("man").position = value; } }

	[Fact]
	public void SplashSetsTrialAndOpensMainMenu() {
		GameData.isTrial = true;
		Host.Load("splash");
		Assert.False(GameData.isTrial);
		Assert.Equal("mainMenu", Level);
	}

	[Fact]
	public void StartFadesThenOpensLevelMenu() {
		Host.Load("mainMenu");
		// At 1/60 s a frame the 0.5 s fade adds 1/30 to alpha each frame, so about 21 frames after
		// the click alpha is near 0.7, inside the range checked.
		Run("click buttonStart", "wait 20");
		Assert.InRange(T("tk2dCamera").GetComponent<FadeInOut>().alpha, 0.5f, 0.9f);
		Assert.Equal("mainMenu", Level);
		// Ten more frames pass the 30 frames the fade needs, and the level menu has loaded.
		Run("wait 10");
		Assert.Equal("LevelMenu", Level);
	}

	[Fact]
	public void HelpAndBack() {
		Host.Load("mainMenu");
		Run("click buttonHelp");
		Assert.Equal("helpMenu", Level);
		Run("click buttonReturn");
		Assert.Equal("mainMenu", Level);
		Host.Load("LevelMenu");
		Run("click btnBackMenu");
		Assert.Equal("mainMenu", Level);
	}

	[Fact]
	public void RateOpensTheReviewPageOnIPhoneOnly() {
		Host.Load("mainMenu");
		Run("platform IPhonePlayer", "click buttonRate");
		Assert.Contains("OpenURL itms-apps://", Log());
		// Log() cleared the buffer, so only these later clicks are checked, on a platform other
		// than iPhone.
		Run("platform WP8Player", "click buttonRate", "platform WindowsPlayer", "click buttonRate");
		Assert.DoesNotContain("OpenURL", Log());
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
		Assert.Equal("mainMenu", Level);
	}

	[Fact]
	public void ContinueLoadsTheLevelAfterTheLastPassed() {
		// With levelPassed 2, Continue goes to level 2 + 1 = 3.
		data.levelPassed = 2;
		Host.Load("mainMenu");
		Run("click buttonConti");
		Assert.Equal("level3", Level);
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
		// With levelPassed 1, only levels up to 2 open, so button 3 leaves the menu in place.
		// Thirty-one frames cover the half-second fade and the load frame.
		Run("click levelButton 3", "wait 31");
		Assert.Equal("LevelMenu", Level);
		Run("click levelButton 2", "wait 31");
		Assert.Equal("level2", Level);
		Assert.Equal(2, data.cLevel);
	}

	[Fact]
	public void RetryRestartsTheLevelAndEveryEighthShowsOneAd() {
		// The retry counter is static, so it is reset here to make the eight retries count from
		// zero.
		ButtonClick.nRetry = 0;
		Host.Load("level1");
		for(int i = 1; i <= 8; i++) {
			Assert.DoesNotContain("Ad:", Log());
			// Each round walks off the start first, so an unchanged position after the retry shows
			// that the reload rebuilt the hero at the origin.
			Run("key RightArrow 10", "click btnMenu", "click btnRetry", "wait 1");
			Assert.Equal(new Vector3(), Man);
			Assert.False(MainScript.isPaused);
		}
		// Exactly one ad over eight retries, after which the counter is back at 0.
		Assert.Single(Regex.Matches(Log(), "Ad:"));
		Assert.Equal(0, ButtonClick.nRetry);
	}

	[Fact]
	public void PauseStopsTheHeroUntilResumedAndIsIgnoredAfterAWin() {
		Host.Load("level1");
		// The walk keys are held while paused, so the hero staying at x 0 shows that movement
		// stops.
		Run("click btnMenu", "key RightArrow 10");
		Assert.True(MainScript.isPaused && Shown("pauseMenu"));
		Assert.Equal(0, Man.x);
		Run("click btnResume");
		Assert.False(MainScript.isPaused || Shown("pauseMenu"));
		Run("click pauseButton");
		Assert.True(MainScript.isPaused);
		Run("click btnMenu", "click btnCancel", "click btnMenu");
		Assert.False(MainScript.isPaused);
		// The goal spans x 980 to 1020, so putting the hero at 1000 wins within the next two
		// frames; pauseButton is then clicked after the win.
		Man = new Vector3(1000, 0, 0);
		Run("wait 2", "click pauseButton");
		Assert.True(MainScript.isWin);
		Assert.False(MainScript.isPaused);
	}

	[Fact]
	public void NextLevelThenBackToTheLevelMenu() {
		Host.Load("level1");
		Run("click btnSkip", "click btnExitYes", "click btnNext");
		Assert.Equal("level2", Level);
		Assert.Equal(2, data.cLevel);
		Run("click btnMenu", "click btnTitle");
		Assert.Equal("LevelMenu", Level);
	}

	[Fact]
	public void SkipAsksFirstAndCountsTheLevelPassed() {
		Host.Load("level1");
		Run("click btnSkip");
		Assert.Equal("skip", quitmenu.quitmenu_.type);
		Assert.True(Shown("quitmenu") && !Shown("PanelMenu"));
		Run("click btnExitNo");
		Assert.True(Shown("PanelMenu"));
		Assert.False(Shown("quitmenu") || MainScript.isWin);
		Run("click btnSkip", "click btnExitYes");
		Assert.True(MainScript.isWin && Shown("winMenu") && !Shown("quitmenu"));
		Assert.Equal(1, data.levelPassed);
		// The saved skip record is two whole numbers joined by an underscore.
		Assert.Matches(@"^\d+_\d+$", PlayerPrefs.GetString("skipData"));
	}

	[Fact]
	public void QuitMenuAnswersOnlyASkipAndNeedsTheCachedPanel() {
		Host.Load("level1");
		// Opening the menu for "quit" sets type to quit, which Yes does not act on.
		quitmenu.quitmenu_.showMenu("quit");
		Run("click btnExitYes");
		Assert.False(MainScript.isWin);
		// With the cached panel cleared, No leaves the quit menu open.
		ButtonClick.panelmenu = null;
		Run("click btnExitNo");
		Assert.True(Shown("quitmenu"));
	}

	[Fact]
	public void MoveWalksFacesAndStopsAtTheWall() {
		Host.Load("level1");
		Run("key RightArrow 10");
		Assert.Equal(50, Man.x, 1);
		Assert.Equal(1, T("man").localScale.x);
		Run("key LeftArrow 30");
		// The wall's right side is at x -50 and the hero is 15 half-wide, so he stops near -35.
		Assert.InRange(Man.x, -36, -30);
		Assert.Equal(-1, T("man").localScale.x);
		// Const.IS_PC is false on Android, so the tilt of 0.3 rather than the keys now moves him,
		// to the right and facing right.
		Run("platform Android", "tilt 0.3", "wait 10");
		Assert.True(Man.x > -20);
		Assert.Equal(1, T("man").localScale.x);
	}

	[Fact]
	public void InTheAirTheDirectionIsSetOnceUntilLanding() {
		Host.Load("level1");
		// The jump is followed by 5 frames of Left while in the air, which sets his air direction.
		Run("key Space", "key LeftArrow 5");
		float x = Man.x;
		Run("key RightArrow 10");
		Assert.True(Man.x < x);
		Assert.Equal(-1, T("man").localScale.x);
		// Sixty frames let him land, after which Right turns him again.
		Run("wait 60", "key RightArrow 5");
		Assert.Equal(1, T("man").localScale.x);
	}

	[Fact]
	public void JumpNeedsGroundUnderTheMiddleOrASide() {
		Host.Load("level1");
		// Within 5 frames of the jump he is above y 20, and 80 more frames bring him back onto the
		// ground top at y 0.
		Run("key Space", "wait 5");
		Assert.True(Man.y > 20);
		Run("wait 80");
		Assert.InRange(Man.y, 0, 1);
		// At x 1400 he spans 1385 to 1415, past the ground's end at 1300, so the jump does nothing
		// and he keeps falling.
		Man = new Vector3(1400, 100, 0);
		Run("key Space", "wait 5");
		Assert.True(Man.y < 100);
		// Past the ground's end at 1300 only the probe on the left finds ground.
		Man = new Vector3(1310, 0, 0);
		Run("key Space", "wait 5");
		Assert.True(Man.y > 20);
	}

	[Fact]
	public void FlipTurnsTheHeroAndHeFallsUp() {
		Host.Load("level1");
		// The flip turns him upside down, at y 50, and with gravity reversed he falls up toward
		// the ceiling at y 300.
		Run("key S");
		Assert.Equal(-1, data.gDir);
		Assert.Equal(50, Man.y, 1);
		Assert.Equal(-1, T("man").localScale.y);
		Run("wait 40");
		Assert.True(Man.y > 200);
	}

	[Fact]
	public void AntiGravityZoneSetsDirectionFromItsFlipOnChangeOnly() {
		Host.Load("level1");
		// The zone spans x 600 to 700, so he is inside it at once, and his gravity flips upward.
		Man = new Vector3(650, 0, 0);
		Run("wait 5");
		Assert.Equal(-1, data.gDir);
		Assert.InRange(Man.y, 50, 100);
		// He stays in the zone, so the new direction comes from the flipped scale, delivered
		// through OnTriggerStay.
		T("antiG").localScale = new Vector3(1, -1, 1);
		Run("wait 2");
		Assert.Equal(1, data.gDir);
	}

	[Fact]
	public void MakeBoxLeavesABoxAndRestartsUntilNoIconIsLeft() {
		Host.Load("level1");
		// The box is left where he stood after walking, x 50, while he restarts at the origin and
		// one icon is used up.
		Run("key RightArrow 10", "key C");
		Assert.Equal(50, T("flybox(Clone)").position.x, 1);
		Assert.True(Shown("smoke(Clone)") && !Shown("boxicon_1"));
		Assert.Equal(new Vector3(), Man);
		Run("key C", "key C");
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("flybox").Length);
		Assert.Equal(2, T("triggerArea").GetComponent<TriggerArea>().nCreated);
	}

	[Fact]
	public void CoinFliesToTheBarAndCounts() {
		Host.Load("level1");
		// The first coin spans x 90 to 110, which he touches once his right side, at x + 15,
		// reaches 90.
		Run("key RightArrow 20");
		Assert.Equal(1, data.starCollected);
		Assert.Equal(1 / 1.2f, T("pbrCoin").GetComponent<pbrCoin>().myDes, 3);
		Run("wait 20");
		// Twenty frames later the collected coin has flown off and gone, leaving only the second
		// one.
		Assert.Single(GameObject.FindGameObjectsWithTag("coin"));
	}

	[Fact]
	public void GoalWinsTheLevel() {
		Host.Load("level1");
		Man = new Vector3(1000, 0, 0);
		Run("wait 2");
		Assert.True(MainScript.isWin && Shown("winMenu"));
		Assert.Equal(1, data.levelPassed);
	}

	[Fact]
	public void SwitchTogglesItsBar() {
		Host.Load("level1");
		for(int on = 1; on >= 0; on--) {
			// At x 250 he spans 235 to 265, clear of the switch at 340 to 360, so returning to 330
			// is a fresh OnTriggerEnter each round rather than a stay.
			Man = new Vector3(250, 0, 0);
			Run("wait 2");
			Man = new Vector3(330, 0, 0);
			Run("wait 2");
			Assert.Equal(on == 1, T("x_1").GetComponent<Switcher>().ison);
			// An open bar has a y scale of 0 and a closed one a y scale of 1.
			Assert.Equal(1 - on, T("barblock_1").localScale.y);
			Assert.Equal(on, T("x_1").GetComponent<tk2dSpriteAnimator>().CurrentFrame);
		}
	}

	[Fact]
	public void DieSpinsThenFails() {
		Host.Load("level1");
		// Dying first throws him up, then after 100 frames he is still spinning, and by 130 he has
		// dropped below y -100 and the fail menu shows.
		Run("send man die");
		Assert.True(Man.y > 0);
		Run("wait 100");
		Assert.False(MainScript.isFail);
		Run("wait 30");
		Assert.True(MainScript.isFail && Shown("failMenu"));
		Assert.True(Man.y < -100);
	}

	[Fact]
	public void AbsorbPullsShrinksThenWins() {
		Host.Load("level1");
		// Absorbing wins at once, but the win menu waits until the pull to spro0 at (1200, 100)
		// and the shrink to about a hundredth of his size are done.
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
