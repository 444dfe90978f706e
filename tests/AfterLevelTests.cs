/*
 * Plays levels end to end through Host and checks what follows a win or a loss. Play and Win draw
 * trampolines and make contacts by hand, then step until the end screen settles. Bars are found by
 * their clone names and tapped by invoking their buttons' onClick. Reload clears GameManager and
 * loads the save file, so any value that survives it was written by Save. Advertisement.result and
 * SoomlaStore.paid decide how ads and purchases end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// After a level: the end screen and its bars, hearts, the smashy select, the trial, tutorials, redeemed achievements.
public class AfterLevelTests : GameTest {
	/// <summary>
	/// This is the live select menu; it tests false once the menu has closed.
	/// </summary>
	static ChooseSmashy Menu => ChooseSmashy.instance;
	static GameObject Smashy() => GameObject.FindGameObjectWithTag("circle");
	/// <summary>
	/// Spawned prefabs get a (Clone) suffix, so a bar that never spawned gives null.
	/// </summary>
	static GameObject Bar(string n) => GameObject.Find(n + "(Clone)");
	static string Text(GameObject g) => g.GetComponentInChildren<Text>().text;
	/// <summary>
	/// Invokes the first child Button's onClick directly, with no pointer input involved.
	/// </summary>
	static void Tap(GameObject g) => g.GetComponentInChildren<Button>().onClick.Invoke();
	static void Tap(string n) => Tap(GameObject.Find(n));
	/// <summary>
	/// Clear runs first so that Load has fresh arrays to fill in place; anything not saved is
	/// dropped.
	/// </summary>
	static void Reload() { GameManager.Clear(); GameManager.Load(); }
	static void Unlock(int smashy, bool current = true) {
		GameManager.unlockedsmashies[smashy] = true;
		if (current) GameManager.currentSmashy = smashy;
	}

	// As a player: draws trampolines, lets the smashy miss, breaks every brick with it (or the bottom does), then watches the end screen.
	static void Play(int draws = 1, int misses = 0, bool ball = true, Action frame = null) {
		Assert.True(LevelManager.instance.active);
		// Each stroke is 2 units long at y -4, above the 0.5 minimum, so each one spawns a
		// trampoline, and the first starts play.
		for (int i = 0; i < draws; i++) Draw(new Vector2(-1, -4), new Vector2(1, -4));
		GameObject bottom = GameObject.Find("Bottom");
		for (int i = 0; i < misses; i++) Host.Collide(Smashy(), bottom, new Vector2(0, -7));
		// Only bricks with destroyMe are hit. When ball is false, the Bottom object takes the
		// smashy's place in each contact.
		foreach (DestroyBrick d in Object.FindObjectsOfType<DestroyBrick>().Where(d => d.destroyMe))
			Host.Collide(ball ? Smashy() : bottom, d.gameObject, d.transform.position);
		// 720 steps is 12 seconds at the 60 steps a second implied by Swipe's 20 steps for a third
		// of a second. frame runs after every step.
		for (int i = 0; i < 720; i++) { Host.Step(); frame?.Invoke(); }
	}
	static void Win(string scene, int draws = 1, int misses = 0, bool ball = true) { Load(scene, 4); Play(draws, misses, ball); }

	static void OpenMenu() { Tap(GUIManager.instance.chooseSmashyButton); Host.Run(1); }
	// A finger slides across the smashy select for a third of a second: one smashy on (-1) or back (1).
	static void Swipe(int dir) {
		Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(40 * dir, 0) });
		Host.Step(20);
		// Clearing the touches ends the slide, and the next two seconds let the menu settle.
		Host.SetTouches();
		Host.Run(2);
	}

	[Fact]
	public void EndScreenCountsUpTheWinSavesItAndNextLoadsTheNextLevel() {
		List<int> shown = new List<int>();
		Load("Level_1_4", 4);
		// Reads the end screen's counter on every frame once it shows a number.
		Play(frame: () => { if (EndLevelUI.instance && EndLevelUI.instance.MYmath.text != "") shown.Add(int.Parse(EndLevelUI.instance.MYmath.text)); });
		EndLevelUI e = EndLevelUI.instance;
		Assert.Equal(2499, shown.Last()); // 5 bricks x 100, 4 trampolines left x 333, ACE 667
		// More than 10 distinct values in non-decreasing order means the score counts up rather
		// than jumping to its final value.
		Assert.True(shown.Distinct().Count() > 10 && shown.SequenceEqual(shown.OrderBy(x => x)));
		Assert.Equal(3, e.STARS);
		Assert.All(e.stars, s => Assert.Contains("start", s.triggers));
		Assert.Contains(e.header.text, e.smash3);
		Assert.Equal("ACE +667", e.ace.text);
		Assert.True(e.ace.transform.parent.gameObject.activeSelf);
		Assert.Contains("popup", e.nextBar.GetComponent<Animator>().triggers);
		Reload();
		// Level 4 is index 3, so the unlocked index 4 is level 5.
		Assert.Equal((2499, 3, true), (GameManager.highscores[0, 3], GameManager.stars[0, 3], GameManager.unlockedlevels[0, 4]));
		Tap(e.nextBar);
		Host.Step();
		// LevelManager.nextLevel builds Level_1_5 from world 1 and level 4 + 1.
		Assert.Equal("Level_1_5", Host.scene);
	}

	// Level 1-4: minPoints 500 (one star), two at 500 + 1000 x twoStars / threeStars = 833.3, three at 1500; a trampoline left is 333.
	[Theory]
	[InlineData(3, 1, false, 333, 0)] // bricks broken by the bottom score nothing
	[InlineData(3, 1, true, 833, 1)] // a third of a point short of two stars
	[InlineData(4, 1, true, 1166, 2)] // clutch: won on the last trampoline, +666
	[InlineData(5, 0, true, 1833, 3)] // clutch and ace (no miss), +667
	public void StarsComeAtTheThresholdsWithClutchAndAce(int draws, int misses, bool ball, int points, int stars) {
		Win("Level_1_4", draws, misses, ball);
		EndLevelUI e = EndLevelUI.instance;
		// The level starts with five trampolines, and each draw or miss uses one. With 3 draws and
		// 1 miss, 1 is left, worth 333; with the ball, the 5 bricks add 500 for 833, just under
		// 833.3. With 4 draws and 1 miss none are left: 500 + 666 = 1166. With 5 draws and no
		// miss: 500 + 666 + 667 = 1833.
		Assert.Equal((points, stars, stars), (GameManager.highscores[0, 3], e.STARS, GameManager.stars[0, 3]));
		Assert.Equal(draws + misses == 5, e.clutch.transform.parent.gameObject.activeSelf);
		Assert.Equal(misses == 0, e.ace.transform.parent.gameObject.activeSelf);
		// The header comes from the list for the star count; smash0 is a single string, so it is
		// wrapped in an array.
		Assert.Contains(e.header.text, new[] { new[] { e.smash0 }, e.smash1, e.smash2, e.smash3 }[stars]);
	}

	[Fact]
	public void AdBarPaysFiftyCoinsThenPachinkoTakesItsPlace() {
		GameManager.coins = 80;
		GameManager.highscores[0, 14] = 1;
		int ads = Advertisement.shown;
		Win("Level_1_4");
		Assert.Equal("Watch ad for 50 coins", Text(Bar("AdBar")));
		Assert.Null(Bar("PachinkoBar")); // not beside an ad
		Assert.Null(Bar("RateBar")); // only when no other bar came
		int coins = GameManager.coins;
		Tap(Bar("AdBar"));
		Host.Run(5);
		// Checks one ad shown, 50 coins paid, level 1-4's ad flag at [0,3] set, and achievement 12
		// at 1.
		Assert.Equal((coins + 50, ads + 1, true, 1), (GameManager.coins, Advertisement.shown, GameManager.watched_ad[0, 3], GameManager.achievements[12]));
		Assert.Null(Bar("AdBar"));
		Assert.Equal("PLAY PACHINKO", Text(Bar("PachinkoBar")));
		Tap(Bar("PachinkoBar"));
		Host.Run(4);
		Assert.Equal("pachinko", Host.scene);
		// Shows is true the first time the pachinko tutorial appears and false on the next load.
		Assert.True(Shows("PACHINKO")); // its tutorial, once
		Load("pachinko", 3);
		Assert.False(Shows("PACHINKO"));
	}

	[Fact]
	public void AnAdSkippedPaysNothingAndTheEndScreenGoesOn() {
		// The stub ad calls back with Skipped, so no reward is paid.
		Advertisement.result = ShowResult.Skipped;
		Win("Level_1_4");
		int coins = GameManager.coins;
		Tap(Bar("AdBar"));
		Host.Run(2);
		Assert.Equal(coins, GameManager.coins);
		Tap(EndLevelUI.instance.nextBar);
		Host.Step();
		Assert.Equal("Level_1_5", Host.scene);
	}

	[Fact]
	public void CheevoBarRedeemsACompletedCheevoOnce() {
		Win("Level_1_4");
		GameObject bar = Bar("CheevoBar");
		AchievementNode n = bar.GetComponent<AchievementNode>();
		Assert.Equal(("ACE", "1/1"), (n.title.text, n.progress.text));
		int coins = GameManager.coins;
		Tap(bar);
		Host.Run(4);
		// Redeeming removes the bar's Button.
		Assert.Null(bar.GetComponent<Button>()); // no second tap
		Reload();
		// Achievement 2 reads -1 once redeemed, and 50 coins were paid.
		Assert.Equal((coins + 50, -1), (GameManager.coins, GameManager.achievements[2]));
		Assert.Null(Achievements.showAchievement());
	}

	[Fact]
	public void FirstWinOfLevelThreeShowsNextOnceItsCheevoIsRedeemed() {
		GameManager.tutorials[2] = true;
		Win("Level_1_3");
		Animator next = EndLevelUI.instance.nextBar.GetComponent<Animator>();
		Assert.DoesNotContain("popup", next.triggers);
		// The Next bar's popup waits for this tap, which also sets FLAGS[3].
		Tap(Bar("CheevoBar"));
		Assert.Contains("popup", next.triggers);
		Reload();
		Assert.True(GameManager.FLAGS[3]);
	}

	[Fact]
	public void HeartBarAddsAHeartToASmashyThatLovesYouEnough() {
		Unlock(1);
		GameManager.smashylove[1] = 22;
		Win("Level_1_4");
		Assert.Equal(25, GameManager.smashylove[1]); // three stars the first time: +3
		Assert.Equal("Shelly LOVES YOU!!!", Text(Bar("HeartBar")));
		Tap(Bar("HeartBar"));
		Reload();
		// The heart bar raises Shelly's maximum from 3 to 4 and fills her hearts up to it.
		Assert.Equal((4, 4), (GameManager.smashyMAXhearts[1], GameManager.smashyhearts[1]));
	}

	[Fact]
	public void WorldBarAfterAWorldsLastLevelOpensTheNextWorld() {
		Load("Level_1_30", 4);
		// Bricks are killed with die() rather than by contacts.
		foreach (DestroyBrick d in Object.FindObjectsOfType<DestroyBrick>().Where(d => d.destroyMe)) d.die();
		Host.Run(12);
		Assert.Equal("WORLD 2 UNLOCKED!", Text(Bar("WorldBar")));
		Tap(Bar("WorldBar"));
		Host.Step();
		Assert.Equal("worlds", Host.scene);
		Reload();
		// currentworld is zero-based, so 1 means world 2.
		Assert.Equal((true, 1), (GameManager.unlockedworlds[1], GameManager.currentworld));
	}

	[Fact]
	public void RateBarAloneOpensTheStorePageOnce() {
		GameManager.tutorials[1] = true;
		GameManager.highscores[0, 14] = 1;
		Win("Level_1_2");
		Tap(Bar("RateBar"));
		// Host.urls records each link opened; exactly one is opened here.
		Assert.Equal(new[] { "market://details?id=com.examplestudio.smashybrick" }, Host.urls);
		Reload();
		Assert.True(GameManager.FLAGS[1]);
	}

	[Fact]
	public void ChallengeAtFiveOfFiveUnlocksASkinThatTheSelectToggles() {
		Unlock(7, false);
		Unlock(2); // level 1-2's challenge is Puff's
		// At 4 of 5, this win takes the challenge to 5.
		GameManager.activeChallenges[2] = 4;
		GameManager.tutorials[1] = true;
		Win("Level_1_2");
		Assert.Equal(new[] { "SKIN UNLOCKED: Puff", "5/5" }, Bar("ChallengeBar").GetComponentsInChildren<Text>().Select(t => t.text));
		int best = GameManager.highscores[0, 1];
		Win("Level_1_2", 5); // a replay for fewer points, three stars again
		// The saved best stays, and the challenge doesn't go past 5.
		Assert.Equal((best, 5), (GameManager.highscores[0, 1], GameManager.activeChallenges[2]));
		Load("Level_1_4", 4);
		OpenMenu();
		Tap("Challenge");
		// The Challenge button flips the sign; GameManager.smashyResourceLoader loads the skin
		// only at 5.
		Assert.Equal(-5, GameManager.activeChallenges[2]);
		Tap("Challenge");
		Assert.Equal(5, GameManager.activeChallenges[2]);
	}

	[Fact]
	public void LastHeartLeavesTheSmashyHeartbroken() {
		Unlock(1);
		GameManager.smashyhearts[1] = 1;
		Load("Level_1_4", 1);
		EnergySystem es = Find<EnergySystem>();
		// Loading with one heart left takes it, leaving Shelly at 0 and showing the sell-out
		// panel.
		Assert.Equal((0, true), (GameManager.smashyhearts[1], es.sellingout.activeSelf));
		Assert.Equal("Shelly is HEARTBROKEN!", es.heartbroken.text);
		OpenMenu();
		Assert.Equal(("HEARTBROKEN", "Pay coins to revive Shelly or watch an ad to revive everyone"), (Menu.text.text, Menu.flavor.text));
		Swipe(1);
		Tap("X"); // closed on Flamey: Shelly can't come back
		Host.Step();
		// Swiping back to Flamey and closing keeps Flamey current, with the SmashyFire component.
		Assert.Equal(0, GameManager.currentSmashy);
		Assert.NotNull(Smashy().GetComponent<SmashyFire>());
	}

	[Fact]
	public void ALevelCostsAHeartAndARunOutReviveTimerRefreshesThemAll() {
		Unlock(1);
		GameManager.smashyhearts[2] = 0;
		Load("Level_1_4", 1);
		Assert.Equal((2, false), (GameManager.smashyhearts[1], Find<EnergySystem>().sellingout.activeSelf));
		// The level start leaves the revive timer about six hours ahead.
		Assert.InRange((GameManager.revive_timer - DateTime.UtcNow).TotalHours, 5.9, 6);
		GameManager.revive_timer = DateTime.UtcNow.AddSeconds(-1); // six hours on
		OpenMenu();
		// Opening the menu after the timer has run out refills both smashies to 3 and resets the
		// timer to DateTime.MinValue.
		Assert.Equal((3, 3, DateTime.MinValue), (GameManager.smashyhearts[1], GameManager.smashyhearts[2], GameManager.revive_timer));
	}

	[Theory]
	[InlineData(0)] // Flamey, once hearts were met
	[InlineData(1)] // a bought smashy
	public void FlameyAndBoughtSmashiesHaveInfiniteHearts(int smashy) {
		GameManager.FLAGS[0] = GameManager.boughtsmashies[1] = true;
		Unlock(1, false);
		GameManager.currentSmashy = smashy;
		Load("Level_1_4", 4);
		Assert.True(Find<EnergySystem>().infiniteheart.activeSelf);
		// The level took no heart, so there are still 3.
		Assert.Equal(3, GameManager.smashyhearts[smashy]);
		OpenMenu();
		Assert.True(Menu.infiniteheart.activeSelf);
	}

	[Fact]
	public void SmashySelectFromTheHudBrowsesAndChoosesASmashy() {
		Unlock(1, false);
		Load("Level_1_4", 4);
		OpenMenu();
		// Opening the menu pauses the level.
		Assert.False(LevelManager.instance.active);
		Assert.Equal(("Flamey", "Flamey loves smashing bricks!"), (Menu.text.text, Menu.flavor.text));
		Swipe(-1);
		Assert.Equal(("Shelly", "Shelly loves smashing bricks!"), (Menu.text.text, Menu.flavor.text));
		Swipe(-1);
		// The third smashy, Puff, is locked: the choose button is hidden and pay is shown.
		Assert.Equal(("LOCKED", false, true), (Menu.text.text, Menu.button.activeSelf, Menu.paybutton.activeSelf));
		Tap(Menu.paybutton); // the store stays unpaid
		Host.Run(1);
		// SoomlaStore.asked records smashy 2's product; with paid false, nothing unlocks.
		Assert.Equal(new[] { SmashyAssets.product(2) }, SoomlaStore.asked);
		Assert.Equal(("LOCKED", false), (Menu.text.text, GameManager.unlockedsmashies[2]));
		Swipe(1);
		Tap(Menu.button);
		Host.Run(1.1f);
		Assert.False(Menu);
		Assert.NotNull(Smashy().GetComponent<SmashyShelly>());
		// Choosing closes the menu, puts a SmashyShelly on the level's smashy and resumes play.
		Assert.True(LevelManager.instance.active && !GUIManager.smashymenu);
	}

	[Fact]
	public void PayUnlocksAndBuysOnlyWhenTheStorePays() {
		Load("Level_1_4", 4);
		OpenMenu();
		Swipe(-1);
		// With paid set, the store completes the purchase, so after Reload Shelly is both unlocked
		// and bought.
		SoomlaStore.paid = true;
		Tap(Menu.paybutton);
		Host.Run(1);
		Assert.Equal("Shelly", Menu.text.text);
		Reload();
		Assert.True(GameManager.unlockedsmashies[1] && GameManager.boughtsmashies[1]);
	}

	[Theory]
	[InlineData(24, false, 0, 0, 24)] // too few coins: nothing
	[InlineData(25, false, 3, 0, 0)] // 25 coins revive the one shown
	[InlineData(0, true, 3, 3, 0)] // an ad revives everyone
	public void ReviveOneForTwentyFiveCoinsOrAllByAnAd(int coins, bool ad, int shelly, int puff, int left) {
		Unlock(2);
		Unlock(1);
		GameManager.smashyhearts[1] = 1;
		GameManager.smashyhearts[2] = 0;
		GameManager.coins = coins;
		Load("Level_1_4", 4);
		OpenMenu();
		// The menu opens on Shelly, the current smashy. 25 coins bring her from 1 heart to 3 and
		// leave Puff at 0, while an ad fills both.
		Tap(ad ? Menu.adbutton : Menu.coinbutton);
		Host.Run(1.5f);
		Assert.Equal((shelly, puff, left), (GameManager.smashyhearts[1], GameManager.smashyhearts[2], GameManager.coins));
	}

	[Fact]
	public void DunkysButtonOpensItsWindowOverTheSelect() {
		Unlock(4, false);
		Load("Level_1_4", 4);
		OpenMenu();
		Tap("DunkyButton");
		// ChooseSmashy.locked holds while the window is open; Close clears it and leaves the
		// select open.
		Assert.True(ChooseSmashy.locked && Find<TutorialWindow>().header.text == "DUNKY" && Shows("Dunky brings the team!"));
		Tap("Close");
		Host.Step();
		Assert.False(ChooseSmashy.locked || Find<TutorialWindow>());
		Assert.True(Menu && GUIManager.smashymenu);
	}

	[Fact]
	public void TrialOfferedAtTheStartLastsUntilAWinThenAsksToKeepIt() {
		Host.Run(35); // the roll is seeded with the second the level starts: at 35 it offers one
		Load("Level_2_1", 6);
		Assert.True(Shows("TRY SHELLY?"));
		Tap("Try");
		// Trying Shelly stores Flamey (0) as the previous smashy.
		Assert.Equal((1, 1, 0), (GameManager.currentSmashy, GameManager.trialSmashy, GameManager.previousSmashy));
		Draw(new Vector2(-1, -4), new Vector2(1, -4));
		GUIManager.instance.pause.isOn = true;
		Tap(GUIManager.instance.pauseRESTART); // the trial goes on and uses no heart
		Host.Run(6);
		Assert.Equal(("Level_2_1", 1, 3), (Host.scene, GameManager.currentSmashy, GameManager.smashyhearts[1]));
		Play();
		Assert.Equal("Keep Shelly forever?", Text(Bar("TrialBar")));
		// The win ends the trial and restores the previous smashy.
		Assert.Equal((0, 0), (GameManager.currentSmashy, GameManager.trialSmashy));
		Tap(Bar("TrialBar"));
		Assert.Equal(new[] { SmashyAssets.product(1) }, SoomlaStore.asked);
		// The store is asked for Shelly, but because it is unpaid she stays locked.
		Assert.False(GameManager.unlockedsmashies[1]);
	}

	[Fact]
	public void FirstLevelShowsItsWindowOnceAndTheHandPlaysItsSteps() {
		Load("Level_1_1", 5);
		TutorialHand hand = Find<TutorialHand>();
		// The first level opens its window with play paused and offers no trial.
		Assert.True(Shows("LEVEL 1") && !LevelManager.instance.active && !GameObject.Find("Try"));
		Tap("Close");
		Host.Step();
		Draw(new Vector2(-1, -4), new Vector2(1, -4));
		// The first trampoline moves the hand to step 1 and plays tutorial2.
		Assert.Equal((1, "tutorial2"), (hand.step, hand.GetComponent<Animation>().lastClip));
		GameObject brick = Find<DestroyBrick>().gameObject;
		Host.Collide(Smashy(), brick, brick.transform.position);
		Host.Run(1.2f); // the smashy falls after breaking a brick: step 2, then 3
		Assert.Equal(3, hand.step);
		Host.Run(1);
		Assert.False(hand);
		Reload();
		Load("Level_1_1", 5);
		// After Reload the window doesn't open again, and play starts at once.
		Assert.True(LevelManager.instance.active && !Find<TutorialWindow>());
	}

	[Fact]
	public void NewSmashyFromPachinkoGetsItsWindowWhenFirstChosen() {
		Unlock(1, false);
		GUIManager.newSmashy = 1;
		Load("Level_1_4", 4);
		// A pending newSmashy makes the select button flash.
		Assert.Contains("flash", GUIManager.instance.chooseSmashyButton.GetComponent<Animator>().triggers);
		OpenMenu();
		Swipe(-1);
		Tap(Menu.button);
		Host.Run(1.5f);
		Assert.True(Shows("NEW SMASHY!") && Shows("Shelly joins you!"));
		// The window clears newSmashy and holds play until Close is tapped.
		Assert.Equal((0, false), (GUIManager.newSmashy, LevelManager.instance.active));
		Tap("Close");
		Host.Step();
		Assert.True(LevelManager.instance.active);
	}
}
