/*
 * A singleton that scores each defeated enemy by its grade and the current Popper rank. It counts
 * grades for the current set and decides the rank change at the end of a set. Add and AddDamage
 * feed it during play. NextSet clears the per-set counts, and NextRound also resets the
 * achievements and the round score. The bonus properties combine the achievement flags with
 * Popper.Inst.Rank.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Score : MonoBehaviour {

	private static Score sInst;
	/// <summary>
	/// Stays null until Start has run.
	/// </summary>
	public static Score Inst { get { return sInst; } }

	// クライテリアで採点

	const int BASE_ENEMY = 10;

	public bool dDebug = true;

	/// <summary>
	/// 格付け
	/// </summary>
	public enum GradeType {
		D,
		C,
		B,
		A,
		S,
	}
	/// <summary>
	/// メトロノーム開始時からの敵を倒したズレ
	/// *値が大きい程早い
	/// </summary>
	public float StartDelta;
	/// <summary>
	/// 総得点
	/// </summary>
	public int TotalScore;
	public int HiScore;
	/// <summary>
	/// Setごとの格付けに対応した配列
	/// </summary>
	public int[] SetValues = new int[Enum.GetValues(typeof(GradeType)).Length];

	private int mNowSet;
	private int mNowRound;
	private Dictionary<GradeType, int> Results;

	/// <summary>
	/// 得点計算用の特殊クライテリア 情報を記録
	/// </summary>
	struct Achivement {
		public bool IsNoDamage;
		public bool IsAllHigherA;
		public bool IsSlashedSuika;
		/// <summary>
		/// The start state assumes no damage and every grade B or better until play shows
		/// otherwise, and no Kappa defeated yet.
		/// </summary>
		public void Reset() { IsNoDamage = true; IsAllHigherA = true; IsSlashedSuika = false; }
	}
	/// <summary>
	/// A struct held in a field, so Reset and the flag assignments change this stored copy in
	/// place.
	/// </summary>
	private Achivement mAchivement = new Achivement();

	/// <summary>
	/// このラウンドの得点 計算用 最終的に総合得点に反映される
	/// </summary>
	private int mScoreInRound;

	/// <summary>
	/// 料金
	/// </summary>
	public int Fee { get { return mScoreInRound; } }

	/// <summary>
	/// ノーダメージ実績顕彰ボーナス
	/// </summary>
	public int NoDamage {
		get {
			if (false == mAchivement.IsNoDamage) { return 0; }
			// The bonus grows with Popper rank 0 to 5; any other rank gives 0.
			switch (Popper.Inst.Rank) {
				case 0: return 100;
				case 1: return 200;
				case 2: return 300;
				case 3: return 400;
				case 4: return 500;
				case 5: return 800;
				default: return 0;
			}
		}
	}

	/// <summary>
	/// このセットでダメージを受けた
	/// </summary>
	bool mDamagedInSet;

	/// <summary>
	/// 完全勝利 実績顕彰ボーナス
	/// </summary>
	public int Perfect {
		get {
			if (false == mAchivement.IsAllHigherA) { return 0; }
			switch (Popper.Inst.Rank) {
				case 0: return 200;
				case 1: return 400;
				case 2: return 800;
				case 3: return 1500;
				case 4: return 3000;
				case 5: return 5000;
				default: return 0;
			}
		}
	}

	/// <summary>
	/// スイカ両断実績顕彰ボーナス
	/// </summary>
	public int SlashMelon {
		get {
			if (false == mAchivement.IsSlashedSuika) { return 0; }
			switch (Popper.Inst.Rank) {
				// Ranks 0 to 4 share the same bonus; only rank 5 pays more.
				case 0: case 1: case 2: case 3: case 4: return 1000;
				case 5: return 2500;
				default: return 0;
			}
		}
	}

	/// <summary>
	/// 全部リセット
	/// </summary>
	public void ResetAll() {

		// The high score is updated before TotalScore is cleared, so the result of the finished
		// run is kept.
		if (HiScore < TotalScore) {
			HiScore = TotalScore;
		}

		TotalScore = 0;
		for (var c = 0; c < SetValues.Length; c++) { SetValues[c] = 0; }
		mAchivement.Reset();
		mScoreInRound = 0;

		mDamagedInSet = false;
		mNowSet = 0;
		mNowRound = 0;
	}

	/// <summary>
	/// 次へ
	/// </summary>
	public void NextSet() {
		mDamagedInSet = false;
		// Grade counts and the damage flag are cleared here, so GetNextRank must be asked before
		// NextSet for the finished set.
		for (var c = 0; c < SetValues.Length; c++) { SetValues[c] = 0; }
		mNowSet++;
	}
	/// <summary>
	/// 次へ
	/// </summary>
	public void NextRound() {
		NextSet();
		mAchivement.Reset();
		
		mScoreInRound = 0;
		// NextSet has just incremented mNowSet; it is set back to zero for the new round.
		mNowSet = 0;
		mNowRound++;
	}

	/// <summary>
	/// NextSetで表示されるランクチェンジ結果種類
	/// </summary>
	public enum NextRankType {
		Up,
		Down,
		Stay,
	}
	/// <summary>
	/// NextSetで表示される次のランクを取得
	/// </summary>
	public NextRankType GetNextRank(int iRank) {
		// Checks run in order, with damage first. For example, at rank 1, three D grades give
		// Down, two give Stay, and otherwise more than two C grades give Stay.
		switch (iRank) {
			case 0:
				if (mDamagedInSet) { return NextRankType.Stay; }
				// **型Dが残っている場合 降格ではない昇格もなし
				if (0 < SetValues[(int)GradeType.D]) { return NextRankType.Stay; }
				// ***型C二体以上は昇格なし
				else if (1 < SetValues[(int)GradeType.C]) { return NextRankType.Stay; }
				return NextRankType.Up;
			case 1:
				if (mDamagedInSet) { return NextRankType.Down; }
				// **型D三体以上は降格
				if (2 < SetValues[(int)GradeType.D]) { return NextRankType.Down; }
				// **型D二体以上は昇格はしない
				if (1 < SetValues[(int)GradeType.D]) { return NextRankType.Stay; }
				// ***型C三体以上は昇格なし
				if (2 < SetValues[(int)GradeType.C]) { return NextRankType.Stay; }
				return NextRankType.Up;
			case 2:
				if (mDamagedInSet) { return NextRankType.Down; }
				// **型D三体以上は降格
				if (2 < SetValues[(int)GradeType.D]) { return NextRankType.Down; }
				// **型D二体以上は昇格はしない
				if (1 < SetValues[(int)GradeType.D]) { return NextRankType.Stay; }
				// ***型C三体以上は昇格なし
				if (2 < SetValues[(int)GradeType.C]) { return NextRankType.Stay; }
				return NextRankType.Up;
			case 3:
				if (mDamagedInSet) { return NextRankType.Down; }
				// **型D二体以上は降格
				if (1 < SetValues[(int)GradeType.D]) { return NextRankType.Down; }
				// **型D残っていたら維持
				if (0 < SetValues[(int)GradeType.D]) { return NextRankType.Stay; }
				// ***型C二体以上は昇格お預け
				if (1 < SetValues[(int)GradeType.C]) { return NextRankType.Stay; }
				return NextRankType.Up;
			case 4:
				if (mDamagedInSet) { return NextRankType.Down; }
				// **型D残っていたら降格
				if (0 < SetValues[(int)GradeType.D]) { return NextRankType.Down; }
				// **型C残っていたら維持
				if (0 < SetValues[(int)GradeType.C]) { return NextRankType.Stay; }
				return NextRankType.Up;
			case 5:
				if (mDamagedInSet) { return NextRankType.Down; }
				// **型D残っていたら降格
				if (0 < SetValues[(int)GradeType.D]) { return NextRankType.Down; }
				// **型C残っていたら降格
				if (0 < SetValues[(int)GradeType.C]) { return NextRankType.Down; }
				// The top rank never goes Up; with no damage and no D or C grades it stays.
				return NextRankType.Stay;
		}
		// Ranks outside 0 to 5 never change.
		return NextRankType.Stay;
	}

	/// <summary>
	/// ダメージを記録
	/// </summary>
	public void AddDamage() {
		mDamagedInSet = true;
		// Damage removes both the no-damage and the perfect bonus for the rest of the round, not
		// only for this set.
		mAchivement.IsNoDamage = false;
		mAchivement.IsAllHigherA = false;
	}

	/// <summary>
	/// 敵を倒した 得点換算=BaseEnemy * Grade * (Rank + 1)
	/// </summary>
	public void Add(Enemy.Type iType, GradeType iGrade) {
		switch (iType) {
			case Enemy.Type.Kappa: mAchivement.IsSlashedSuika = true;
				break;
		}

		int scoreDelta = BASE_ENEMY;
		switch (iGrade) {
			case GradeType.D: mAchivement.IsAllHigherA = false;
				break;
			case GradeType.C: scoreDelta *= 2; mAchivement.IsAllHigherA = false;
				break;
			case GradeType.B: scoreDelta *= 3;
				break;
			case GradeType.A: scoreDelta *= 4;
				break;
			case GradeType.S: scoreDelta *= 5;
				break;
		}
		SetValues[(int)iGrade]++;
		int rank = Popper.Inst.Rank;
		// For example, grade A at rank 2 scores 10 × 4 × 3 = 120 points toward the round.
		scoreDelta *= rank + 1;

		mScoreInRound += scoreDelta;

		// Records where in the measure the latest defeat happened, as a fraction from Tempo.
		StartDelta = Tempo.Inst.InMeasureDelta;
	}

	void Start () {
		sInst = this;
	}

	void OnGUI() {
		if (false == dDebug) { return; }

		Rect rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);

		GUIStyle guiStyle = new GUIStyle();
		guiStyle.alignment = TextAnchor.UpperRight;
		guiStyle.normal.textColor = Color.white;

		string strText = string.Empty;
		strText += string.Format("Score {0}\n", TotalScore);
		strText += string.Format(" Round {0} {1}\n", mNowRound, mScoreInRound);
		strText += string.Format("  Set {0}\n", mNowSet);
		strText += string.Format("   D{0} C{1} B{2} A{3} S{4}\n", SetValues[(int)GradeType.D], SetValues[(int)GradeType.C], SetValues[(int)GradeType.B], SetValues[(int)GradeType.A], SetValues[(int)GradeType.S]);

		GUI.Label(rect, strText, guiStyle);
	}

}
