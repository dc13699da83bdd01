/*
 * Drives whole features through a fresh scene in each test. Each Play seeds the random generator,
 * runs one frame, and then takes host commands such as "wait", "press", "key" and "slide", or
 * steps frames with Until, which gives up after the given seconds at 60 frames each. Tests reach
 * enemies through FirstEnemy or the local Kappa helper, and both press Begin themselves. The tests
 * then key against the enemy's own flags, such as IsBestTiming or IsPeaked. Objects are looked up
 * by name or hierarchy path, and destroyed ones are checked with ==, which Unity makes equal to
 * null.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, each through the host's scene as a player drives it.
/// </summary>
public class JobTests {
	[Fact]
	public void TitleStartsSide0OpensTheMenuAndWalks() {
		var play = new Play();
		MainMenu menu = play.Scene.MainMenu;
		Assert.True(menu.AnimTarget.animation.IsPlaying("MainMenuOpen"));
		play.Run("wait 2");
		AudioSource[] sides = play.Scene.CrossFader.GetComponentsInChildren<AudioSource>();
		Assert.True(sides[0].isPlaying);
		// Child sources come in hierarchy order: on the title, side 0 plays at full volume and
		// side 1 is silent, and after Begin the two volumes swap.
		Assert.Equal(new[] { 1f, 0f }, sides.Select(s => s.volume));
		Assert.False(menu.TweetItem.activeSelf);
		Assert.True(play.Scene.Player.animation.IsPlaying("Walk"));
		Assert.True(play.Scene.Mover.mRot > 0);
		// Assert.Subset takes the superset first, so both menu labels must be among the host's
		// shown lines.
		Assert.Subset(play.Host.Show().ToHashSet(), new[] { "Begin", "How To Play" }.ToHashSet());
	}

	[Fact]
	public void BeginClosesTheMenuRunsAndCrossfades() {
		var play = new Play();
		play.Run("wait 1", "press BeginItem");
		Assert.True(play.Scene.MainMenu.animation.IsPlaying("MainMenuClose"));
		play.Run("wait 2");
		// GameObject.Find skips inactive objects, so this passes whether the menu and the how-to
		// info were deactivated or destroyed.
		Assert.Null(GameObject.Find("MainMenu"));
		Assert.Null(GameObject.Find("HowToPlayInfo"));
		Assert.True(play.Scene.Player.animation.IsPlaying("RunOrg"));
		Assert.Equal(new[] { 0f, 1f }, play.Scene.CrossFader.GetComponentsInChildren<AudioSource>().Select(s => s.volume));
		Assert.True(play.Until(() => Play.Enemies().Length > 0, 3));
	}

	[Fact]
	public void EnemiesPopAheadWaitAwakeAndPeakOnTheBeat() {
		var play = new Play();
		int measure = play.Scene.Tempo.Measure;
		float start = Time.time;
		Enemy e = play.FirstEnemy();
		Transform runner = play.Scene.Player.transform;
		// The dot product is the distance along the runner's facing, so the enemy pops more than 5
		// units ahead of him, not beside or behind him.
		Assert.True(Vector3.Dot(e.transform.position - runner.position, runner.forward) > 5);
		Assert.Equal("Wait", e.StateName);
		AudioSource[] sounds = e.GetComponentsInChildren<AudioSource>();
		Assert.Equal(4, sounds.Length);
		Assert.DoesNotContain(sounds, s => s.isPlaying);
		Assert.True(play.Until(() => e.StateName == "Awake", 5));
		// It awakens on the beat: three measures after its slot, on the slot's half measure.
		Assert.Equal(e.PopMeasure + 3, play.Scene.Tempo.Measure);
		// With a measure of half a second, a PopMeasureDiv2 of 0 or 1 puts the wake at 0 or 0.25
		// seconds into the measure; the 0.02 allowance is a little over one 60 fps frame.
		Assert.InRange(play.Scene.Tempo.InMeasureTime - 0.25f * e.PopMeasureDiv2, 0, 0.02f);
		Assert.True(sounds[0].isPlaying);
		// This is the cosine between the enemy's forward and the line from the popper's move
		// target to a point 1.5 units ahead of the runner; above 0.9999 means within about 0.8
		// degrees.
		Func<float> facing = () => Vector3.Dot(e.transform.forward, (runner.position + runner.forward * 1.5f - play.Scene.Popper.MoveTarget.position).normalized);
		play.Run("wait 0.5");
		Assert.True(facing() > 0.9999f);
		var blade = GameObject.Find("Blade(Clone)").GetComponent<TimeTrailRanderer>();
		Assert.Equal("TrailA", blade.PosA.name);
		Assert.True(play.Until(() => blade.Emit, 5));
		Assert.Equal("To Peak", e.StateName);
		Assert.True(play.Until(() => e.IsPeaked, 5));
		Assert.True(Vector3.Distance(play.Scene.Popper.MoveTarget.position, e.transform.position) < 0.5f);
		// A measure is half a second.
		Assert.InRange(play.Scene.Tempo.Measure - measure - 2 * (Time.time - start), -1, 1);
	}

	/// <summary>
	/// At rank 5 a Kappa comes soon; returns the first one.
	/// </summary>
	static Enemy Kappa(Play play) {
		// The helper presses Begin itself, so a test that uses it must not press Begin first; the
		// rank is forced after the press.
		play.Run("press BeginItem");
		play.Scene.Popper.Rank = 5;
		Assert.True(play.Until(() => Play.Enemies().Any(e => e.EnemyType == Enemy.Type.Kappa), 30));
		return Play.Enemies().First(e => e.EnemyType == Enemy.Type.Kappa);
	}

	[Fact]
	public void KappaThrowsAMelonThatFliesToTheRunnerAndCrashes() {
		var play = new Play();
		Enemy kappa = Kappa(play);
		// The melon is reached by a fixed path under the Kappa's rig, so any change to that
		// hierarchy makes Find return null here.
		Transform melon = kappa.transform.Find("kappa(Clone)/kappa_anim/rig/root/hand_ik_L/Suika(Clone)");
		Assert.False(melon.renderer.enabled);
		Assert.True(play.Until(() => melon.renderer.enabled, 5));
		Assert.True(play.Until(() => melon.parent == null, 1));
		Transform runner = play.Scene.Player.transform;
		float start = Vector3.Distance(melon.position, runner.position);
		Assert.True(play.Until(() => kappa.IsPeaked, 2));
		Assert.True(Vector3.Distance(melon.position, runner.position) < start / 2);
		Assert.True(play.Until(() => GameObject.Find("Suika_Crash(Clone)") != null, 1));
		// Unity's == treats a destroyed object as null even though the C# reference is still set,
		// so Assert.Null would not see the destruction.
		Assert.True(melon == null);
		Assert.True(GameObject.Find("Suika_Crash(Clone)").transform.position.y < 0.5f);
	}

	[Fact]
	public void SlashGradesTheNearestEnemyAndScores() {
		var play = new Play();
		Enemy e = play.FirstEnemy();
		// The key comes on the first frame the enemy reports its best timing, and that cut is
		// graded A.
		Assert.True(play.Until(() => e.IsBestTiming, 5));
		play.Run("key");
		Assert.True(e.IsBustered);
		Assert.Equal(1, play.Scene.Score.SetValues[(int)Score.GradeType.A]);
		// This is the same product as in the rule tests' Add: base 10, a factor of 4 for A, and 1
		// at the opening rank.
		Assert.Equal(10 * 4 * 1, play.Scene.Score.Fee);
		UISprite icon = Play.Child("ScoreUI/Icons/0_0").GetComponent<UISprite>();
		Assert.True(icon.enabled);
		Assert.Equal("AS", icon.spriteName);
		Assert.NotNull(e.transform.Find("HitEffect(Clone)"));
		Animation anim = play.Scene.Player.animation;
		Assert.True(anim.IsPlaying("AttackL"));
		Assert.True(play.Scene.Player.UnShethe.activeSelf);
		Assert.True(play.Scene.Player.TrailRenderer.Emit);
		play.Run("key");
		Assert.True(anim.IsPlaying("AttackR"));
		// The second key plays the other swing but grades nothing, so only one grade is counted.
		Assert.Equal(1, play.Scene.Score.SetValues.Sum());
	}

	[Fact]
	public void SlashedMelonSplitsIntoHalvesThatFly() {
		var play = new Play();
		Enemy kappa = Kappa(play);
		Assert.True(play.Until(() => kappa.IsBestTiming, 5));
		play.Run("key");
		Assert.True(kappa.IsBustered);
		Suika halves = Play.All<Suika>().Single();
		Vector3 right = halves.RightObject.transform.position, left = halves.LeftObject.transform.position;
		play.Run("wait 0.5");
		Assert.True(Vector3.Distance(halves.RightObject.transform.position, right) > 0.5f);
		Assert.True(Vector3.Distance(halves.LeftObject.transform.position, left) > 0.5f);
		// The melon bonus here matches the rank 5 value in the rule tests.
		Assert.Equal(2500, play.Scene.Score.SlashMelon);
		play.Run("wait 1");
		Assert.True(halves == null);
	}

	/// <summary>
	/// A melon cut a few frames off the peak, within the half-measure window, breaks as an early or
	/// a late cut.
	/// </summary>
	[Theory]
	[InlineData(-3, "Suika_Fast(Clone)")]
	[InlineData(12, "Suika_Slow(Clone)")]
	public void MelonCutOffThePeakBreaksEarlyOrLate(int frames, string pieces) {
		var play = new Play();
		Enemy kappa = Kappa(play);
		// For -3 the key lands three frames before the peak, and for 12 it lands twelve frames
		// after; only the piece name tells the two apart.
		play.KeyOffPeak(kappa, frames);
		Assert.True(kappa.IsBustered);
		Assert.Equal(pieces, Play.All<Suika>().Single().name);
	}

	[Fact]
	public void UnslashedEnemyHurtsTheRunner() {
		var play = new Play();
		Enemy e = play.FirstEnemy();
		// The no-damage bonus starts at 100 at the opening rank, and a single hit clears both it
		// and the perfect bonus.
		Assert.Equal(100, play.Scene.Score.NoDamage);
		Assert.True(play.Until(() => e.IsGameDone, 10));
		Assert.True(play.Scene.Player.animation.IsPlaying("Damage"));
		Assert.NotNull(play.Scene.Player.transform.Find("DamageEffect(Clone)"));
		UISprite icon = Play.Child("ScoreUI/Icons/0_0").GetComponent<UISprite>();
		Assert.Equal("Miss", icon.spriteName);
		Assert.Equal(0, play.Scene.Score.NoDamage);
		Assert.Equal(0, play.Scene.Score.Perfect);
	}

	[Fact]
	public void SetsMoveTheRankTheRowAndThePops() {
		var play = new Play();
		// Auto play clears the first set, so the rank rises to 1 and the score row moves on.
		play.Scene.Sequence.IsAutoPlay = true;
		play.Run("press BeginItem");
		Assert.True(play.Until(() => play.Scene.Popper.Rank == 1, 30));
		Assert.Equal(1, play.Scene.ScoreUI.CurrentRow);
		play.Run("wait 0.1");
		Assert.Contains("Rest 1-5", play.Host.Show());
		// With auto play off, the next set drops the rank back to 0, while the row still advances
		// to 2.
		play.Scene.Sequence.IsAutoPlay = false;
		Assert.True(play.Until(() => play.Scene.Popper.Rank != 1, 30));
		Assert.Equal(0, play.Scene.Popper.Rank);
		Assert.Equal(2, play.Scene.ScoreUI.CurrentRow);
		play.Run("wait 0.1");
		Assert.Contains("Rest 0-4", play.Host.Show());
	}

	[Fact]
	public void RoundResultRollsItsLinesAndGoesOnToTheNextRound() {
		var play = new Play();
		play.Scene.Sequence.IsAutoPlay = true;
		play.Run("press BeginItem");
		Score score = play.Scene.Score;
		Assert.True(play.Until(() => play.Scene.RoundResult.gameObject.activeSelf, 60));
		// The amounts are read when the result opens; Fee is only cleared once the next round
		// starts.
		int[] amounts = { score.Fee, score.NoDamage, score.Perfect };
		Transform result = play.Scene.RoundResult.transform;
		Assert.Equal(new[] { "剣戟報酬", "掠り傷の一つも無し", "連続斬り千手の如し" }, new[] { 1, 2, 3 }.Select(i => Play.Text(result.Find("Line" + i), "Title")));
		Assert.False(result.Find("Line4").gameObject.activeSelf);
		Assert.Equal(amounts.Sum(), score.TotalScore);
		play.Run("wait 0.1", "key");
		Assert.Equal(amounts.Select(a => a.ToString()), new[] { 1, 2, 3 }.Select(i => Play.Text(result.Find("Line" + i), "Money_Num")));
		Assert.Equal(amounts.Sum().ToString(), Play.Text(result.Find("LineSum"), "Money_Num"));
		play.Run("wait 1");
		Assert.Contains("Push any key", play.Host.Show());
		play.Run("key", "wait 1");
		Assert.False(result.gameObject.activeSelf);
		Assert.Equal(1, play.Scene.Popper.Round);
		Assert.Equal(0, score.Fee);
	}

	[Fact]
	public void ThreeRoundsEndOnTheTotalAndTheTitleKeepsTheBestForTheTweet() {
		var play = new Play();
		play.Scene.Sequence.IsAutoPlay = true;
		play.Run("press BeginItem");
		// Each PlayRound waits for a round result and keys through it; after the third, the total
		// result opens instead.
		play.PlayRound();
		play.PlayRound();
		play.PlayRound();
		Assert.True(play.Scene.AllResult.gameObject.activeSelf);
		int total = play.Scene.Score.TotalScore;
		// The shown line uses the full-width space from the format, so it must match character for
		// character.
		Assert.Contains(string.Format("総計　{0}両", total), play.Host.Show());
		play.Run("wait 1");
		Assert.True(GameObject.Find("ClearME(Clone)").audio.isPlaying);
		play.Run("key", "wait 0.1", "key", "wait 0.1", "key", "wait 0.1");
		Assert.True(play.Scene.MainMenu.gameObject.activeSelf);
		// The title keeps the total as the best score and now shows the tweet item, which was
		// hidden on the fresh title.
		Assert.Equal(total, play.Scene.Score.HiScore);
		Assert.True(play.Scene.MainMenu.TweetItem.activeSelf);
		play.Run("press TweetItem");
		// The tweet is logged as an OpenURL line, and after unescaping, its text names the total.
		Assert.Contains(play.Log, l => l.StartsWith("OpenURL https://") && Uri.UnescapeDataString(l).Contains(string.Format("褒賞金 {0} 両", total)));
		Assert.DoesNotContain(play.Log, l => l.StartsWith("Error"));
	}

	[Fact]
	public void VolumeSliderSetsTheMasterVolumeAndTheButtonSounds() {
		var play = new Play();
		play.Run("slide VolumeSlider 0.3", "wait 0.1");
		// The slider logs its value, and both the master volume and every button sound under the
		// menu take the same 0.3.
		Assert.Equal("0.3", play.Log.Last());
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.All(play.Scene.MainMenu.GetComponentsInChildren<UIButtonSound>(), s => Assert.Equal(0.3f, s.volume));
	}

	[Fact]
	public void CrossFaderStartsOnItsSideAndComesBackFromMuteAndTheJingle() {
		var play = new Play();
		SoundCrossFader fader = play.Scene.CrossFader;
		AudioSource[] sides = fader.GetComponentsInChildren<AudioSource>();
		fader.Mute();
		play.Run("wait 0.1");
		Assert.Equal(new[] { 0f, 0f }, sides.Select(s => s.volume));
		fader.Play(true);
		play.Run("wait 0.1");
		Assert.Equal(new[] { 1f, 0f }, sides.Select(s => s.volume));
		fader.Stop();
		// Stop followed by Play(false) fades side 1 up and side 0 out within half a second.
		fader.Play(false);
		play.Run("wait 0.5");
		Assert.Equal(new[] { 0f, 1f }, sides.Select(s => s.volume));
		fader.PlayClear();
		play.Run("wait 1");
		// After the clear jingle, Play(false) brings side 1 straight back to full volume within
		// 0.1 seconds.
		fader.Play(false);
		play.Run("wait 0.1");
		Assert.Equal(new[] { 0f, 1f }, sides.Select(s => s.volume));
	}
}
