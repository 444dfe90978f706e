/*
 * Tests the pachinko scene through the pointer. A press above the line spends 75 coins and spawns
 * a ball that follows the pointer until release. A contact with the Smashy pocket unlocks the
 * offered smashy, while a slot hit first does not. The tests read the coin text, messages, the
 * button's triggers and the GameManager state after clearing or reloading the save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PachinkoTests : GameTest {
	static PachinkoManager Pm { get { return Find<PachinkoManager>(); } }

	// Into pachinko (tutorial seen) with these coins, saved as Start loads the save.
	static void Enter(int coins) {
		GameManager.coins = coins;
		GameManager.tutorials[8] = true;
		GameManager.Save();
		Load("pachinko", 0.1f);
	}

	static void Mouse(float x, float y, bool held) { Host.SetMouse(Screen(new Vector2(x, y)), held); Host.Step(); }

	static PachinkoBall Drop() {
		Mouse(0, 2, true);
		Mouse(0, 2, false);
		return Find<PachinkoBall>();
	}

	static void Into(PachinkoBall b, string slot) { Host.Collide(b.gameObject, GameObject.Find(slot), b.transform.position); }

	[Fact]
	public void ABallDroppedIntoTheSmashyPocketUnlocksTheSmashyShown() {
		Enter(160);
		Mouse(0, 2, true);
		PachinkoBall b = Find<PachinkoBall>();
		// 160 − 75 leaves 85 shown, and the 75 is recorded as spent.
		Assert.Equal("85", Pm.coins.text);
		Assert.Equal(75, GameManager.coinsSpentOnPachinko);
		Mouse(1, 3, true);
		Assert.Equal(new Vector2(1, 3), (Vector2)b.transform.position);
		Mouse(1, 3, false);
		Host.Run(0.5f);
		Assert.True(b.transform.position.y < 2);
		Into(b, "Smashy");
		Assert.True(Shows("You unlocked Shelly!!!"));
		Assert.StartsWith("Shelly", Pm.trophy.GetChild(0).name);
		Assert.Equal(1, GUIManager.newSmashy);
		GameManager.Clear();
		GameManager.Load();
		Assert.True(GameManager.unlockedsmashies[1]);
		Assert.Equal(0, GameManager.pachinkoSmashy);
	}

	[Theory]
	[InlineData(74, 2f)]
	[InlineData(75, -3f)]
	public void APressWithTooFewCoinsOrBelowTheLineSpawnsNothing(int coins, float y) {
		Enter(coins);
		Mouse(0, y, true);
		Assert.Null(Find<PachinkoBall>());
		Assert.Equal(coins, GameManager.coins);
	}

	[Theory]
	[InlineData(100, true)]
	[InlineData(150, false)]
	public void AnotherSlotFlashesTheButtonAndTheWindowSaysOutOfCoinsOnlyWhenTooFewAreLeft(int coins, bool outOf) {
		Enter(coins);
		PachinkoBall b = Drop();
		Assert.Equal(outOf, Shows("OUT OF COINS"));
		Into(b, "Slot0");
		Into(b, "Smashy");
		Assert.Equal(outOf, Pm.button.triggers.Contains("flash"));
		Assert.False(GameManager.unlockedsmashies[1]);
		Load("pachinko", 0.1f); Assert.Equal(coins - 75, GameManager.coins); // the spend was saved
	}

	[Fact]
	public void TheOfferIsALockedSmashyPachinkoGivesKeptAcrossVisitsUntilWon() {
		// Smashies 0 to 9 are unlocked except 7 and 9, which are not offered. The offer is 10 or
		// 11 and stays the same across visits; after a win it is the other, 21 − first, and the
		// cup shows it.
		for (int i = 0; i < 10; i++) GameManager.unlockedsmashies[i] = i != 7 && i != 9;
		Enter(75);
		int first = GameManager.pachinkoSmashy;
		Assert.Contains(first, new[] { 10, 11 });
		for (int i = 0; i < 3; i++) {
			Load("menu");
			Load("pachinko", 0.1f);
			Assert.Equal(first, GameManager.pachinkoSmashy);
		}
		Into(Drop(), "Smashy");
		Load("pachinko", 0.1f);
		Assert.Equal(21 - first, GameManager.pachinkoSmashy);
		Assert.StartsWith(GameManager.smashies[21 - first], GameObject.Find("Cup").transform.GetChild(0).name);
	}

	[Fact]
	public void TheFirstVisitShowsTheTutorialOnceAndBackRestoresTheMusicAndLoadsTheMenu() {
		// On a first visit the tutorial is open. A press then spawns no ball and back stays in
		// pachinko; after closing it, back restores the normal music and loads the menu, and the
		// next visit shows no tutorial.
		GameManager.coins = 100;
		Load("pachinko", 2.5f);
		PachinkoManager pm = Pm;
		AudioSource music = Music.instance.source;
		Assert.Same(pm.pachinkoMusic, music.clip);
		Assert.True(Shows("PACHINKO"));
		Mouse(0, 2, true);
		Mouse(0, 2, false);
		pm.backToMenu();
		Host.Step();
		Assert.Null(Find<PachinkoBall>());
		Assert.Equal("pachinko", Host.scene);
		Find<TutorialWindow>().close();
		pm.backToMenu();
		Host.Step();
		Assert.Same(pm.normalMusic, music.clip);
		Assert.Equal("menu", Host.scene);
		Load("pachinko", 2.5f);
		Assert.Null(Find<TutorialWindow>());
	}
}
