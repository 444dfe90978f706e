/*
 * Checks each brick kind and level gadget by its effect. LevelTest's Play loads a level and hands
 * back the ball. Hit and Host.Collide make contacts by hand, Host.Step and Host.Run move time on,
 * and Gone tells whether an object was destroyed. Each rule is then read off GameplayManager's
 * counters, the ball's velocity or transforms.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Brick kinds (levels 1-5..1-18 hold a row of each, 1-30 all of them) and the gadgets of levels 1-19..1-28.
public class BrickTests : LevelTest {
	[Fact]
	public void EachKindAnswersAPlainHitByItsOwnRule() {
		Ball ball = Play("Level_1_30");
		GameObject[] kinds = Bricks().Where(b => b.transform.parent.name == "Bricks").ToArray();
		// Thirteen kinds sit directly under the object named Bricks.
		Assert.Equal(13, kinds.Length);
		foreach (GameObject b in kinds) {
			// A one-sided brick takes the ball at its child 2, the side that breaks it in
			// OneSidedBreaksOnlyFromItsSide; every other kind takes it at child 0.
			ball.transform.position = b.transform.GetChild(b.GetComponent<OneSidedBrick>() ? 2 : 0).position;
			Hit(ball, b);
		}
		Host.Run(.8f);
		string[] left = kinds.Where(b => b != null).Select(b => b.name).OrderBy(n => n).ToArray();
		// These seven survive a single plain hit, and the other six break.
		Assert.Equal(new[] { "FallingBrick", "GlassBrick", "PowerBrick", "RegenBrick", "SolidBrick", "StoneBrick", "ToughBrick" }, left);
	}

	[Fact]
	public void StoneTakesTwoHits() {
		Ball ball = Play("Level_1_5");
		GameObject s = Brick<BrickStone>();
		Hit(ball, s);
		Hit(ball, s);
		Host.Step();
		// A second hit straight after the first doesn't break stone.
		Assert.False(Gone(s));
		Host.Run(.6f);
		Hit(ball, s);
		Host.Step();
		// A hit 0.6 seconds later does.
		Assert.True(Gone(s));
	}

	[Fact]
	public void GlassTakesThreeHits() {
		Ball ball = Play("Level_1_6");
		GameObject g = Brick<BrickGlass>();
		Hit(ball, g);
		Hit(ball, g);
		Host.Step();
		Assert.False(Gone(g));
		Hit(ball, g);
		// Glass needs no pause: the third hit in a row breaks it.
		Host.Step();
		Assert.True(Gone(g));
	}

	[Theory]
	[InlineData("Level_1_7", 3, .5f)]
	[InlineData("Level_1_7", 0, .65f)]
	[InlineData("Level_1_8", 3, .8f)]
	[InlineData("Level_1_8", 0, 1)]
	public void SandAndSnowSlowTheBall(string level, int smashy, float slow) {
		Ball ball = Play(level, smashy);
		Bounce(ball);
		Vector2 v = ball.rigid.velocity;
		Hit(ball, Bricks().First(x => x.GetComponent<BrickSand>() || x.GetComponent<BrickSnow>()));
		// Level_1_7 with smashy 3 halves v.y, and with smashy 0 keeps 65%. Level_1_8 with smashy 0
		// leaves it unchanged. Values are compared to 3 decimal places.
		Assert.Equal(v.y * slow, ball.rigid.velocity.y, 3);
	}

	[Theory]
	[InlineData("Level_1_9")]
	[InlineData("Level_1_10")]
	public void PowerAndSolidBreakOnlyForAPowerBall(string level) {
		Ball ball = Play(level);
		// Picks the last brick whose DestroyBrick.brick is set.
		GameObject b = Bricks().Last(x => x.GetComponent<DestroyBrick>().brick != null);
		Hit(ball, b);
		Host.Step();
		Assert.False(Gone(b));
		// Charge gives the ball power, and the same hit then breaks the brick.
		Charge(ball);
		Hit(ball, b);
		Host.Step();
		Assert.True(Gone(b));
	}

	[Fact]
	public void ToughLosesItsOutlineFirst() {
		Ball ball = Play("Level_1_11");
		GameObject t = Brick<ToughBrick>(), outline = t.transform.Find("Outline").gameObject;
		int bricks = GameplayManager.instance.bricks;
		Hit(ball, t);
		Host.Run(.2f);
		Assert.True(Gone(outline));
		Assert.False(Gone(t));
		// Losing the outline leaves the brick count as it was.
		Assert.Equal(bricks, GameplayManager.instance.bricks);
		Hit(ball, t);
		Host.Step();
		Assert.True(Gone(t));
		// Only the second hit removes the brick and lowers the count by 1.
		Assert.Equal(bricks - 1, GameplayManager.instance.bricks);
	}

	[Fact]
	public void GoldDropsCoins() {
		Ball ball = Play("Level_1_12");
		Hit(ball, Brick<GoldBrick>());
		Assert.True(GameManager.coins >= 1);
		// There is one coin object in the scene per coin counted, and the HUD shows the same
		// number.
		Assert.Equal(GameManager.coins, GameObject.FindGameObjectsWithTag("coin").Length);
		Assert.Equal("" + GameManager.coins, GUIManager.instance.coin.text);
	}

	[Fact]
	public void ExplodeBringsAnExplosionThatBreaksItsNeighbours() {
		Ball ball = Play("Level_1_13");
		GameObject e = Brick<ExplodeBrick>(), n = Bricks().First(b => !b.GetComponent<ExplodeBrick>());
		Hit(ball, e);
		Host.Run(.32f);
		Explosion x = Find<Explosion>();
		Assert.Equal(e.transform.position, x.transform.position);
		Host.Collide(x.gameObject, n, n.transform.position);
		Host.Step();
		Assert.True(Gone(n) && Gone(e));
		// Two bricks at 100 points each.
		Assert.Equal(200, GameplayManager.instance.score);
	}

	[Fact]
	public void FallingBricksFallThenBreakOrACatchSnapsTheTrampoline() {
		Ball ball = Play("Level_1_14");
		BrickFalling[] f = Object.FindObjectsOfType<BrickFalling>();
		float y = f[0].transform.position.y;
		Hit(ball, f[0].gameObject);
		Hit(ball, f[1].gameObject);
		Host.Run(1);
		// The first falling brick drops more than 3 units in a second.
		Assert.True(f[0].transform.position.y < y - 3);
		Host.Collide(f[1].gameObject, Tram(), f[1].transform.position);
		Host.Step();
		Assert.True(Gone(f[1]) && !Gone(f[0]));
		// Being caught on the trampoline breaks that brick and sets achievement 22 to 1.
		Assert.Equal(1, GameManager.achievements[22]);
		Host.Run(2.1f);
		// About two seconds later the other falling brick is gone, and so is the trampoline.
		Assert.True(Gone(f[0]) && Gone(Tram()));
	}

	[Fact]
	public void OneSidedBreaksOnlyFromItsSide() {
		Ball ball = Play("Level_1_15");
		GameObject o = Brick<OneSidedBrick>();
		Host.Collide(GameObject.Find("Bottom"), o, o.transform.position); // no smashy in the contact
		// Child 3 is the side that doesn't break it.
		ball.transform.position = o.transform.GetChild(3).position;
		Hit(ball, o);
		Host.Step();
		Assert.False(Gone(o));
		ball.transform.position = o.transform.GetChild(2).position;
		Hit(ball, o);
		Host.Step();
		Assert.True(Gone(o));
	}

	[Fact]
	public void RegenComesBackAndCountsAgain() {
		Ball ball = Play("Level_1_16");
		GameObject r = Brick<RegenBrick>();
		Animation a = r.GetComponent<Animation>();
		int bricks = GameplayManager.instance.bricks;
		Hit(ball, r);
		Hit(ball, r);
		// Two quick hits take only one off the brick count.
		Assert.Equal(bricks - 1, GameplayManager.instance.bricks);
		Assert.Equal("regen", a.lastClip);
		Host.Run(2.1f);
		Assert.Equal(bricks, GameplayManager.instance.bricks);
		// 2.1 seconds later it has come back with regen2 and counts again.
		Assert.Equal("regen2", a.lastClip);
		Hit(ball, r);
		Assert.Equal(bricks - 1, GameplayManager.instance.bricks);
	}

	[Fact]
	public void TrampolineUpAddsFiveTrampolines() {
		Ball ball = Play("Level_1_17");
		GameObject t = Brick<BrickTrampolineUp>();
		Hit(ball, t);
		Host.Collide(ball.gameObject, t, t.transform.position, "Stay");
		Host.Run(.9f);
		// 9 is the 4 left plus the five the brick adds, and the HUD shows the same.
		Assert.Equal(9, GameplayManager.instance.trampolinesLeft);
		Assert.Equal("9", GUIManager.instance.trampolines.text);
		Assert.True(Gone(t));
	}

	[Fact]
	public void APortalMovesTheBallToItsOtherEnd() {
		Ball ball = Play("Level_1_19");
		GameObject[] p = GameObject.FindGameObjectsWithTag("portal");
		ball.transform.position = p[0].transform.position;
		Host.Collide(p[0], ball.gameObject, ball.transform.position);
		Host.Step();
		// The ball ends within 0.2 of a point 0.45 above the other portal, and the entrance
		// portal's collider is turned off.
		Assert.True((p[1].transform.position + new Vector3(0, .45f) - ball.transform.position).magnitude < .2f);
		Assert.False(p[0].GetComponent<Collider2D>().enabled);
	}

	[Theory]
	[InlineData("Level_1_20", "Bump", 1)]
	[InlineData("Level_1_21", "GravityField", -1)]
	public void BumpAndGravityFieldPush(string level, string gadget, int away) {
		Ball ball = Play(level);
		GameObject g = GameObject.Find(gadget);
		ball.transform.position = g.transform.position + Vector3.right;
		ball.rigid.velocity = Vector2.zero;
		// The ball rests 1 unit to the right of the gadget. Bump pushes it on an Enter contact
		// with the ball, and GravityField pulls it on a Stay contact with its BallCollider child,
		// so x velocity turns positive or negative.
		Host.Collide(g, away > 0 ? ball.gameObject : ball.transform.Find("BallCollider").gameObject, ball.transform.position, away > 0 ? "Enter" : "Stay");
		Host.Step();
		Assert.True(ball.rigid.velocity.x * away > .1f);
	}

	[Fact]
	public void TheTimerGreysItsStars() {
		Ball ball = Play("Level_1_22");
		Timer t = Find<Timer>();
		Host.Run(2);
		Color grey = new Color(.4f, .4f, .4f);
		// After 2 seconds the third star is grey, and the second is not yet.
		Assert.Equal(grey, t.children[2].GetComponent<SpriteRenderer>().color);
		Assert.NotEqual(grey, t.children[1].GetComponent<SpriteRenderer>().color);
		foreach (GameObject b in Bricks()) Hit(ball, b);
		Host.Run(10); // points for three stars, but the win gives the two the timer left
		Assert.Equal((2, 2), (EndLevelUI.instance.STARS, GameManager.stars[0, 21]));
	}

	[Fact]
	public void TheGateOpensOnItsSwitch() {
		Load("Level_1_23", 1);
		SmashyGate g = Find<SmashyGate>();
		GameObject cyl = g.transform.Find("Cylinder").gameObject;
		Assert.True(cyl.activeSelf);
		g.SwitchPressed();
		Assert.False(cyl.activeSelf);
		g.SwitchDone();
		Host.Step(2);
		// The cylinder comes back two steps after SwitchDone.
		Assert.True(cyl.activeSelf);
	}

	[Theory]
	[InlineData("Level_1_24")]
	[InlineData("Level_1_25")]
	[InlineData("Level_1_26")]
	[InlineData("Level_1_27")]
	public void SnakeRotatingChainAndScaleMove(string level) {
		Load(level, 1);
		// Bricks under a BrickLayer are left out.
		Transform[] t = Bricks().Where(b => !b.transform.parent.GetComponent<BrickLayer>()).Select(b => b.transform).ToArray();
		Assert.NotEmpty(t);
		var before = t.Select(x => (x.position, x.eulerAngles.z)).ToArray();
		Host.Run(4);
		// At least one brick moved or turned by more than 0.05 within 4 seconds.
		Assert.Contains(t.Select((x, i) => (x.position - before[i].position).magnitude + Mathf.Abs(x.eulerAngles.z - before[i].z)), d => d > .05f);
	}

	[Fact]
	public void ASnakeHeadWithNoWayOutStays() {
		Load("Level_1_24", 1);
		SnakeScript s = Find<SnakeScript>();
		Transform[] seg = s.transform.Cast<Transform>().ToArray();
		Vector2 head = s.transform.position + new Vector3(2.8f, 1.2f); // a corner: no room up or right
		seg[0].position = head;
		seg[1].position = head - new Vector2(0, s.ySnapSize);
		seg[2].position = head - new Vector2(s.xSnapSize, s.ySnapSize);
		// The other three segments fill the cells below, below-left and left of the head.
		seg[3].position = head - new Vector2(s.xSnapSize, 0);
		Host.Run(1.1f);
		// 1.1 seconds on, the head hasn't moved.
		Assert.Equal((Vector3)head, seg[0].position);
	}

	[Fact]
	public void BrickCircleAndLayerLayOutTheirBricks() {
		Ball ball = Play("Level_1_28");
		BrickCircle c = Find<BrickCircle>();
		Assert.Equal(8, c.transform.childCount);
		Vector3 first = c.transform.GetChild(0).position;
		// Eight bricks, each 1.5 units from the centre.
		foreach (Transform b in c.transform) Assert.Equal(1.5f, (b.position - c.transform.position).magnitude, 3);
		Host.Run(.5f);
		// Half a second later the circle has carried its first brick elsewhere.
		Assert.NotEqual(first, c.transform.GetChild(0).position);
		float[] xs = Find<BrickLayer>().GetComponentsInChildren<DestroyBrick>().Select(b => b.transform.position.x).OrderBy(x => x).ToArray();
		// The layer spaces five bricks 0.8 apart around x 0; rounding to tenths hides float error.
		Assert.Equal(new[] { -1.6f, -.8f, 0, .8f, 1.6f }, xs.Select(x => Mathf.Round(x * 10) / 10));
	}
}
