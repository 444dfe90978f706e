/*
 * Runs the end-of-level results screen. Awake works out the star thresholds from the level's brick
 * count, and half a second later scoreRaise counts the score up, adds the leftover-trampoline,
 * clutch and ace bonuses, and awards stars as the running total crosses each threshold. It then
 * writes high scores, stars, unlocks, love and achievements into GameManager and saves. After that
 * it stacks reward banners one below another through spawnBar, keyed by type in the banners
 * dictionary. Banner buttons call handlers that play an ad, redeem coins, change scene, or remove
 * a banner and slide the ones below it up, while the outro flag blocks taps during transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;

public class EndLevelUI : MonoBehaviour {

	/// <summary>
	/// Coins granted when a rewarded ad finishes; the same value appears in the ad banner's label.
	/// </summary>
	public const int AD_MONEY = 50;
    /// <summary>
    /// Minimum number of seconds of Time.time between ad banners, measured against timeOfLastAd.
    /// </summary>
    public const int ADTIMER = 150;
	public const int PACHINKO_MONEY = 75;
	/// <summary>
	/// Static flags read by dip to log whether an offered ad was watched; dip resets both to false.
	/// </summary>
	public static bool showed_the_ad;
	public static bool watched_the_ad;
    /// <summary>
    /// Starts far in the past so that the first ad check always passes the ADTIMER gap.
    /// </summary>
    public static float timeOfLastAd = -1000000;
	public static EndLevelUI instance;

	/// <summary>
	/// Static, so the value carries across scene loads; scoreRaise increments it and evaluateStars
	/// resets it to zero right after analytics reports it.
	/// </summary>
	public static int tries = 0;
	/// <summary>
	/// stars holds the first, second and third star animators by index; dials are the two markers
	/// that Awake places on the points bar.
	/// </summary>
	public Animator[] stars;
	public Transform[] dials;
	/// <summary>
	/// Stars earned so far on this screen; checkStars raises it one at a time.
	/// </summary>
	public int STARS;

	public GameObject replayButton;
	public GameObject nextBar;
	public GameObject worldbar;
	public GameObject pachinkoBar;
	public GameObject showAdBar;
	public GameObject cheevoBar;
    public GameObject trialBar;
	public GameObject heartBar;
	public GameObject challengeBar;
	public GameObject rateBar;

	[HideInInspector] public bool win;
	[HideInInspector] public Text score;
	Text math;
	public Text MYmath;
	public Text header,header2;
	public Text ace, clutch;

	/// <summary>
	/// Its width grows with points and is capped at 7 units by addScore.
	/// </summary>
	public RectTransform pointsbar;

	/// <summary>
	/// Header phrases are picked at random by star count, and smash0 is used for zero stars.
	/// </summary>
	public string[] smash3, smash2, smash1;
	public string smash0;

	public ParticleSystem sparkle, loveParticle;
	public GameObject treasure;
	public AudioClip chaching, dading, heartFX, heartblurb;

	public GameObject coinConfetti;
	/// <summary>
	/// Hearts worked out in evaluateStars and emitted as particles; it is zeroed when the current
	/// smashy can't receive love.
	/// </summary>
	int love;

	int points;
	/// <summary>
	/// minPoints is the one-star threshold; points_per_tram is the bonus for each leftover
	/// trampoline.
	/// </summary>
	int minPoints;
	int points_per_tram;
	/// <summary>
	/// outro blocks banner taps while a scene change, ad or coin animation runs; loaded makes every
	/// later `if(!loaded)` wait in scoreRaise get skipped.
	/// </summary>
	bool outro,loaded;
	/// <summary>
	/// Set when a pachinko banner is spawned or scheduled; the replacement paths check it so they
	/// don't offer a second one.
	/// </summary>
	bool showpachinko;
	/// <summary>
	/// Update only honours skip taps once the count-up has begun.
	/// </summary>
	bool activeload;

	/// <summary>
	/// Keys of the banners dictionary. Dictionary.Add throws on a duplicate key, so each type can
	/// be present only once at a time.
	/// </summary>
	enum BarType {
		Pachinko,
		Advert,
		Cheevo,
		Next, 
		World,
		Challenge,
		Heart,
		Rate,
        Trial,
	};
	/// <summary>
	/// Counts every spawnBar call, replacements included; the trial, pachinko, achievement and rate
	/// banners appear only while it is below three.
	/// </summary>
	int bars;
	Dictionary<BarType, GameObject> banners;

	/// <summary>
	/// Stays 1 until the first banner spawns, then becomes 2; it gates the rate banner and doubles
	/// the delay before the Next banner.
	/// </summary>
	int twobar = 1;

	bool firsttime;

	static int world, level;

	Cheevo cheevo;
	bool freemoney;
	/// <summary>
	/// Index of the world unlocked by this clear, or 0 when none was.
	/// </summary>
	int unlockworld;
	/// <summary>
	/// Snapshot taken before scoreRaise writes the high score, so a first clear of that level still
	/// reads as no prior score.
	/// </summary>
	int initialscore;
	/// <summary>
	/// Holds the trial smashy index, because spawnBar clears GameManager.trialSmashy before the
	/// purchase button can be tapped.
	/// </summary>
	int trialguy;
	bool challengecomplete;

	void Awake()
	{
		instance = this;
		banners = new Dictionary<BarType, GameObject>();
		world = GameManager.currentworld;
		level = GameManager.currentlevel[world];
		score = GameObject.Find("TrampolineCount").GetComponent<Text>();
		score.GetComponent<Canvas>().sortingOrder = 100;
		math = GameObject.Find("Score").GetComponent<Text>();
		// Delays the count-up by half a second.
		Invoke("activate",0.5f);
		points = 0;
		// Example: brickMultiplier 1 and 20 bricks give minPoints 2000; one star needs minPoints
		// and three stars need three times that.
		minPoints = (int)((LevelManager.instance.brickMultiplier * 100f) * GameplayManager.instance.totalbricks);
		// Each leftover trampoline is worth 2×minPoints/threeStars, so threeStars spare
		// trampolines bridge the gap from one to three stars. With minPoints 2000 and threeStars
		// 4, each is worth 1000.
		points_per_tram = (minPoints * 2 / LevelManager.instance.threeStars);
		dials[0].transform.localPosition = new Vector3(-1.75f,0.32f,0);
		// The dials span 3.5 units starting at x = -1.75, and the second sits at
		// twoStars/threeStars of that span; twoStars 2 and threeStars 4 put it at x = 0.
		dials[1].transform.localPosition = new Vector3(-1.75f + 3.5f * ((float)LevelManager.instance.twoStars / LevelManager.instance.threeStars),0.32f,0);

		// If level + 1 runs past the array bounds, the exception is swallowed and firsttime stays
		// false.
		try {
			firsttime = !GameManager.unlockedlevels[world,level + 1];
		} catch {
		}
		print("First time?" + firsttime);

		initialscore = GameManager.highscores[0,2];

		// Assigning null drops any handlers already attached, leaving onMarketPurchase as the only
		// subscriber; OnDestroy removes it again.
		StoreEvents.OnMarketPurchase = null;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
	}

	void Update()
	{
		// A tap after the count-up starts sets loaded, which fast-forwards scoreRaise by skipping
		// its remaining optional pauses.
		if(!loaded)
		if(activeload)
		if(Input.GetMouseButtonDown(0)) {
			loaded = true;
            Shake.instance.shake(1, 1);
		}
	}
	void activate()
	{
		if(score != null)
			StartCoroutine("scoreRaise");
	}
	IEnumerator scoreRaise()
	{
		score.color = Color.white;
		tries++;
        score.gameObject.layer = LayerMask.NameToLayer("UI");
		
		yield return new WaitForSeconds(0.5f);
		activeload = true;
		int newscore = GameplayManager.instance.score;
		int leftover = GameplayManager.instance.trampolinesLeft;
		float time = 0;
		// time rises at twice the frame time, so the count-up takes about half a second plus star
		// pauses. For example, with newscore 3000, at time 0.5 points is 1500 and the remaining
		// 1500 is shown in math.
		while(time < 1) {
			time += Time.deltaTime * 2;
			points = (int)(time * newscore);
			addScore(3);
			math.text = "" + Mathf.Max(0,(newscore - points));
			MYmath.text = "" + points;
			if(checkStars(points) && !loaded)
				yield return new WaitForSeconds(0.5f);
			yield return null;
		}
		// The last step of the loop can overshoot time 1, so the exact score is restored here.
		points = newscore;
		math.text = "";
		MYmath.text = "" + points;
		// With no trampolines left, the clutch bonus adds two trampolines' worth of points.
		if(leftover == 0) {
			if(!loaded)
				yield return new WaitForSeconds(0.5f);
			AudioManager.instance.playSound(0);
			Shake.instance.shake(1, 1);
			clutch.transform.parent.gameObject.SetActive(true);
			clutch.text = "CLUTCH +" + points_per_tram * Mathf.Min(2, LevelManager.instance.threeStars - LevelManager.instance.twoStars);
			points += points_per_tram * 2;
			MYmath.text = "" + points;
			Achievements.addToAchievement(3);
			addScore(30);
			if(checkStars(points)) {
				checkStars(points);
				if(!loaded)
					yield return new WaitForSeconds(0.5f);
			}
		}
		// Counts the leftover trampolines down one at a time, adding points_per_tram, checking
		// stars and playing a tick at each step.
		while(leftover > 0) {
			leftover --;
			score.text = "" + leftover;
			points += points_per_tram;
			MYmath.text = "" + points;
			addScore(30);
			if(checkStars(points) && !loaded)
				yield return new WaitForSeconds(0.5f);
			AudioManager.instance.playSound(0);
			if(!loaded)
				yield return new WaitForSeconds(0.1f);
		}
		// An ace adds two trampolines' worth plus one point.
		if(GameplayManager.ace) {
			if(!loaded)
				yield return new WaitForSeconds(0.5f);
			AudioManager.instance.playSound(0);
			ace.text = "ACE +" + (points_per_tram * Mathf.Min(2, LevelManager.instance.threeStars - LevelManager.instance.twoStars) + 1);
			ace.transform.parent.gameObject.SetActive(true);
			points += points_per_tram * 2 + 1;
			MYmath.text = "" + points;
			Achievements.addToAchievement(2);
			addScore(30);
			if(checkStars(points)) {
				checkStars(points);
				if(!loaded)
					yield return new WaitForSeconds(0.5f);
			}
		}

		// Keeps the best score ever recorded for this level.
		GameManager.highscores[world,level] = Mathf.Max(GameManager.highscores[world,level], points);

		// Both calls use the final STARS value after all bonuses have been added.
		challengecomplete = checkChallenge(STARS);
        evaluateStars(STARS);

		// Achievement progress is recorded before the save, and showAchievement's result decides
		// whether an achievement banner is offered later.
		achievementCheck();
		GameManager.Save();
		cheevo = Achievements.showAchievement();
		if(!loaded)
			yield return new WaitForSeconds(1f);
		score.gameObject.SetActive(false);
		
		if(STARS == 3) {
			header.text = smash3[UnityEngine.Random.Range(0,smash3.Length)];
		} else if(STARS == 2) {
			header.text = smash2[UnityEngine.Random.Range(0,smash2.Length)];
		} else if(STARS == 1) {
			header.text = smash1[UnityEngine.Random.Range(0,smash1.Length)];
		} else {
			header.text = smash0;
		}
		header2.text = header.text;
		if(!loaded)
			AudioManager.instance.playSound(5);
		// When recording is supported or running in the editor, this tags and stops the recording,
		// shows the replay button, removes "circle"-tagged objects and spawns an enlarged copy of
		// the current smashy playing its "W" trigger.
		if(Everyplay.IsSupported() || Application.isEditor) {
			Everyplay.SetMetadata("level_name",(GameManager.currentlevel[world]+1));
			Everyplay.SetMetadata("stars",STARS);
			Everyplay.SetMetadata("flavor",header.text);
			Everyplay.SetMetadata("world",(world + 1));
			Everyplay.SetMetadata("smashy",GameManager.smashies[GameManager.currentSmashy]);
			Everyplay.StopRecording();
			yield return new WaitForSeconds(0.3f);
			replayButton.SetActive(true);
			AudioManager.instance.playSound(0);
			GameObject[] ball = GameObject.FindGameObjectsWithTag("circle");
			for(int i = 0; i < ball.Length; i++)
				Destroy(ball[i]);
			GameObject smashy = Instantiate(GameManager.smashyResourceLoader(GameManager.currentSmashy));
			smashy.transform.position = new Vector3(0,4,-1.5f);
			smashy.transform.Rotate(-5,-15,3);
			smashy.transform.localScale *= 1.8f;
			Animator[] anims = smashy.GetComponentsInChildren<Animator>();
			for(int i = 0; i < anims.Length; i++) {
				anims[i].SetTrigger("W");
			}
			// Smashy 12 also plays a sound from its WinSound component.
			if(GameManager.currentSmashy == 12) 
                AudioManager.instance.playSound(smashy.GetComponent<WinSound>().sound());
		}
        yield return new WaitForSeconds(0.3f);
		// Heart particles appear only for an unbought, non-default smashy with at most five max
		// hearts; the emission rate scales as love/25.
		if(GameManager.currentSmashy != 0 && !GameManager.boughtsmashies[GameManager.currentSmashy]) {
			if(GameManager.smashyMAXhearts[GameManager.currentSmashy] <= 5) {
				loveParticle.Emit(love);
				AudioManager.instance.playSoundPitched(heartblurb);
				loveParticle.emissionRate = GameManager.smashylove[GameManager.currentSmashy] / 25f;
				loveParticle.Play();
			}
		}

		bool adactive = false;

		// Banners spawn in a fixed order, each after a half-second wait, and spawnBar places each
		// one 1.65 units below the last.
		if(unlockworld > 0) {
			yield return new WaitForSeconds(0.5f);
			spawnBar(BarType.World);
		}
		if(challengecomplete) {
			yield return new WaitForSeconds(0.5f);
			spawnBar(BarType.Challenge);
		} else {
			// The heart banner appears once love exceeds the amount for the current max hearts by
			// 25. With MAXhearts 3 it needs love ≥ 25; with MAXhearts 4 it needs ≥ 50.
			if(GameManager.smashylove[GameManager.currentSmashy] - (25 * (GameManager.smashyMAXhearts[GameManager.currentSmashy]-3)) >= 25) {
				yield return new WaitForSeconds(0.5f);
				spawnBar(BarType.Heart);
			}
		}

		print("Time since last ad: " + (Time.time - timeOfLastAd));
        // The ad banner needs four things: no ad watched for this level, a ready ad provider, a
        // level past the first three of world 0, and ADTIMER seconds since the last ad banner. The
        // timer restarts when the banner is offered, not when the ad is watched.
        if (!GameManager.watched_ad[world,level]) {
            if (AdColony.IsV4VCAvailable(MyV4VC.getZoneID(0)) || Advertisement.IsReady()) {
                if (level > 2 || world > 0) {
                    if (Time.time - timeOfLastAd > ADTIMER) {
                        adactive = true;
                        yield return new WaitForSeconds(0.5f);
                        spawnBar(BarType.Advert);
                        timeOfLastAd = Time.time;
                    }
                }
            }
        }



        // A trial banner takes precedence over pachinko; pachinko also needs enough coins, a
        // locked smashy remaining, and no ad banner on this screen.
        if(bars < 3) {
            if(GameManager.trialSmashy != 0) {
                yield return new WaitForSeconds(0.5f);
                spawnBar(BarType.Trial);
            } else if(GameManager.coins >= PACHINKO_MONEY && !GameManager.areAllSmashiesUnlocked() && !adactive) {
                yield return new WaitForSeconds(0.5f);
                spawnBar(BarType.Pachinko);
			}
        }


		// The achievement banner is held back on the first two levels of the first world.
		if(bars < 3)
		if(cheevo != null) {
			if(GameManager.currentworld != 0 || GameManager.currentlevel[GameManager.currentworld] > 1) {
				yield return new WaitForSeconds(0.5f);
				spawnBar(BarType.Cheevo);
			}
		}

		// From here on, Update stops treating taps as skips.
		loaded = true;



		// The rate banner is offered once, guarded by FLAGS[1], only when no other banner spawned
		// on this screen and world 0's level index 14 has a score.
		if(twobar == 1) {
			if(!GameManager.FLAGS[1])
			if(GameManager.highscores[0,14] > 0)
			if(bars < 3) {
				GameManager.FLAGS[1] = true;
				GameManager.Save();
				spawnBar(BarType.Rate);
			}
		}

		// Waits 0.3 s when no banner spawned and 0.6 s after any.
		yield return new WaitForSeconds(0.3f * twobar);


		// On the first world's level index 2, the Next banner waits until FLAGS[3] is set or a
		// prior score exists; tapAchievement spawns it itself in that case. ContainsKey prevents a
		// duplicate Add.
		if((GameManager.currentlevel[0] != 2 || GameManager.currentworld != 0 || GameManager.FLAGS[3] || initialscore > 0) && !banners.ContainsKey(BarType.Next)) {
			spawnBar(BarType.Next);
		}

		yield return new WaitForSeconds(0.3f);
	}
	/// <summary>
	/// Returns true only when smashy 7 is unlocked, the level gave three stars, the level's
	/// challenge smashy is the one in use and the challenge is still pending. It then counts the
	/// progress and clears the pending flag, so the same level can't count twice.
	/// </summary>
	bool checkChallenge(int starcount)
	{
		if(GameManager.unlockedsmashies[7])
		if(starcount == 3)
		if(GameManager.CHALLENGES[world,GameManager.currentlevel[world]] == GameManager.currentSmashy)
		if(GameManager.currentChallenges[world,GameManager.currentlevel[world]]) {
			GameManager.activeChallenges[GameManager.currentSmashy]++;
			GameManager.currentChallenges[world,GameManager.currentlevel[world]] = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// love traced: a first clear gives starcount + 1 - 1 = starcount; improving an earlier result
	/// gives starcount - 1; no improvement gives starcount - 3, which is later clamped at 0. Three
	/// stars first time gives 3, and repeating three stars gives 0.
	/// </summary>
	void evaluateStars(int starcount)
	{
		love = starcount;
		// The rise in total stars feeds achievement group 1, and crossing 270 in total sets
		// activeChallenges[7] to 5.
		int starsbefore = GameManager.totalStars();

		if(GameManager.stars[world,GameManager.currentlevel[world]] < starcount) {
			if(GameManager.stars[world,GameManager.currentlevel[world]] == 0) {
				love+=1;
			} else
				love = love;
			GameManager.stars[world,GameManager.currentlevel[world]] = starcount;
		} else {
			love -= 2;
		}
		love -= 1;
		if(GameManager.stars[world,GameManager.currentlevel[world]] > 3)
			GameManager.stars[world,GameManager.currentlevel[world]] = 3;

		if(GameManager.smashystars[GameManager.currentSmashy,world,GameManager.currentlevel[world]] < starcount)
			GameManager.smashystars[GameManager.currentSmashy,world,GameManager.currentlevel[world]] = starcount;

		int starsafter = GameManager.totalStars();
		if(starsafter > starsbefore) {
			Achievements.addToAchievementGroup(1, starsafter-starsbefore);

			if(starsbefore < 270)
			if(starsafter >= 270) {
				//Unlocked all
				GameManager.activeChallenges[7] = 5;
				GameManager.Save();
			}
		}


		// World i unlocks when the previous world's level index 29 has a positive score;
		// unlockworld ends at the highest index newly unlocked.
		for(int i = 1;i < GameManager.UNLOCKSTARS.Length - 1;i++) {
			if(GameManager.highscores[i-1,29] > 0)
			if(!GameManager.unlockedworlds[i])
			{
				GameManager.unlockedworlds[i] = true;
				ChooseWorld.unlock = i;
				unlockworld = i;
			}
		}

		// Marks this level and the next one unlocked, with the next level capped at index 29.
		GameManager.unlockedlevels[world,GameManager.currentlevel[world]] = true;
		if(GameManager.currentlevel[world] < 29)
			GameManager.unlockedlevels[world,GameManager.currentlevel[world]+1] = true;

		analytics(starcount);

		tries = 0;
		// Love is credited only to an unbought, non-default smashy with at most five max hearts;
		// otherwise it is zeroed so no hearts are emitted.
		love = Mathf.Max(love,0);
		if(GameManager.smashyMAXhearts[GameManager.currentSmashy] <= 5) {
			if(!GameManager.boughtsmashies[GameManager.currentSmashy]) {
				if(GameManager.currentSmashy != 0) {
                    GameManager.addLove(love);
                    
				} else
					love = 0;
			} else {
				love = 0;
			}
		} else
			love = 0;
	}
	/// <summary>
	/// Default slot sits 1.65 units below each existing banner; with two banners already present,
	/// the new one goes to y = 0.48 - 3.3 = -2.82.
	/// </summary>
	void spawnBar(BarType type)
	{
		spawnBar(type,.48f - (1.65f * banners.Count));
	}
	/// <summary>
	/// Builds the banner for the given type, wires its button, parents it under the first child and
	/// registers it. Dictionary.Add throws if the type is already present, so replaceBar removes
	/// the old key first.
	/// </summary>
	void spawnBar(BarType type, float ypos)
	{
		GameObject item = null;
		bars++;
		twobar = 2;
		if(type == BarType.Pachinko) {
			item = Instantiate(pachinkoBar);
			item.GetComponentInChildren<Button>().onClick.AddListener(loadPachinko);
			AudioManager.instance.playSound(chaching);
			showpachinko = true;
		} else if(type == BarType.Advert) {
			item = Instantiate(showAdBar);
			item.GetComponentInChildren<Button>().onClick.AddListener(loadAdvertisement);
			item.GetComponentInChildren<Text>().text = "Watch ad for " + AD_MONEY + " coins";
			showed_the_ad = true;
			AudioManager.instance.playSoundNoPitch(25);
		} else if(type == BarType.Cheevo) {
			item = Instantiate(cheevoBar);
			item.GetComponentInChildren<Button>().onClick.AddListener(tapAchievement);
			item.GetComponent<AchievementNode>().Spawn(cheevo);
			AudioManager.instance.playSound(dading);
		} else if(type == BarType.Trial) {
            item = Instantiate(trialBar);
            item.GetComponentInChildren<Button>().onClick.AddListener(tapTrialPurchase);
            Text[] mytext = item.GetComponentsInChildren<Text>();
            mytext[0].text = "Keep " + GameManager.smashies[GameManager.currentSmashy] + " forever?";
            AudioManager.instance.playSound(chaching);
            // The price comes from the store's market item, and the catch falls back to "0.99"
            // when the lookup, cast or access fails.
            string normprice = "0.99";
            try
            {
                PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId(SmashyAssets.product(GameManager.currentSmashy));
                MarketItem marketItem = (pvi.PurchaseType as PurchaseWithMarket).MarketItem;
                if (marketItem != null)
                {
                    if (marketItem.MarketPriceAndCurrency != null && !string.IsNullOrEmpty(marketItem.MarketCurrencyCode))
                    {
                        mytext[1].text = marketItem.Price.ToString("n2") + " " + marketItem.MarketCurrencyCode;
                    }
                    else
                    {
                        mytext[1].text = marketItem.Price.ToString("n2");
                    }
                }
                else
                {
                    mytext[1].text = normprice;
                }
            }
            catch
            {
                mytext[1].text = normprice;
            }
            // Offering this banner ends the trial: the trial smashy is remembered, trialSmashy is
            // cleared, the previous smashy is restored and the change is saved.
            trialguy = GameManager.trialSmashy;
            GameManager.trialSmashy = 0;
            GameManager.currentSmashy = GameManager.previousSmashy;
            GameManager.Save();
		} else if(type == BarType.Next) {
			// The Next banner is an existing scene object, so it is not instantiated and keeps its
			// own position.
			item = nextBar;
		} else if(type == BarType.World) {
			item = Instantiate(worldbar);
			item.GetComponent<Button>().onClick.AddListener(loadWorld);
			item.GetComponentInChildren<Text>().text = "WORLD " + (unlockworld + 1) + " UNLOCKED!";
				// The planet prefab is loaded from Resources by its 1-based world number.
				GameObject newworld = (GameObject)Instantiate(Resources.Load("Planets/" + (unlockworld+1)));
			newworld.transform.SetParent(item.transform.GetChild(1));
			newworld.transform.localScale = new Vector3(1,1,1);
			newworld.transform.localPosition = Vector3.zero;
			AudioManager.instance.playSound(dading);
		} else if(type == BarType.Challenge) {
			item = Instantiate(challengeBar);
			// Reaching 5 challenge completions shows the skin-unlocked text instead.
			if(GameManager.activeChallenges[GameManager.currentSmashy] == 5)
				item.transform.GetChild(0).GetComponent<Text>().text = "SKIN UNLOCKED: " + GameManager.smashies[GameManager.currentSmashy];
			else
				item.transform.GetChild(0).GetComponent<Text>().text = "CHALLENGE COMPLETE!";
			item.transform.GetChild(1).GetComponent<Text>().text = "" + GameManager.activeChallenges[GameManager.currentSmashy] + "/5";
		} else if(type == BarType.Heart) {
			AudioManager.instance.playSound(heartFX);
			item = Instantiate(heartBar);
			item.GetComponent<Button>().onClick.AddListener(tapHeart);
			string mytext = "!!!";
			if(GameManager.smashyMAXhearts[GameManager.currentSmashy] == 4)
				mytext = " A LOT!!";
			else if(GameManager.smashyMAXhearts[GameManager.currentSmashy] >= 5)
				mytext = " FOREVER!";
			item.transform.GetChild(0).GetComponent<Text>().text = GameManager.smashies[GameManager.currentSmashy] + " LOVES YOU" + mytext;
		} else if(type == BarType.Rate) {
			item = Instantiate(rateBar);
			item.GetComponentInChildren<Button>().onClick.AddListener(rateUs);
			AudioManager.instance.playSound(dading);
		}
		if(item != null) {
			item.GetComponent<Animator>().SetTrigger("popup");
			item.transform.SetParent(transform.GetChild(0));
            if (type != BarType.Next)
                item.transform.localPosition = new Vector3(-12, ypos, 0);
		}
		banners.Add(type,item);
	}

	/// <summary>
	/// Spawns newbar at the old banner's y so it takes the same slot; nothing happens if oldbar is
	/// absent.
	/// </summary>
	void replaceBar(BarType oldbar, BarType newbar)
	{
		bool spawning = false;
		float ypos = 0;
		foreach(var pair in banners) {
			if(oldbar == pair.Key) {
				ypos = pair.Value.transform.localPosition.y;
				spawning = true;
			}
		}
		if(spawning) {
			banners.Remove(oldbar);
			spawnBar(newbar,ypos);
		}
	}

	/// <summary>
	/// Drops the banner from the dictionary and slides every banner lower on screen up one slot.
	/// The indexer throws KeyNotFoundException if bar isn't present.
	/// </summary>
	void removeBar(BarType bar)
	{
		Transform stop = banners[bar].transform;

		banners.Remove(bar);
		foreach(var pair in banners) {
			if(stop != null && banners[pair.Key] != null) {
				if(banners[pair.Key].transform.position.y < stop.position.y) {
					StartCoroutine(moveUp(banners[pair.Key].transform));
				}
			}
		}
	}
	IEnumerator moveUp(Transform bar)
	{
		// The delay grows with depth, so a bar at y = -3 waits 0.3 s and lower bars move later,
		// giving a cascade.
		yield return new WaitForSeconds(bar.position.y * -.1f);
		float time = 0f;
		float mylocation = bar.transform.localPosition.y;
		while(time < 1) {
			// Moves the bar 1.65 units up over about a sixth of a second, then snaps it exactly
			// onto the slot.
			time += Time.deltaTime * 6;
			bar.transform.localPosition = new Vector3(0,mylocation + (time * 1.65f),0);
			yield return null;
		}
		bar.transform.localPosition = new Vector3(0,mylocation + 1.65f,0);
	}


	public void rateUs()
	{
		Application.OpenURL("market://details?id=com.examplestudio.smashybrick");
		// The banner is destroyed after a second but stays listed in banners.
		Destroy(banners[BarType.Rate],1f);
	}

	/// <summary>
	/// Grants per-smashy achievements for specific world, level and score conditions. It then adds
	/// the count of remaining "coin"-tagged objects to achievement 24 while that entry isn't
	/// negative.
	/// </summary>
	void achievementCheck()
	{
		//First test achievement
		if(GameManager.currentlevel[world] == 2)
			Achievements.addToAchievement(0);

		switch(GameManager.currentSmashy)
		{
		case 0:
			if(world == 1)
			if(GameManager.currentlevel[world] == 20)
			if(points >= 30000) {
				Achievements.addToAchievement(14);
			}
			break;
		case 3:
			if(world == 0)
			if(GameManager.currentlevel[world] == 7)
			if(points >= 20000) {
				Achievements.addToAchievement(16);
			}
			break;
		case 6:
			if(world == 0)
			if(GameManager.currentlevel[world] == 12)
			if(GameplayManager.instance.trampolinesLeft == 4) {
				Achievements.addToAchievement(15);
			}
			break;
		case 8:
			if(SmashyBunny.achievement)
			if(world == 0)
			if(GameManager.currentlevel[world] == 24) {
				Achievements.addToAchievement(20);
			}
			break;
		case 11:
			if(SmashyBully.achievement)
            if(world == 1)
            if(GameManager.currentlevel[world] == 4) {
				Achievements.addToAchievement(19);
			}
			break;
		}	
		Achievements.checkCoinAchievement();

		//Coins in level achievement
		if(GameManager.achievements[24] >= 0) {
			Achievements.addToAchievement(24,GameObject.FindGameObjectsWithTag("coin").GetLength(0));
		}

        Achievements.Initialize();
        
	}
	/// <summary>
	/// Level index 29 also sends a BeatWorld event. Every clear sends BeatLevel with tries bucketed
	/// into "4+" and a zero-padded label, so world 0, level index 4 becomes "Lv 1_05".
	/// </summary>
	void analytics(int starcount)
	{
		if(GameManager.currentlevel[world] == 29)
		{
			string worldEvent = "BeatWorld" + world;
			Dictionary<string,object> inputs = new Dictionary<string,object>();
			inputs.Add("Smashies", GameManager.totalSmashies());
			inputs.Add("WatchedAdsPct", GameManager.adPressedPct(world));
			inputs.Add("Stars", GameManager.totalStars());
			inputs.Add("Coins",GameManager.coins);
			inputs.Add("AchievementsUnlocked",GameManager.coins);
			Analytics.CustomEvent(worldEvent,inputs);
		}

		string triesStat = "" + tries + " tries";
		if(tries > 3)
			triesStat = "4+ tries";

		string paddedLevel = "" + (GameManager.currentlevel[GameManager.currentworld] + 1);
		if(GameManager.currentlevel[GameManager.currentworld] + 1 < 10)
			paddedLevel = "0" + paddedLevel;

		string levelEvent = "BeatLevel";
		Dictionary<string,object> inp = new Dictionary<string,object>();
		inp.Add("Tries" , triesStat);
		inp.Add("Level" , "Lv " + (GameManager.currentworld + 1) + "_" + paddedLevel);
		inp.Add("Stars" , "" + starcount + " stars");
		inp.Add("Smashy" , "" + GameManager.smashies[GameManager.currentSmashy]);
		inp.Add("FirstTime" , firsttime);
		Analytics.CustomEvent(levelEvent,inp);
	}

	void addScore(int spark)
	{
		if(pointsbar.sizeDelta.x < 7) {
			// Width is 5.25 × points/(3×minPoints), so the three-star score fills 5.25 units. The
			// bar reaches its 7-unit cap at 4×minPoints, and each later call adds a coin instead.
			pointsbar.sizeDelta = new Vector2(5.25f * ((float)points / (minPoints * 3)),.3f);
			sparkle.transform.localPosition = new Vector3(-3.5f + (5.25f * ((float)points / (minPoints * 3))),.32f,0);
			if(pointsbar.sizeDelta.x >= 7) {
				pointsbar.sizeDelta = new Vector2(7,.3f);
				sparkle.transform.localPosition = new Vector3(3.2f,.32f,0);
			}
		} else {
			GUIManager.instance.addCoin();
			AudioManager.instance.playSound(12);
			pointsbar.sizeDelta = new Vector2(7,.3f);
		}
		sparkle.Emit(spark);
	}
	/// <summary>
	/// Awards at most one star per call, up to LevelManager.instance.stars. With minPoints 2000,
	/// twoStars 2 and threeStars 4, the thresholds are 2000, 4000 and 6000; a big jump earns the
	/// next star only on a later call.
	/// </summary>
	bool checkStars(int x)
	{
		if(STARS >= LevelManager.instance.stars)
			return false;
		if(x >= minPoints * 3 && STARS == 2) {
			STARS++;
			trigger(stars[2]);
			AudioManager.instance.playStars(2);
			return true;
		}
		if(x >= (minPoints + (((float)(minPoints * 2) * LevelManager.instance.twoStars) / LevelManager.instance.threeStars)) && STARS == 1) {
			STARS++;
			trigger(stars[1]);
			AudioManager.instance.playStars(1);
			return true;
		}
		if(x >= minPoints && STARS == 0) {
			STARS++;
			trigger(stars[0]);
			AudioManager.instance.playStars(0);
			return true;
		}
		return false;
	}

	void trigger(Animator star)
	{
		ParticleManager.instance.breakCoin(star.transform.position + new Vector3(0,0,-2));
		star.SetTrigger("start");
	}

	public void loadReplay()
	{
		if(!outro) {
			Everyplay.ShowSharingModal();
		}
	}

	/// <summary>
	/// Called when leaving the screen. If no transition is running, it bumps last_ad, logs whether
	/// an offered ad was watched or passed, and clears both flags. It returns outro, or false when
	/// there is no instance.
	/// </summary>
	public static bool dip()
	{
		if(instance != null)
		if(!instance.outro) {
			GameManager.last_ad += 1;
			if(showed_the_ad) {
				if(watched_the_ad) {
					string eventName = "AdWatchedWin";
					Dictionary<string,object> inp = new Dictionary<string,object>();
					inp.Add("Current Coins" , GameManager.coins);
					inp.Add("LEVELSSINCELASTADWATCH" , GameManager.levelsSinceAd());
					inp.Add("Current Smashies" , GameManager.howManySmashiesUnlocked());
					Analytics.CustomEvent(eventName,inp);
					GameManager.last_ad = 0;
				} else {
					string eventName = "AdPassedWin";
					Dictionary<string,object> inp = new Dictionary<string,object>();
					inp.Add("Current Coins" , GameManager.coins);
					inp.Add("LEVELSSINCELASTADWATCH" , GameManager.levelsSinceAd());
					inp.Add("Current Smashies" , GameManager.howManySmashiesUnlocked());
					Analytics.CustomEvent(eventName,inp);
				}
			}
			showed_the_ad = false;
			watched_the_ad = false;
		}
		if(instance != null)
			return instance.outro;
		return false;

	}

	/// <summary>
	/// Widens the banner above its siblings and loads the pachinko scene after one second; outro
	/// blocks other taps meanwhile.
	/// </summary>
	public void loadPachinko()
	{
		if(!outro) {
			dip();
			AudioManager.instance.playSound(19);
			banners[BarType.Pachinko].GetComponent<Animator>().SetTrigger("widen");
			banners[BarType.Pachinko].transform.SetAsLastSibling();
			outro = true;
				Invoke("loadPachinko2",1);
		}
	}

	void loadPachinko2()
	{
		Application.LoadLevel("pachinko");
	}

	public void loadWorld()
	{
		dip();
		AudioManager.instance.playSound(19);
		outro = true;
		// Moves the player to the newly unlocked world before saving and loading the worlds scene.
		GameManager.currentworld = unlockworld;
		//updates where you are in the world
		GameManager.Save();
		Application.LoadLevel("worlds");
	}

    public void tapTrialPurchase()
    {
        // Uses trialguy because GameManager.trialSmashy was already cleared when the banner
        // spawned.
        if (!GameManager.unlockedsmashies[trialguy])
            IAPManager.instance.purchase(trialguy);
    }

    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // The reported price is fixed at 0.99 USD, except for the item "Greedy" at 2.99.
        decimal price = 0.99M;
        if (pvi.ItemId == "Greedy")
        {
            price = 2.99M;
        }
        Analytics.Transaction(pvi.ItemId, price, "USD", null, null);
        string event_name="SmashyPurchased";
        var inputs = new Dictionary<string,object> ();
        inputs.Add ("Bought Smashy", pvi.ItemId);
        inputs.Add("Levels Beat", GameManager.getLevelsBeat());
        inputs.Add("Current Smashies", GameManager.howManySmashiesUnlocked());
        Analytics.CustomEvent (event_name, inputs);

        StartCoroutine(waitForPurchase());
    }
    void OnDestroy()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
    }
    /// <summary>
    /// Polls every frame until the current smashy shows as unlocked, then animates the trial banner
    /// and removes it.
    /// </summary>
    IEnumerator waitForPurchase()
    {
        while(!GameManager.unlockedsmashies[GameManager.currentSmashy])
        {
            yield return null;
        }
        if (GameManager.trialSmashy == GameManager.currentSmashy)
        {
            GameManager.trialSmashy = 0;
        }
        banners[BarType.Trial].GetComponent<Animator>().SetTrigger("cheevo");
        removeBar(BarType.Trial);
    }

	/// <summary>
	/// Raises the smashy's max hearts, refills its hearts to that value and logs an event named
	/// after the new count, such as "4HeartsUnlocked".
	/// </summary>
	public void tapHeart()
	{
		if(!outro) {
			GameManager.smashyMAXhearts[GameManager.currentSmashy]++;
			GameManager.smashyhearts[GameManager.currentSmashy] = GameManager.smashyMAXhearts[GameManager.currentSmashy];
			GameManager.Save();
			banners[BarType.Heart].GetComponent<Animator>().SetTrigger("cheevo");
			string eventName = GameManager.smashyMAXhearts[GameManager.currentSmashy] + "HeartsUnlocked";
			Dictionary<string,object> input = new Dictionary<string,object>();
			input.Add("Smashy", GameManager.smashies[GameManager.currentSmashy]);
			Analytics.CustomEvent(eventName,input);
			loveParticle.startSize = 1f;
			loveParticle.Emit(10);
			loveParticle.Play();
			removeBar(BarType.Heart);
			AudioManager.instance.playSound(heartFX);
		}
	}

	/// <summary>
	/// Redeems the achievement's coins and removes its Button so it can't be tapped twice. If the
	/// coins are enough for pachinko and none has been offered, the banner is swapped for pachinko
	/// in place after 3 s instead of being removed.
	/// </summary>
	public void tapAchievement()
	{
		if(!outro) {
			AudioManager.instance.playSound(chaching);
			int coins = Achievements.redeemAchievement();
			addTreasure(coins);
			banners[BarType.Cheevo].GetComponent<Animator>().SetTrigger("cheevo");
			Destroy(banners[BarType.Cheevo].GetComponent<Button>());
			if(!GameManager.FLAGS[3] && !banners.ContainsKey(BarType.Next)) {
				GameManager.FLAGS[3] = true;
				GameManager.Save();
				spawnNextTutorial();
			}
			if(coins >= PACHINKO_MONEY)
				if(!GameManager.areAllSmashiesUnlocked())
				if(!showpachinko) {
					Invoke("tapCheevoToPachinko",3f);
					return;
				}
			removeBar(BarType.Cheevo);
		}
	}

	void spawnNextTutorial()
	{
		spawnBar(BarType.Next);
	}

	void tapCheevoToPachinko()
	{
		showpachinko = true;
		replaceBar(BarType.Cheevo,BarType.Pachinko);
	}

	public void loadAdvertisement()
	{
		if(!outro && !freemoney) {
			outro = true;
			AudioManager.instance.playSound(19);
			banners[BarType.Advert].GetComponent<Animator>().SetTrigger("widen");
			banners[BarType.Advert].transform.SetAsLastSibling();
			Invoke("loadAdvertisement2",1f);
		} else {
			if(freemoney) {
				if(GUIManager.instance != null) {
					GUIManager.instance.addCoin(25);
				} else
					GameManager.addCoins(25);
				if(GameManager.coins >= PACHINKO_MONEY && !GameManager.areAllSmashiesUnlocked() && !showpachinko) {
					replaceBar(BarType.Advert,BarType.Pachinko);
				}
				AudioManager.instance.playSound(chaching);
				treasure.SetActive(true);
			}
		}
	}
	void loadAdvertisement2()
	{
		
		banners[BarType.Advert].SetActive(false);
        // The V4VC ad is tried first; only when that call returns false and the "rewardedVideo"
        // placement is ready is the Advertisement ad shown, with HandleShowResult as its callback.
        if (!GetComponent<MyV4VC>().PlayV4VCAd(MyV4VC.getZoneID(0), false, false) && Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);

		}
    }

    /// <summary>
    /// Routes a finished V4VC ad into the same reward path.
    /// </summary>
    public void ShowResultAdColony() { HandleShowResult(ShowResult.Finished); }

    /// <summary>
    /// A finished ad pays AD_MONEY, marks this level's ad as watched so the banner won't return for
    /// it, and swaps in pachinko when affordable. A skipped or failed ad clears outro and just
    /// removes the banner.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AudioManager.instance.playSound(chaching);
                treasure.SetActive(true);
                Debug.Log("The ad was successfully shown.");
                timeOfLastAd = Time.time;

                GameManager.watched_ad[world,level] = true;
                watched_the_ad = true;
                if (GUIManager.instance != null)
					addTreasure(AD_MONEY);
                else
                    GameManager.addCoins(AD_MONEY);

				if(GameManager.coins >= PACHINKO_MONEY && !GameManager.areAllSmashiesUnlocked() && !showpachinko) {
					replaceBar(BarType.Advert,BarType.Pachinko);
				} else {
					removeBar(BarType.Advert);
				}
                GameManager.recentAd = Time.time;
                GameManager.adAccumulator += 1;
                Achievements.addToAchievement(12);
                GameManager.Save ();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                outro = false;
                removeBar(BarType.Advert);
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                outro = false;
                removeBar(BarType.Advert);
                break;
        }
    }

    /// <summary>
    /// Locks taps for 3.4 s while the treasure plays and records the target balance; treasureDone
    /// then forces GameManager.coins to that total. Emission is coin/5 in integer division, so 50
    /// coins gives 10.
    /// </summary>
    public void addTreasure(int coin)
    {
        outro = true;
        propercoinamount = coin + GameManager.coins;
        if (coin > 0) {
            treasure.GetComponentInChildren<ParticleSystem>().emissionRate = coin/5;
            treasure.SetActive(true);
        }
        Invoke("treasureDone", 3.4f);
    }
    private void treasureDone()
    {
        outro = false;
        if (GameManager.coins != propercoinamount)
        {
            GameManager.coins = propercoinamount;
        }

        GameManager.Save();
    }
    int propercoinamount;


}
