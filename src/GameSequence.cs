/*
 * Runs the game's top-level states. Init moves to Title on the first Update, Title leads to
 * GamePlay, rounds alternate between GamePlay and GameInterval, and GameEnd shows the total.
 * SetState performs each transition's side effects and branches on the state being left. During
 * play, Update watches the Popper for round and set ends and turns a key press, a click, or
 * autoplay at an enemy's best timing into a slash on the nearest attackable enemy, then scores the
 * grade. Enemy calls PlayerDamaged on an unslashed hit, and OnGUI offers debug jumps between
 * states.
 */
using UnityEngine;


public class GameSequence : MonoBehaviour
{

	public GameObject SakuraParticle;

	// ロゴ押して開始
	public MainMenu MainMenu;
	public GameObject HowToPlayInfo;
	public SoundCrossFader CrossFader;
	public RoundResult RoundResult;
	public AllResult AllResult;



	public bool IsAutoPlay = false;

	public bool dDebug;


	/// <summary>
	/// Set in Start, so Inst is null until this object has started.
	/// </summary>
	static private GameSequence sInst = null;
	static public GameSequence Inst
	{
		get	{	return sInst;	}
	}

	public PlayerAnim mPlayer;

	public enum State
	{
		Init,

		// ロゴタイトル
		Title,

		// 説明ページ
		Info,

		// メインゲームループ
		GamePlay,

		// 休憩（バトルが終了したあと演奏が終わるまで少し時間がある・切られたやつが移動してたりする）
		GameInterval,

		// サヨナラ
		GameEnd,
	}

	public void CallState(State iState)
	{
		SetState(iState);
	}

	State mState;

	Score mScore;

	/// <summary>
	/// True if any enemy crossed its PeakTime during its own Update this frame; this drives
	/// autoplay.
	/// </summary>
	bool IsBestTiming()
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject enemyObj in objects)
		{
			Enemy enemy = enemyObj.GetComponent<Enemy>();
			if (enemy.IsBestTiming)
			{
				return true;
			}
		}
		return false;
	}

	void SetState(State iState)
	{
		// Repeated requests for the current state are ignored, so entry effects do not run twice.
		if (mState == iState)
		{	return;	}

		switch (iState)
		{
			case State.Title:
				SakuraParticle.SetActive(true);
				// タイトルに戻る場合はフェード演出
				if (mState == State.GameEnd)
				{
					CrossFader.Stop();
				}
				CrossFader.Play(true);
				// Coming back from Info keeps the session. Any other source resets the score, UI
				// and menu, clears all enemies and stops the Popper.
				if (mState != State.Info)
				{
					mScore.ResetAll();
					MainMenu.Open();
					mPlayer.Walk();
					ScoreUI.Inst.Reset();

					GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
					foreach (GameObject enemy in objects)
					{
						GameObject.Destroy(enemy);
					}

					if (null != Popper.Inst)
					{
						Popper.Inst.Active = false;
						Popper.Inst.Reset();
					}
					
				}
				break;

			case State.Info:
				// ゲームスタートを押したら
				// インフォが表示される
				break;

			case State.GamePlay:
				SakuraParticle.SetActive(false);
				Popper.Inst.Active = true;
				CrossFader.Play(false);
				// ゲーム開始の場合は
				mPlayer.Run();
				// Arriving from Title starts a fresh game; any other source advances a round.
				if (mState == State.Title)
				{
					// チュートリアル
					// Infoを消してプレイ開始
					HowToPlayInfo.SetActive(false);
					mScore.ResetAll();
					Popper.Inst.InitRound();
				}
				else
				{
					// ラウンド進行
					// ラウンドリザルト
					mScore.NextRound();
					ScoreUI.Inst.NeedClean = true;
					Popper.Inst.NextRound();

					// おしまい判定
					if (Popper.Inst.IsEndAll)
					{
						Popper.Inst.Active = false;
						// The nested switch to GameEnd sets mState, and returning here skips the
						// GamePlay assignment at the end.
						SetState(State.GameEnd);
						return;
					}
				}
				break;
			case State.GameInterval:
				mPlayer.Wait();
				CrossFader.Play(true);
				Popper.Inst.Active = false;
				RoundResult.Open(Popper.Inst.Round, mScore.Fee, mScore.NoDamage, mScore.Perfect, mScore.SlashMelon);
				break;
			case State.GameEnd:
				// ゲームテーブル上をひたすら走り続けている
				// 以後↑のステートが変わるまで実行
				mPlayer.Run();
				CrossFader.PlayClear();
				AllResult.Open(mScore.TotalScore);
				break;
		}
		// Assigned last because the cases above compare against the previous state.
		mState = iState;
	}

	public void PlayerDamaged(bool iNeedReaction)
	{
		// Damage is counted on every call; the player reacts only when iNeedReaction is true,
		// which Enemy passes as false for a Kappa.
		mScore.AddDamage();
		if (iNeedReaction)
		{	mPlayer.Damage();	}
		ScoreUI.Inst.PushDamageIcon();
	}

	void Start ()
	{
		mState = State.Init;
		mScore = GetComponent<Score>();
		sInst = this;
	}

	/// <summary>
	/// Picks the CanAttack enemy with the smallest GetPlayerDist. Starting at 999 excludes the 1000
	/// value, and on a tie the later enemy wins.
	/// </summary>
	Enemy GetAttackableEnemy()
	{
		Enemy closest = null;
		float minDist = 999;
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject enemy in objects)
		{
			Enemy en = enemy.GetComponent<Enemy>();
			if (!en.CanAttack())
			{	continue;	}

			// 最短距離判定
			if (en.GetPlayerDist() > minDist)
			{	continue; }

			minDist = en.GetPlayerDist();
			closest = en;
		}
		return closest;
	}

	void Update ()
	{
		// 全敵判定
		bool done = true;
		// Counts every object tagged Enemy, slashed ones included.
		bool noneEnemy = 0 == GameObject.FindGameObjectsWithTag("Enemy").Length;
		GameObject[] objects = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject enemy in objects)
		{
			Enemy en = enemy.GetComponent<Enemy>();
			// 斬られた敵は除外
			if (en.IsBustered)
			{	continue;	}
			// バトル終了敵も除外
			if (en.IsGameDone)
			{	continue; }

			done = false;
			break;
		}


		switch (mState)
		{
			case State.Init:
				SoundCrossFader.Inst.Play(true);
				SetState(State.Title);
				break;
				// プレイ中
			case State.GamePlay:
				// An ended round moves to the interval only once no enemy objects remain.
				if (Popper.Inst.IsEndRound)
				{
					// バトルが終わったら間を置く
					if (noneEnemy)
					{	SetState(State.GameInterval);	}
				}
				else
				if (Popper.Inst.IsEndSet)
				{
					// At the end of a set, Score picks the next rank from the Popper's rank, and
					// both advance to the next set.
					int rank = Popper.Inst.Rank;
					Score.NextRankType nextRankType = Score.Inst.GetNextRank(rank);
					Popper.Inst.NextSet(nextRankType);
					Score.Inst.NextSet();
					ScoreUI.Inst.NextRow();
				}
				if (Input.anyKeyDown || Input.GetMouseButtonDown(0) ||
					IsAutoPlay && IsBestTiming())
				{
					// The attack animation plays even when no enemy is in range; only a found
					// target is slashed and scored.
					Vector3 attackVec = mPlayer.Attack();
					// いそうな敵から斬ってみる
					Enemy enemy = GetAttackableEnemy();
					if (null != enemy)
					{
						Score.GradeType rate = enemy.Bustered(attackVec);
						ScoreUI.Inst.PushIcon(rate);
						mScore.Add(enemy.EnemyType, rate);
					}
				}
				break;

			case State.GameInterval:
				break;

				// サヨナラ
			case State.GameEnd:
				break;
		}
	}


	void OnGUI ()
	{
		if (!dDebug)
		{	return;	}

		Rect rect = new Rect(64, 32, 80, 24);
		GUIStyle text = new GUIStyle();
		text.normal.textColor = Color.green;
		GUI.Label(rect, System.Enum.GetName(typeof(State), mState), text);
		rect.y += rect.height;
		if (GUI.Button(rect, "Reset"))
		{
			SetState(State.Title);
		}
		rect.y += rect.height;

		switch (mState)
		{
			case State.Title:
				if (GUI.Button(rect, "To Info"))
				{
					SetState(State.Info);
				}
				rect.y += rect.height;
				if (GUI.Button(rect, "To Game"))
				{
					SetState(State.GamePlay);
				}
				break;
			case State.Info:
				if (GUI.Button(rect, "To Title"))
				{ SetState(State.Title); }
				break;
			case State.GamePlay:
				if (GUI.Button(rect, "Next"))
				{
					// 何も考えずに決め打ちで設定してみる
					Popper.Inst.NextSet(Score.NextRankType.Stay);
					Score.Inst.NextSet();
				}
				rect.y += rect.height;
				if (GUI.Button(rect, "Interval"))
				{ SetState(State.GameInterval); }
				rect.y += rect.height;
				if (GUI.Button(rect, "End"))
				{ SetState(State.GameEnd); }
				rect.y += rect.height;

				// Shows the chosen target's GetPlayerDist below its screen x position for tuning.
				Enemy enemy = GetAttackableEnemy();

				// Distを表示
				if (null != enemy)
				{
					Vector3 enemyUIPosition = Camera.main.WorldToScreenPoint(enemy.transform.position);
					GUIStyle style = new GUIStyle();
					style.normal.textColor = Color.black;
					style.alignment = TextAnchor.MiddleCenter;
					Rect lifebarRect = new Rect(enemyUIPosition.x, Screen.height * 0.75f, 120.0f, 20.0f);
					GUI.DrawTexture(lifebarRect, PlaneTextures.Instance.TexY);
					GUI.Box(lifebarRect, string.Format("Dist = {0}", enemy.GetPlayerDist()), style);
				}
				break;

			case State.GameInterval:
				if (GUI.Button(rect, "To Game"))
				{ SetState(State.GamePlay); }
				break;

			case State.GameEnd:
				if (GUI.Button(rect, "To Title"))
				{ SetState(State.Title); }
				break;
		}
	}
}
