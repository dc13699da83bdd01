/*
 * Checks the world's moving parts and the debug tools through the same host scene. The runner
 * moves on a circle of radius 500 around the origin, and the helpers map it and the ground pieces
 * onto a ring of 32 slots of 11.25 degrees each. MoveRunner places the runner at a slot's angle,
 * and Slots reads back which slots hold pieces of a given name. Other tests step frames and check
 * effects through animation times, sprite names, material colours or destruction, the last by
 * Unity's null comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world, its effects, the menu's layout and the debug tools, through the host's scene.
/// </summary>
public class WorldTests {
	/// <summary>
	/// The ring slots of the pieces of that name: slot i is turned -11.25 i degrees.
	/// </summary>
	static int[] Slots(string name) {
		// The yaw is negated, wrapped into 0 to 360 and divided by 11.25. A yaw of 90 gives 270,
		// so slot 24, and the final modulo folds a rounded 32 back to 0.
		return Play.All<Renderer>().Where(r => r.name == name).Select(r => (int)Math.Round(Mathf.Repeat(-r.transform.eulerAngles.y, 360) / 11.25f) % 32).OrderBy(i => i).ToArray();
	}

	static void MoveRunner(Play play, float slots) {
		// 1.5 slots is 1.5 × 2π/32, about 0.29 radians; the runner is placed there on the ground
		// plane and given 0.1 seconds.
		float angle = slots * 2 * Mathf.PI / 32;
		play.Scene.Player.transform.position = new Vector3(500 * Mathf.Cos(angle), 0, 500 * Mathf.Sin(angle));
		play.Run("wait 0.1");
	}

	[Fact]
	public void GroundKeepsAWindowOfPiecesAndLaysARiverWhenTheRankChanges() {
		var play = new Play();
		play.Run("wait 1");
		Assert.Equal(new[] { 23, 24, 25 }, Slots("GroundPart(Clone)"));
		Transform piece = GameObject.Find("GroundPart(Clone)").transform;
		Assert.Equal(2, piece.GetChildCount());
		Assert.StartsWith("Mountain", piece.GetChild(0).name);
		MoveRunner(play, 1.5f);
		// The ground window grows to four pieces as the runner moves, then drops its oldest piece
		// as he moves on.
		Assert.Equal(new[] { 23, 24, 25, 26 }, Slots("GroundPart(Clone)"));
		MoveRunner(play, 2.5f);
		Assert.Equal(new[] { 24, 25, 26, 27 }, Slots("GroundPart(Clone)"));
		play.Scene.Popper.Rank = 2;
		MoveRunner(play, 3.5f);
		// After a rank change the next piece laid is a river, in slot 28, and the window keeps
		// three ground pieces.
		Assert.Equal(new[] { 28 }, Slots("Water"));
		Assert.Equal(new[] { 25, 26, 27 }, Slots("GroundPart(Clone)"));
		Material water = GameObject.Find("River(Clone)").transform.Find("Water").renderer.material;
		Assert.Equal("Ground1", water.name);
		float offset = water.mainTextureOffset.y;
		play.Run("wait 1");
		// The water texture scrolls about half its height per second.
		Assert.InRange(water.mainTextureOffset.y - offset, 0.45f, 0.55f);
	}

	static Crowd[] Crowds() {
		return Array.ConvertAll(GameObject.FindGameObjectsWithTag("Crowd"), go => go.GetComponent<Crowd>());
	}

	static float Alpha(Crowd crowd) {
		// Fade is read from the alpha of the tint colour on the crowd's first renderer.
		return crowd.GetComponentInChildren<Renderer>().material.GetColor("_TintColor").a;
	}

	[Fact]
	public void CrowdsPopBetweenTheLimitsAndFadeInAndOut() {
		var play = new Play();
		play.Host.Frames(2);
		Crowd[] first = Crowds();
		Assert.Equal(3, first.Length);
		Assert.All(first, c => Assert.Equal(1, Alpha(c)));
		CrowdPopper popper = play.Scene.CrowdPopper;
		popper.PopMax = 5;
		// This allows at most five crowds at a fixed half-second interval, so new crowds pop
		// quickly.
		popper.IntervalRange = new Vector2(0.5f, 0.5f);
		play.Host.Frames(1);
		Crowd fading = Crowds().Last();
		play.Run("wait 1");
		// A newly popped crowd is about half faded in after one second.
		Assert.InRange(Alpha(fading), 0.45f, 0.55f);
		for (int i = 0; i < 8 * 60; i++) {
			play.Host.Frames(1);
			Assert.InRange(Crowds().Length, 3, 5);
		}
		// Over 8 seconds the count never leaves the range 3 to 5 and ends at the maximum, with the
		// oldest crowd half faded out.
		Assert.Equal(5, Crowds().Length);
		Assert.InRange(Alpha(first[0]), 0.45f, 0.55f);
		play.Run("wait 1.1");
		// The oldest crowd is destroyed, by Unity's null comparison, 1.1 seconds later.
		Assert.True(first[0] == null);
	}

	[Fact]
	public void SwingTrailEmitsForItsLifeLimitAndFadesOverItsLifeTime() {
		var play = new Play();
		TimeTrailRanderer trail = play.Scene.Player.TrailRenderer;
		Mesh mesh = trail.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(12, mesh.vertices.Length);
		// The mesh has 30 triangle indices, so 10 triangles over 12 vertices.
		Assert.Equal(30, mesh.triangles.Length);
		play.Run("press BeginItem", "wait 1", "key");
		Assert.True(trail.Emit);
		play.Host.Frames(1);
		Assert.True(trail.Emit);
		// On the swing's frames the newest colour is white, and vertex 1 sits at PosB's world
		// position.
		Assert.Equal(Color.white, mesh.colors[0]);
		Assert.Equal(trail.PosB.position, mesh.vertices[1]);
		play.Host.Frames(1);
		// Emission stops on the third frame, and the colours then fade to zero alpha within 1.1
		// seconds.
		Assert.False(trail.Emit);
		Assert.NotEqual(Color.white, mesh.colors[0]);
		play.Run("wait 1.1");
		Assert.All(mesh.colors, c => Assert.Equal(0, c.a));
	}

	[Fact]
	public void MenuLaysOutTwoButtonsOrThreeWithTheTweet() {
		var play = new Play();
		MainMenu menu = play.Scene.MainMenu;
		Func<GameObject[], float[]> offsets = items => items.Select(i => i.GetComponent<UIAnchor>().relativeOffset.x).ToArray();
		play.Run("wait 0.1");
		// Two items sit at 25 and 35; once a best score is set and the menu is reopened, three
		// items sit at 20, 30 and 40.
		Assert.Equal(new[] { 25f, 35f }, offsets(new[] { menu.BeginItem, menu.HowToItem }));
		Assert.DoesNotContain("Tweet", play.Host.Show());
		play.Scene.Score.HiScore = 100;
		menu.Open();
		play.Run("wait 0.1");
		Assert.Equal(new[] { 20f, 30f, 40f }, offsets(new[] { menu.BeginItem, menu.HowToItem, menu.TweetItem }));
		Assert.Contains("Tweet", play.Host.Show());
	}

	[Fact]
	public void OrbitAngleWrapsPastAFullTurn() {
		var play = new Play();
		OrbitMover mover = play.Scene.Mover;
		// A raised centre leaves the runner on his own height.
		mover.Target.position += Vector3.up * 10;
		play.Run("press BeginItem", "wait 1");
		Assert.Equal(0, mover.transform.position.y, 3);
		// Placing the runner at -0.001 radians reads as an angle just under 2π, so the angle is
		// kept within 0 to 2π.
		play.Scene.Player.transform.position = new Vector3(500 * Mathf.Cos(-0.001f), 0, 500 * Mathf.Sin(-0.001f));
		play.Host.Frames(1);
		Assert.InRange(mover.mRot, 2 * Mathf.PI - 0.002f, 2 * Mathf.PI);
		play.Run("wait 1");
		// A second of running carries the angle past 2π, and it wraps back to a small positive
		// angle while the radius stays at 500.
		Assert.InRange(mover.mRot, 0.005f, 0.01f);
		Assert.InRange(mover.transform.position.magnitude, 499.9f, 500.1f);
	}

	[Fact]
	public void DebugButtonsMoveTheSequenceBetweenStates() {
		var play = new Play();
		play.Scene.Sequence.dDebug = true;
		play.Run("wait 0.1");
		// Each state's debug panel shows its name and buttons, and Subset takes the shown lines as
		// the superset.
		Assert.Subset(play.Host.Show().ToHashSet(), new[] { "Title", "Reset", "To Info", "To Game" }.ToHashSet());
		play.Run("button To Info", "wait 0.1");
		Assert.Subset(play.Host.Show().ToHashSet(), new[] { "Info", "To Title" }.ToHashSet());
		play.Run("button To Title", "button To Game", "wait 0.1");
		Assert.Subset(play.Host.Show().ToHashSet(), new[] { "GamePlay", "Next", "Interval", "End" }.ToHashSet());
		Assert.True(play.Scene.Popper.Active);
		play.Run("button Next", "wait 0.1");
		// Next, pressed during game play, moves to the rest between sets.
		Assert.Contains(play.Host.Show(), l => l.StartsWith("Rest 1-"));
		play.Run("button End", "wait 0.1");
		Assert.Contains("GameEnd", play.Host.Show());
		Assert.True(play.Scene.AllResult.gameObject.activeSelf);
		play.Run("button To Title", "wait 0.1");
		Assert.Contains("Title", play.Host.Show());
		Assert.True(play.Scene.MainMenu.gameObject.activeSelf);
		// Back at the title, the popper is inactive again.
		Assert.False(play.Scene.Popper.Active);
	}

	[Fact]
	public void AmbientEffectsRunOnTimeAndOnTheBeat() {
		var play = new Play();
		AnimationState spin = play.Scene.MainMenu.BeginItem.transform.Find("Sakura").animation["SakuraSpin"];
		play.Run("hover BeginItem on", "wait 0.5");
		// Hovering plays the spin, which is about 0.5 seconds in after 0.5 seconds; leaving the
		// button resets it to 0.
		Assert.InRange(spin.time, 0.45f, 0.55f);
		play.Run("hover BeginItem off", "wait 0.5");
		Assert.Equal(0, spin.time);
		UISprite lantern = GameObject.Find("Lantern").GetComponent<UISprite>(), drum = GameObject.Find("Drum").GetComponent<UISprite>();
		var lanterns = new HashSet<string>();
		var drums = new HashSet<string>();
		for (int i = 0; i < 120; i++) {
			int measure = play.Scene.Tempo.Measure;
			string beat = drum.spriteName;
			play.Host.Frames(1);
			// The drum sprite may only change in a frame where the measure number also changes.
			Assert.True(beat == drum.spriteName || measure != play.Scene.Tempo.Measure);
			lanterns.Add(lantern.spriteName);
			drums.Add(drum.spriteName);
		}
		// Two seconds show three lantern sprites and two drum sprites.
		Assert.Equal(3, lanterns.Count);
		Assert.Equal(2, drums.Count);
		play.Run("key");
		// A key on the title opens the how-to info and removes the press-any-key prompt.
		Assert.True(GameObject.Find("HowToPlayInfo").animation.IsPlaying("HowToPlayOpen"));
		Assert.True(GameObject.Find("HowToPlayInfo").GetComponent<ActiveAnimation>().enabled);
		Assert.Null(GameObject.Find("PressAnyKey"));
		Leaf petal = Play.All<Leaf>().Last();
		float height = petal.transform.position.y;
		play.Run("wait 1");
		Assert.True(petal.transform.position.y < height);
		play.Run("wait 4");
		Assert.True(petal == null);
		// The newest petal falls, is gone within 5 seconds, and the petal count stays between 10
		// and 20.
		Assert.InRange(Play.All<Leaf>().Length, 10, 20);
		Transform scarf = play.Scene.Player.transform.Find("Scarf");
		CharacterJoint joint = scarf.GetComponentInChildren<CharacterJoint>();
		Assert.Equal(new[] { -20f, 70f, 40f, 0.5f }, new[] { joint.lowTwistLimit.limit, joint.highTwistLimit.limit, joint.swing1Limit.limit, joint.swing2Limit.spring });
		Assert.True(scarf.GetComponentInChildren<Rigidbody>().velocity.magnitude > 0);
	}

	[Fact]
	public void DebugToolsSetTheRankTheMusicAndTheTestAnimation() {
		var play = new Play();
		// Debug button 3 sets the rank to 3.
		play.Run("button 3", "wait 0.1");
		Assert.Equal(3, play.Scene.Popper.Rank);
		play.Scene.CrossFader.dDebug = true;
		AudioSource[] sides = play.Scene.CrossFader.GetComponentsInChildren<AudioSource>();
		play.Run("wait 0.1", "button Side1", "wait 2");
		Assert.Equal(new[] { 0f, 1f }, sides.Select(s => s.volume));
		play.Run("button Stop", "wait 0.1");
		Assert.DoesNotContain(sides, s => s.isPlaying);
		Animation anim = GameObject.Find("AnimTestModel").animation;
		play.Run("button AttackL", "wait 1");
		Assert.True(anim.IsPlaying("AttackL"));
		play.Run("key");
		// A key on the test model swaps AttackL for AttackR, with RunOrg still playing.
		Assert.False(anim.IsPlaying("AttackL"));
		Assert.True(anim.IsPlaying("AttackR"));
		Assert.True(anim.IsPlaying("RunOrg"));
	}
}
