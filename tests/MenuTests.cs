/*
 * Tests the menu scenes and the save behind them. The helpers fill static GameManager arrays, then
 * save and clear so that each scene must read its state back from disk. They also open the world
 * select with its Settings panel and feed a horizontal swipe. The tests read visible texts,
 * toggles, static flags and the host's list of loaded scenes. They check world unlock rules,
 * settings applied and saved, the achievements list, the cutscene and credits flow, store restore,
 * opened links, and that a missing or cleared save starts a new game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menus: title, world select with its settings and achievements panels, credits, cutscene, and the save.
public class MenuTests : GameTest {
	/// <summary>
	/// Gives each of the world's 30 levels a score of 1000 and one star, then sets level 0's stars
	/// so the world totals the given count. For 40, level 0 holds 11; for 30 it holds 1.
	/// </summary>
	static void Beat(int world, int stars) {
		for (int l = 0; l < 30; l++) { GameManager.highscores[world, l] = 1000; GameManager.stars[world, l] = 1; }
		GameManager.stars[world, 0] = stars - 29;
	}

	/// <summary>
	/// After this, a scene load gets its state only from the save file.
	/// </summary>
	static void Saved() { GameManager.Save(); GameManager.Clear(); }

	static Settings Panel() { Load("worlds", 0.1f); return Find<Settings>(); }

	/// <summary>
	/// One moved touch held for the given frames, then released, then four seconds of play. In
	/// these tests each -60 swipe moves one world to the right.
	/// </summary>
	static void Swipe(float dx, int frames) {
		Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0) });
		Host.Step(frames);
		Host.SetTouches();
		Host.Run(4);
	}

	[Fact]
	public void TitleAppliesTheSavedSettingsAndGoesToTheWorlds() {
		// The settings are indexed as graphics, sound effects, music, combo. This save asks for
		// low graphics and music only, and the title applies it and resets the current smashy from
		// 5 to 0.
		GameManager.settings = new[] { true, false, true, false };
		GameManager.currentSmashy = 5;
		Saved();
		Load("title", 0.6f);
		// The title moves the camera off its start. It explodes by 3.1 s, plays its brick
		// animation by 5.4 s, and loads the worlds only 0.2 s after that.
		Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
		Host.Run(2.5f);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.True(Music.instance.source.isPlaying);
		Host.Run(2.3f);
		Assert.True(Find<Titlepage>().brickanim.isPlaying);
		Assert.True(LevelStyle.simple);
		Assert.False(AudioManager.settingenabled);
		Assert.False(AudioManager.comboenabled);
		Assert.Equal(0, GameManager.currentSmashy);
		Assert.Equal(new[] { "title" }, Host.loaded);
		Host.Run(0.2f);
		Assert.Equal(new[] { "title", "worlds" }, Host.loaded);
	}

	[Fact]
	public void WorldSelectOpensBeatenWorldsSwipesAndEnters() {
		// The first world's 30 stars open the second world and leave the rest locked; one swipe
		// left moves to world index 1.
		Beat(0, 30);
		Saved();
		Load("worlds", 1);
		Assert.Equal(new[] { true, true, false, false, false }, GameManager.unlockedworlds);
		Assert.True(Shows("World 1"));
		Swipe(-60, 10);
		Assert.Equal(1, GameManager.currentworld);
		Assert.True(Shows("World 2") && Shows("FROSTY PEAKS"));
		Find<ChooseWorld>().pressButton();
		Host.Run(1.1f);
		Assert.Equal("menu", Host.scene);
	}

	// The level select behind Enter
	[Fact]
	public void EnterLeadsToTheLevelSelectWhereOnlyOpenLevelsLoad() {
		Load("worlds", 1);
		Find<ChooseWorld>().pressButton();
		Host.Run(1.1f);
		Assert.Equal("menu", Host.scene);
		// In a new game Level2 is locked, so its button loads nothing, while Level1 loads
		// Level_1_1.
		foreach (string level in new[] { "Level2", "Level1" }) {
			GameObject.Find(level).GetComponent<Button>().onClick.Invoke();
			Host.Step();
		}
		Assert.Equal(new[] { "worlds", "menu", "Level_1_1" }, Host.loaded);
	}

	[Fact]
	public void SettingsTogglesChangeTheGameAndAreSavedOnClose() {
		Settings s = Panel();
		// Opening the panel holds world selection off, and each toggle takes effect at once.
		// Closing it turns selection back on and saves the four toggles.
		s.toggleSettings(true);
		Assert.False(ChooseWorld.able);
		s.graphics.isOn = true;
		s.sfx.isOn = false;
		s.music.isOn = false;
		s.combo.isOn = false;
		Assert.True(LevelStyle.simple && Shows("GRAPHICS: LOW"));
		Assert.False(AudioManager.settingenabled || AudioManager.comboenabled);
		Assert.Equal(0, Music.instance.source.volume);
		s.toggleSettings(false);
		Assert.True(ChooseWorld.able && Find<ChooseWorld>().button.activeSelf);
		GameManager.Clear();
		GameManager.Load();
		Assert.Equal(new[] { true, false, false, false }, GameManager.settings);
	}

	[Fact]
	public void AchievementsListOneOpenPerGroupAndCompletedOnes() {
		// Achievement 1 at -1 lists as complete and achievement 7 at 40 shows 40/100. The later
		// entries of each group stay hidden, and reopening the panel rebuilds the same 15 rows
		// instead of adding more.
		GameManager.achievements[1] = -1;
		GameManager.achievements[7] = 40;
		Saved();
		Settings s = Panel();
		s.toggleAchievements(true);
		Host.Step(25);
		AchievementNode[] n = Object.FindObjectsOfType<AchievementNode>();
		string[] rows = n.Select(a => a.title.text + " " + a.progress.text).ToArray();
		Assert.Equal(15, rows.Length);
		Assert.Contains("STARGAZER COMPLETE", rows);
		Assert.Contains("STARSTRUCK 0/90", rows);
		Assert.Contains("PIGGY BANK 40/100", rows);
		Assert.DoesNotContain(rows, r => r.StartsWith("SUPERNOVA") || r.StartsWith("MONEYBAGS") || r.StartsWith("???"));
		s.toggleAchievements(false);
		s.toggleAchievements(true);
		Host.Step(25);
		Assert.Equal(15, Object.FindObjectsOfType<AchievementNode>().Length);
	}

	[Fact]
	public void CutsceneTypesLightsUpAndGoesToTheBoss() {
		// Tutorial 7 is set so the boss level this cutscene loads does not send the player back
		// here. The black ambient light lets the test see it turn white.
		GameManager.tutorials[7] = true;
		RenderSettings.ambientLight = Color.black;
		Load("cutscene2", 0.5f);
		Text t = Find<CutsceneFunctions>().t;
		Assert.False(Music.instance.source.isPlaying);
		// Half a second in, the line is typed only partway. By 2.1 s it is complete, the ambient
		// light is white and the music plays at full volume; five seconds later the boss level
		// loads.
		Assert.StartsWith("DE", t.text);
		Assert.NotEqual("DEEP IN THE VOLCANO...", t.text);
		Host.Run(1.6f);
		Assert.Equal("DEEP IN THE VOLCANO...", t.text);
		Assert.Equal(Color.white, RenderSettings.ambientLight);
		Assert.True(Music.instance.source.isPlaying && Music.instance.source.volume == 1);
		Host.Run(5);
		Assert.Equal("level_3_31", Host.scene);
	}

	[Fact]
	public void CreditsRollAndGoBackToTheWorlds() {
		Load("credits", 3);
		Assert.True(Shows("CREDITS") && Shows("FLAMEY - THE SMASHY TEAM") && Shows("IXMENIA - THE SMASHY TEAM"));
		// Coins set to 7 after loading are still 7 after leaving the credits for the worlds.
		GameManager.coins = 7;
		Find<Credits>().title();
		Host.Step();
		Assert.Equal("worlds", Host.scene);
		Assert.Equal(7, GameManager.coins);
	}

	[Fact]
	public void SaveSurvivesARestart() {
		// Sets one value of each saved kind, saves, then resets the host and clears the game.
		// Loading the title must restore them all.
		GameManager.coins = 321;
		Beat(1, 40);
		GameManager.unlockedworlds[1] = GameManager.unlockedlevels[1, 5] = GameManager.unlockedsmashies[8] = true;
		GameManager.smashyhearts[8] = 1;
		GameManager.smashystars[8, 1, 4] = 3;
		GameManager.settings[2] = false;
		GameManager.revive_timer = new System.DateTime(2020, 1, 2, 3, 4, 5);
		GameManager.Save();
		Host.Reset();
		GameManager.Clear();
		Load("title", 0.1f);
		Assert.Equal(321, GameManager.coins);
		// 40 is the total given to world index 1 by Beat above.
		Assert.Equal(40, GameManager.totalStars());
		Assert.Equal(1000, GameManager.highscores[1, 29]);
		Assert.True(GameManager.unlockedworlds[1] && GameManager.unlockedlevels[1, 5] && GameManager.unlockedsmashies[8]);
		Assert.Equal(1, GameManager.smashyhearts[8]);
		Assert.Equal(3, GameManager.smashystars[8, 1, 4]);
		Assert.False(GameManager.settings[2]);
		// Music volume 0 follows from settings[2], the music toggle, being saved off.
		Assert.Equal(0, Music.instance.source.volume);
		Assert.Equal(new System.DateTime(2020, 1, 2, 3, 4, 5), GameManager.revive_timer);
	}

	// The rules that the menus above rest on.
	[Fact]
	public void AWorldOpensOnlyWithItsStarsAndThePreviousWorldBeaten() {
		// World index 1 gets 30 stars but no scores, and world index 2 gets a score on its last
		// level. Neither opens world index 2, and world index 4's saved flag comes back locked.
		Beat(0, 30);
		GameManager.stars[1, 0] = 30;
		GameManager.highscores[2, 29] = 1000;
		GameManager.unlockedworlds[4] = true;
		Saved();
		Load("worlds", 1);
		Assert.Equal(new[] { true, true, false, false, false }, GameManager.unlockedworlds);
		Assert.True(GameObject.Find("LAVA LAND").transform.Find("locked").gameObject.activeSelf);
		Assert.False(GameObject.Find("FROSTY PEAKS").transform.Find("locked").gameObject.activeSelf);
		// Two swipes reach world index 2, which shows LOCKED and hides both the enter and relay
		// buttons.
		Swipe(-60, 10);
		Swipe(-60, 10);
		Assert.Equal(2, GameManager.currentworld);
		ChooseWorld cw = Find<ChooseWorld>();
		Assert.True(Shows("LOCKED"));
		Assert.False(cw.button.activeSelf || cw.relaybutton.activeSelf);
	}

	[Fact]
	public void RelayOnABeatenWorldStartsItsFirstLevelInRelayMode() {
		// A beaten world shows its score total, 30 × 1000 = 30,000, and the relay button. Relay
		// sets relay mode, plays the world's first music clip and loads its first level.
		Beat(0, 30);
		Saved();
		Load("worlds", 1);
		ChooseWorld cw = Find<ChooseWorld>();
		Assert.True(Shows("30,000 PTS") && cw.relaybutton.activeSelf);
		cw.pressRelay();
		Assert.True(LevelManager.RELAY_MODE);
		Assert.Same(cw.music[0], Music.instance.source.clip);
		Host.Run(1.1f);
		Assert.Equal("Level_1_1", Host.scene);
	}

	[Fact]
	public void ANewlyOpenedWorldPlaysItsUnlockAndIsSaved() {
		Beat(0, 30);
		GameManager.currentworld = 1;
		Saved();
		// A pending unlock of 1 plays world index 1's opening animation once and holds selection
		// off for about a second. It then clears the pending value and saves the world as open.
		ChooseWorld.unlock = 1;
		Load("worlds", 1.1f);
		Transform p = GameObject.Find("FROSTY PEAKS").transform;
		Assert.Equal(1, p.GetComponent<Animation>().plays);
		Assert.Equal(1, p.Find("NewPlanet").childCount);
		Assert.False(ChooseWorld.able);
		Host.Run(1);
		Assert.True(ChooseWorld.able);
		Assert.Equal(0, ChooseWorld.unlock);
		Assert.True(Shows("World 2"));
		GameManager.Clear();
		GameManager.Load();
		Assert.True(GameManager.unlockedworlds[1]);
	}

	[Fact]
	public void SettingsComeFromTheSaveAndToggleBack() {
		// The saved settings are applied when the panel opens, with no sound. The three toggles
		// below each play one sound, while the save file still holds the values from before them
		// because the panel stays open.
		GameManager.settings = new[] { true, false, false, true };
		Saved();
		Settings s = Panel();
		AudioSource sfx = AudioManager.instance.source;
		int n = sfx.played.Count;
		s.toggleSettings(true);
		Assert.Equal(n, sfx.played.Count);
		Assert.True(LevelStyle.simple && Shows("GRAPHICS: LOW") && s.graphics.isOn && !s.sfx.isOn);
		Assert.Equal(0, Music.instance.source.volume);
		s.sfx.isOn = true;
		s.graphics.isOn = false;
		s.music.isOn = true;
		Assert.True(AudioManager.settingenabled && !LevelStyle.simple && Shows("GRAPHICS: HIGH"));
		Assert.Equal(n + 3, sfx.played.Count);
		Assert.Equal(1, Music.instance.source.volume);
		Assert.Contains("\"settings\":[true,false,false,true]", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "smashy.json")));
	}

	[Fact]
	public void ClearAndUnlockAllReloadTheWorlds() {
		Beat(0, 30);
		GameManager.coins = 50;
		Saved();
		Settings s = Panel();
		s.toggleSettings(true);
		// Unlock opens worlds 0 to 3 and reloads the scene. Clear resets to a new game, with no
		// coins or stars, and reloads again.
		s.unlockButton();
		Host.Step();
		Assert.Equal(2, Host.loaded.Count);
		Assert.Equal(new[] { true, true, true, true, false }, GameManager.unlockedworlds);
		Assert.True(ChooseWorld.able);
		Find<Settings>().clearButton();
		Host.Step();
		Assert.Equal(3, Host.loaded.Count);
		Assert.Equal(new[] { true, false, false, false, false }, GameManager.unlockedworlds);
		Assert.Equal(0, GameManager.coins + GameManager.totalStars());
	}

	[Fact]
	public void RestoreCreditsAndFeedbackButtons() {
		Settings s = Panel();
		s.toggleSettings(true);
		// Restore shows a requested message and then, one step later, a restored one. The feedback
		// button opens exactly one mailto link, and the credits button loads the credits.
		s.restorePurchases();
		Assert.True(Shows("RESTORE REQUESTED"));
		Host.Step();
		Assert.True(Shows("RESTORED!"));
		s.SendEmail();
		Assert.Equal("mailto:feedback@studio.example?subject=FEEDBACK&body=Smashy%20Brick%20sucks%20I%20hope%20you%20die.", Host.urls.Single());
		s.watchCredits();
		Host.Step();
		Assert.Equal("credits", Host.scene);
	}

	[Fact]
	public void CutsceneEventsEachDoTheirPart() {
		GameManager.tutorials[7] = true;
		Load("cutscene2");
		// With the animation events off, only the messages sent here drive the cutscene. At speed
		// 0.1, "type" shows the first word at once and the rest within 0.2 s, playing two sounds.
		Find<AnimationEvents>().enabled = false;
		CutsceneFunctions c = Find<CutsceneFunctions>();
		c.SendMessage("setSpeed", 0.1f);
		c.SendMessage("type", "A B");
		Assert.Equal("A", c.t.text);
		Host.Run(0.2f);
		Assert.Equal("A B", c.t.text);
		Assert.Equal(2, c.source.played.Count);
		c.SendMessage("red");
		// Stoperupt stops the LavaDie emission; 1.3 s after the shake it is emitting again, and
		// red has turned the text red.
		c.SendMessage("stoperupt");
		ParticleSystem lava = GameObject.Find("LavaDie").GetComponent<ParticleSystem>();
		Assert.False(lava.enableEmission);
		c.SendMessage("shake", 2);
		Host.Run(1.3f);
		Assert.True(lava.enableEmission && c.t.color == Color.red);
		c.SendMessage("title");
		Host.Step();
		Assert.Equal("title", Host.scene);
	}

	[Fact]
	public void CreditsShowSteveAndTheEndOnlyWhenHeIsUnlocked() {
		// With smashy 7 unlocked, the credits show its object, "THE END" and the story.
		GameManager.unlockedsmashies[7] = true;
		Saved();
		Load("credits");
		Credits c = Find<Credits>();
		Assert.True(c.steve.activeSelf);
		Assert.Equal("THE END", c.text.text);
		Assert.StartsWith("Flamey", c.story.text);
	}

	[Fact]
	public void AMissingSaveIsANewGame() {
		// With no save file, the title marks the game loaded with zero coins and only the first
		// world open.
		Load("title", 0.1f);
		Assert.True(GameManager.loaded);
		Assert.Equal(0, GameManager.coins);
		Assert.Equal(new[] { true, false, false, false, false }, GameManager.unlockedworlds);
	}
}
