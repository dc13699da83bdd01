/*
 * Pins the rules on fresh scenes in two ways. Some tests call the rule owners directly
 * (Score.GetNextRank, Score.Add, Score.AddDamage, Score.NextRound, RoundResult.Open). Others play
 * to the first enemy and key at a measured offset from its peak. The frame-level tests step the
 * host one frame at a time and check their invariant on every frame, ending with a count or flag
 * that proves the loop saw something. The fixed seed that Play sets makes the drawn tweet phrases
 * repeatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: rank changes, scoring and bonuses, grading by timing, the pop slots,
/// the tempo across the music's loop, the result lines and the tweet's phrase.
/// </summary>
public class RuleTests {
	/// <summary>
	/// Each row gives rank, D count, C count and damage. For example, at rank 0 one C moves up but
	/// two stay, at rank 1 three D move down where two stay, and at rank 4 a single D already moves
	/// down.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 1, false, Score.NextRankType.Up)]
	[InlineData(0, 0, 2, false, Score.NextRankType.Stay)]
	[InlineData(0, 1, 0, false, Score.NextRankType.Stay)]
	[InlineData(0, 0, 0, true, Score.NextRankType.Stay)]
	[InlineData(1, 0, 2, false, Score.NextRankType.Up)]
	[InlineData(1, 0, 3, false, Score.NextRankType.Stay)]
	[InlineData(1, 2, 0, false, Score.NextRankType.Stay)]
	[InlineData(1, 3, 0, false, Score.NextRankType.Down)]
	[InlineData(2, 0, 0, true, Score.NextRankType.Down)]
	[InlineData(3, 0, 1, false, Score.NextRankType.Up)]
	[InlineData(3, 0, 2, false, Score.NextRankType.Stay)]
	[InlineData(3, 1, 0, false, Score.NextRankType.Stay)]
	[InlineData(3, 2, 0, false, Score.NextRankType.Down)]
	[InlineData(4, 0, 0, false, Score.NextRankType.Up)]
	[InlineData(4, 0, 1, false, Score.NextRankType.Stay)]
	[InlineData(4, 1, 0, false, Score.NextRankType.Down)]
	[InlineData(5, 0, 0, false, Score.NextRankType.Stay)]
	[InlineData(5, 0, 1, false, Score.NextRankType.Down)]
	[InlineData(5, 0, 0, true, Score.NextRankType.Down)]
	[InlineData(6, 0, 0, false, Score.NextRankType.Stay)]
	public void NextRankFollowsTheRulesOfEachRank(int rank, int d, int c, bool damaged, Score.NextRankType expected) {
		Score score = new Play().Scene.Score;
		score.SetValues[(int)Score.GradeType.D] = d;
		score.SetValues[(int)Score.GradeType.C] = c;
		// Three S grades are set in every row, so only D, C and damage vary.
		score.SetValues[(int)Score.GradeType.S] = 3;
		if (damaged) { score.AddDamage(); }
		Assert.Equal(expected, score.GetNextRank(rank));
	}

	[Fact]
	public void AddScoresBaseTimesGradeTimesRankAndTracksTheBonuses() {
		var play = new Play();
		Score score = play.Scene.Score;
		play.Scene.Popper.Rank = 2;
		score.Add(Enemy.Type.Nomin, Score.GradeType.A);
		// The fee is 10 for a Nomin, times 4 for A, times 3 at rank 2.
		Assert.Equal(10 * 4 * 3, score.Fee);
		Assert.Equal(new[] { 300, 800, 0 }, new[] { score.NoDamage, score.Perfect, score.SlashMelon });
		score.Add(Enemy.Type.Kappa, Score.GradeType.C);
		score.Add(Enemy.Type.Samurai, Score.GradeType.D);
		Assert.Equal(120 + 60 + 30, score.Fee);
		// The C cut clears the perfect bonus, and the Kappa brings in the melon bonus.
		Assert.Equal(new[] { 300, 0, 1000 }, new[] { score.NoDamage, score.Perfect, score.SlashMelon });
		play.Scene.Popper.Rank = 5;
		score.AddDamage();
		// No new Kappa was cut, yet the melon bonus moves from 1000 to 2500, so it follows the
		// rank that is current when it is read.
		Assert.Equal(new[] { 0, 0, 2500 }, new[] { score.NoDamage, score.Perfect, score.SlashMelon });
		score.NextRound();
		// NextRound clears the fee and the melon bonus and restores the other two bonuses, now at
		// rank 5's values.
		Assert.Equal(new[] { 0, 800, 5000, 0 }, new[] { score.Fee, score.NoDamage, score.Perfect, score.SlashMelon });
	}

	/// <summary>
	/// A key a number of frames from the first enemy's peak: S within 0.025, A within 0.04, B within
	/// 0.075, C within 0.1 measures, else D.
	/// </summary>
	[Theory]
	[InlineData(0, Score.GradeType.S)]
	[InlineData(1, Score.GradeType.A)]
	[InlineData(-1, Score.GradeType.A)]
	[InlineData(2, Score.GradeType.B)]
	[InlineData(-2, Score.GradeType.B)]
	[InlineData(5, Score.GradeType.D)]
	[InlineData(-10, Score.GradeType.D)]
	public void GradeGoesByTheKeysDistanceFromThePeak(int frames, Score.GradeType expected) {
		var play = new Play();
		Enemy e = play.FirstEnemy();
		play.KeyOffPeak(e, frames);
		Assert.True(e.IsBustered);
		Assert.Equal(1, play.Scene.Score.SetValues[(int)expected]);
	}

	[Fact]
	public void KeyFarFromAnyPeakSwingsAtNothing() {
		var play = new Play();
		Enemy e = play.FirstEnemy();
		// A key 0.3 seconds before the peak falls outside every grade window, so the swing hits
		// nothing and records no grade.
		Assert.True(play.Until(() => e.Elapsed - Play.ToPeak(e) >= -0.3f, 10));
		play.Run("key");
		Assert.False(e.IsBustered);
		Assert.Equal(0, play.Scene.Score.SetValues.Sum());
	}

	/// <summary>
	/// Enemies that are out together never share a slot's end, and without crossing (below rank 4)
	/// never overlap either.
	/// </summary>
	[Theory]
	[InlineData(1)]
	[InlineData(3)]
	[InlineData(4)]
	public void PopSlotsNeverTouch(int rank) {
		var play = new Play();
		play.Scene.Sequence.IsAutoPlay = true;
		play.Run("press BeginItem");
		int pairs = 0;
		for (int frame = 0; frame < 60 * 20; frame++) {
			// The rank is forced before every frame, because finished sets would otherwise move
			// it.
			play.Scene.Popper.Rank = rank;
			play.Host.Frames(1);
			// Slots are counted in half measures: a PopMeasure of 7 with a PopMeasureDiv2 of 1 and
			// a life of 4 gives From 15 and To 19.
			var slots = Play.Enemies().Select(e => (From: 2 * e.PopMeasure + e.PopMeasureDiv2, To: 2 * e.PopMeasure + e.PopMeasureDiv2 + Enemy.GetLifeMeasureDiv2(e.EnemyType))).ToArray();
			for (int i = 0; i < slots.Length; i++) {
				for (int j = i + 1; j < slots.Length; j++) {
					var a = slots[i];
					var b = slots[j];
					pairs++;
					// No endpoint of one slot may equal either endpoint of another live enemy's
					// slot.
					Assert.DoesNotContain(a.From, new[] { b.From, b.To });
					Assert.DoesNotContain(a.To, new[] { b.From, b.To });
					// Below rank 4 the slots must also lie strictly apart; from rank 4 on they may
					// cross.
					if (rank < 4) { Assert.True(a.To < b.From || b.To < a.From); }
				}
			}
		}
		// At least one pair of enemies must have been out together, or the checks proved nothing.
		Assert.True(pairs > 0);
	}

	[Fact]
	public void TempoCountsMeasuresAcrossTheMusicsLoop() {
		var play = new Play();
		Tempo tempo = play.Scene.Tempo;
		AudioSource side0 = play.Scene.CrossFader.GetComponentsInChildren<AudioSource>()[0];
		int measure = tempo.Measure;
		float start = Time.time;
		bool looped = false;
		for (int frame = 0; frame < 60 * 40; frame++) {
			float before = side0.time;
			play.Host.Frames(1);
			// The music has looped once its play position goes backwards between two frames.
			looped |= side0.time < before;
			// Before the loop the position stays at 2 seconds or more, after it at 4 or more, and
			// it never goes beyond 36.1.
			Assert.InRange(side0.time, looped ? 4 : 2, 36.1f);
			Assert.InRange(tempo.InMeasureTime, 0, tempo.MeasureOfMSec);
		}
		Assert.True(looped);
		// The measure count tracks elapsed time divided by the measure length to within one
		// measure, even across the loop.
		Assert.InRange(tempo.Measure - measure - (Time.time - start) / tempo.MeasureOfMSec, -1, 1);
	}

	[Fact]
	public void ResultLinesPackTheBonusesAndNameAnEmptyReward() {
		var play = new Play();
		RoundResult result = play.Scene.RoundResult;
		// Zero amounts are skipped, so 100 fills Line1 and 800 moves up into Line2, with the sum
		// line at 900; round 1 shows the RoundEnd2 sprite.
		result.Open(1, 100, 0, 800, 0);
		play.Run("wait 0.1", "key");
		Transform t = result.transform;
		Assert.Equal("RoundEnd2", result.SpriteRound.spriteName);
		Assert.Equal(new[] { "剣戟報酬", "100", "両" }, new[] { "Title", "Money_Num", "Money_Unit" }.Select(l => Play.Text(t.Find("Line1"), l)));
		Assert.Equal(new[] { "連続斬り千手の如し", "800" }, new[] { "Title", "Money_Num" }.Select(l => Play.Text(t.Find("Line2"), l)));
		Assert.False(t.Find("Line3").gameObject.activeSelf);
		Assert.Equal("900", Play.Text(t.Find("LineSum"), "Money_Num"));
		Assert.Equal(900, play.Scene.Score.TotalScore);
		// The result is closed before it is opened again.
		play.Run("wait 1", "key", "wait 1");
		result.Open(0, 0, 0, 0, 0);
		play.Run("wait 0.1", "key");
		// With nothing earned, Line1 gets its own title with a blank number and unit, and the sum
		// reads 0.
		Assert.Equal(new[] { "報酬無し", "", "" }, new[] { "Title", "Money_Num", "Money_Unit" }.Select(l => Play.Text(t.Find("Line1"), l)));
		Assert.False(t.Find("Line2").gameObject.activeSelf);
		Assert.Equal("0", Play.Text(t.Find("LineSum"), "Money_Num"));
	}

	/// <summary>
	/// Five bands of four-character phrases, indexed by the band given in the theory rows.
	/// </summary>
	static readonly string[][] Phrases = {
		new[] { "竜頭蛇尾", "夏炉冬扇", "冷汗三斗", "抱腹絶倒", "危機一髪", "賛否両論", "時代錯誤", "前後不覚", "他力本願", "三日坊主", "朝令暮改", "笑止千万", "春日遅遅" },
		new[] { "前途有望", "一日一善", "波乱万丈", "大安吉日", "一家団欒", "品行方正", "医食同源", "小春日和", "日常茶飯", "創意工夫" },
		new[] { "当意即妙", "豪放磊落", "猪突猛進", "東奔西走", "初志貫徹", "獅子奮迅", "百花繚乱", "悠々自適" },
		new[] { "紫電一閃", "千変万化", "疾風迅雷", "勇猛果敢", "百戦錬磨", "天空海闊", "一騎当千", "快刀乱麻" },
		new[] { "完全無欠", "天衣無縫", "鎧袖一触", "一刀両断", "天地神明", "天下無双", "大井北上", "北上大井", "大室古谷", "古谷大室" },
	};

	/// <summary>
	/// These are best scores at the band edges: 999 and 1000 fall in bands 0 and 1, and 7999 and
	/// 8000 fall in bands 2 and 3.
	/// </summary>
	[Theory]
	[InlineData(999, 0)]
	[InlineData(1000, 1)]
	[InlineData(7999, 2)]
	[InlineData(8000, 3)]
	[InlineData(12000, 4)]
	public void TweetPhraseComesFromTheBestScoresBand(int best, int band) {
		var play = new Play();
		play.Scene.Score.HiScore = best;
		play.Scene.MainMenu.EnableTweet = true;
		var seen = new HashSet<string>();
		play.Run("wait 0.1");
		for (int i = 0; i < 20; i++) {
			play.Run("press TweetItem");
			string url = Uri.UnescapeDataString(play.Log.Last());
			// The phrase is the first four characters after the six-character "&text=".
			int at = url.IndexOf("&text=") + 6;
			seen.Add(url.Substring(at, 4));
			Assert.Contains(string.Format("褒賞金 {0} 両", best), url);
		}
		// Subset takes the superset first, so every phrase drawn in 20 presses must belong to the
		// band, though not every phrase in the band has to appear.
		Assert.Subset(Phrases[band].ToHashSet(), seen);
	}
}
