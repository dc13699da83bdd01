/*
 * Schedules and spawns enemies in time with a Tempo on the same object. While Active, each measure
 * change spawns the queued entries due within two measures, placing them ahead of and to the left
 * of the spawner. It then refills the queue one enemy at a time while the set has pops left.
 * FindOkPopMeasure shifts each new slot until its life span clears both queued and live enemies.
 * Rounds and sets are advanced by callers through InitRound, NextRound and NextSet, and Rank picks
 * the counts, enemy mix and spacing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 敵のスポナ.
/// </summary>
public class Popper: MonoBehaviour {
  const int Rounds = 3;
  const int SetInRound = 3;

  static Popper sInst;
  /// <summary>
  /// Last lateral lane chosen, so consecutive spawns use different lanes when more than one exists.
  /// </summary>
  int mLastLeftOffsetType;

  public GameObject PopObject;

  public Transform MoveTarget;

  public float BaseOffset = 3f;
  public float RandomOffset = 2f;
  public float LeftOffset = 1.5f;
  public float LeftRandomOffset = 1f;
  public int LeftRandmOffsetTypes = 3;

  public float DegRange = 10;

  public int Rank = 0;

  public bool Active = false;

  public bool dDebug = true;

  float mPopWait = 0.5f;
  int mRound, mRestSet, mRestPop;
  bool mIsKappaPopped;

  Tempo mTempo;
  int mLastMeasure;
  Queue<PopSequence> maQueue;

  public static Popper Inst { get { return sInst; } }

  public bool IsEndAll { get { return mRound == Rounds; } }
  public bool IsEndRound { get { return mRestSet == 0 && IsEndSet; } }
  public bool IsEndSet {
    get {
      // Any Enemy-tagged object that is neither busted nor game-done keeps the set open; otherwise
      // the set ends once no pops remain and nothing is queued.
      GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
      foreach (GameObject e in enemies) {
        Enemy ce = e.GetComponent<Enemy>();
        if (ce.IsBustered) {
          continue;
        }
        if (ce.IsGameDone) {
          continue;
        }
        return false;
      }
      return mRestPop == 0 && maQueue.Count == 0;
    }
  }
  public int Round { get { return mRound; } }

  int PopInOneSet {
    get {
      // Enemies per set by Rank; a Rank outside 0 to 5 gives 0, so no sequences are created.
      switch (Rank) {
      case 0: return 4;
      case 1: return 5;
      case 2: return 5;
      case 3: return 6;
      case 4: return 6;
      case 5: return 8;
      default: return 0;
      }
    }
  }

  int MeasureRandomRange {
    get {
      // Exclusive upper bound of the random spacing added in CreateSeq, counted in half-measures
      // when EnableDiv2 holds and in measures otherwise.
      switch (Rank) {
      case 0: return 1;
      case 1: return 1;
      case 2: return 2;
      case 3: return 3;
      case 4: return 4;
      case 5: return 3;
      default: return 1;
      }
    }
  }
  bool EnableDiv2 { get { return Rank >= 2; } }
  bool EnableCross { get { return Rank >= 4; } }

  private Enemy.Type GetEnemyType(int iRank) {
    // Cumulative thresholds on a 0-99 roll, e.g. at Rank 3, under 50 gives Nomin, 50-79 Samurai
    // and 80 or more Ronin. At Ranks 4 and 5 the top rolls give one Kappa per set, then Ronin.
    int rand = Random.Range(0, 100);
    switch (iRank) {
    case 0:
      return Enemy.Type.Nomin;
    case 1:
      if (rand < 75) {
        return Enemy.Type.Nomin;
      }
      return Enemy.Type.Samurai;
    case 2:
      if (rand < 50) {
        return Enemy.Type.Nomin;
      }
      return Enemy.Type.Samurai;
    case 3:
      if (rand < 50) {
        return Enemy.Type.Nomin;
      }
      if (rand < 80) {
        return Enemy.Type.Samurai;
      }
      return Enemy.Type.Ronin;
    case 4:
      if (rand < 35) {
        return Enemy.Type.Nomin;
      }
      if (rand < 70) {
        return Enemy.Type.Samurai;
      }
      if (rand < 95) {
        return Enemy.Type.Ronin;
      }
      if (mIsKappaPopped) {
        return Enemy.Type.Ronin;
      }
      mIsKappaPopped = true;
      return Enemy.Type.Kappa;
    case 5:
      if (rand < 30) {
        return Enemy.Type.Nomin;
      }
      if (rand < 60) {
        return Enemy.Type.Samurai;
      }
      if (rand < 90) {
        return Enemy.Type.Ronin;
      }
      if (mIsKappaPopped) {
        return Enemy.Type.Ronin;
      }
      mIsKappaPopped = true;
      return Enemy.Type.Kappa;
    }

    Debug.LogError("GetEnemy");
    return Enemy.Type.Nomin;
  }

  public void Reset() {
    Rank = 0;
    mRound = 0;
    mRestSet = 0;
    mRestPop = 0;
    mIsKappaPopped = false;
    if (mTempo != null) {
      mTempo.Reset();
      mLastMeasure = mTempo.Measure;
    }
    if (maQueue != null) {
      maQueue.Clear();
    }
  }

  public void InitRound() {
    // Starts a round's first set: mRestSet counts the sets still to come and mRestPop the enemies
    // left to queue in this set.
    mRestSet = 2;
    mRestPop = PopInOneSet;
    mPopWait = 0.5f;
  }

  public void NextRound() {
    if (mRound == Rounds) {
      Debug.LogError("Round == Rounds !");
    }

    mRound++;
    mRestSet = SetInRound;
  }

  public void NextSet(Score.NextRankType iType) {
    switch (iType) {
    case Score.NextRankType.Down:
      Rank--;
      break;
    case Score.NextRankType.Up:
      Rank++;
      break;
    }

    if (mRestSet == 0) {
      Debug.LogError("RestSet == 0 !");
    }

    mRestSet--;
    mRestPop = PopInOneSet;
    mIsKappaPopped = false;
  }

  void Start() {
    mTempo = GetComponent<Tempo>();
    mLastMeasure = mTempo.Measure;
    maQueue = new Queue<PopSequence>();

    // Runs after mTempo and the queue exist, so Reset can reset the Tempo and take its measure as
    // the baseline.
    Reset();

    sInst = this;
  }
  
  void Update() {
    if (Active == false) {
      return;
    }

    if (mPopWait > 0) {
      mPopWait -= Time.deltaTime;
    }

    // Work happens once per measure change; pop_measure admits queued entries due up to two
    // measures ahead.
    if (mLastMeasure != mTempo.Measure) {
      int pop_measure = mTempo.Measure + 2;

      int offset_id = 0;
      while (maQueue.Count > 0) {
        PopSequence t = maQueue.Peek();
        // The scan stops at the first entry beyond pop_measure, leaving it and everything after it
        // queued.
        if (t.Measure > pop_measure) {
          break;
        }
        int margin_measure = 4;
        // Time until the enemy runs is the rest of this measure plus (4 + margin_beat)
        // half-measures. E.g. MeasureOfMSec 2, InMeasureTime 0.5 and an entry one measure ahead at
        // Div2 1 give margin_beat 3 and 1.5 + 7 * 1 = 8.5.
        int margin_beat = 2 * (t.Measure - mTempo.Measure) + t.InMeasureDiv2;
        float to_run_time = mTempo.MeasureOfMSec - mTempo.InMeasureTime;
        to_run_time += (margin_measure + margin_beat) * mTempo.MeasureOfMSec / 2;

        GameObject popped = (GameObject)Instantiate(
          PopObject, Vector3.zero, Quaternion.Euler(
            0f, 90 + Random.Range(-DegRange, DegRange) + transform.parent.rotation.eulerAngles.y, 0f));
        Enemy e = popped.GetComponent<Enemy>();
        e.Setup(t.Type, t.Measure, t.InMeasureDiv2, to_run_time, mTempo.MeasureOfMSec, MoveTarget);

        OrbitMover m = GameObject.FindGameObjectWithTag("Player").GetComponent<OrbitMover>();
        var pos = transform.position;
        const float kRateByMeasure = 0.075f;
        // Distance ahead grows by 0.075 * 60 = 4.5 units per unit of time before the enemy acts:
        // to_run_time 8.5 with awake plus peak 1.5 adds 45 on top of BaseOffset and the random
        // part.
        pos += transform.forward * (BaseOffset + Random.RandomRange(0, RandomOffset) + kRateByMeasure * 60 * (to_run_time + e.mAwakeTime + e.PeakTime)) ;

        int lot_type = Random.Range(0, LeftRandmOffsetTypes);
        // Rerolls until the lane differs from the last one; with a single type the loop is
        // skipped.
        while (LeftRandmOffsetTypes > 1 && lot_type == mLastLeftOffsetType) {
          lot_type = Random.Range(0, LeftRandmOffsetTypes);
        }
        mLastLeftOffsetType = lot_type;

        // With 3 types and LeftRandomOffset 1, lane 2 adds 0.667 to LeftOffset, so the spawn moves
        // 2.167 to the left.
        float left_randam = lot_type * LeftRandomOffset / LeftRandmOffsetTypes;
        pos += transform.right * -(LeftOffset + left_randam);

        popped.transform.position = pos;
        maQueue.Dequeue();
        offset_id++;
      }

      // At most one sequence is queued per measure change, and only once the queue has drained.
      if (maQueue.Count == 0 && mRestPop != 0) {
        CreateSeq(mTempo.Measure);
        mRestPop--;
      }
    }
    mLastMeasure = mTempo.Measure;
  }

  /// <summary>
  /// A position counted in half-measures, where Div2 is 0 or 1 within Measure.
  /// </summary>
  class MeasureDiv2 {
    public int Measure;
    public int Div2;

    public MeasureDiv2(int iMeasure, int iDiv2) {
      Measure = iMeasure;
      Div2 = iDiv2;
    }

    /// <summary>
    /// Steps half a measure: (3,0) becomes (3,1), and (3,1) becomes (4,0).
    /// </summary>
    public void IncDiv2() {
      if (Div2 == 0) {
        Div2 = 1;
      }
      else {
        Measure++;
        Div2 = 0;
      }
    }

    public int TotalDiv2 { get { return 2 * Measure + Div2; } }
  }

  class MeasureRange {
    public int From;
    public int Range;

    public MeasureRange(int iFrom, int iRange) {
      From = iFrom;
      Range = iRange;
    }

    /// <summary>
    /// True when an endpoint of this span equals an endpoint of the other, e.g. [6,9] and [9,12]
    /// share 9.
    /// </summary>
    public bool Touch(MeasureRange iR) {
      if (From == iR.From ||
          From == iR.From + iR.Range) {
        return true;
      }
      if (From + Range == iR.From ||
          From + Range == iR.From + iR.Range) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Closed-interval overlap, so spans that only share an endpoint also count.
    /// </summary>
    public bool Intersect(MeasureRange iR) {
      if (From + Range < iR.From) {
        return false;
      }
      if (From > iR.From + iR.Range) {
        return false;
      }
      return true;
    }
  }

  MeasureDiv2 FindOkPopMeasure(int iMeasure, int iDiv2, Enemy.Type iType,
                               bool iEnableDiv2, bool iEnableCross) {
    MeasureDiv2 ret = new MeasureDiv2(iMeasure, iDiv2);

    // リストを構築.
    List<MeasureRange> list = new List<MeasureRange>();
    // Occupied spans come from queued sequences and from enemies already in the scene, each
    // lasting its type's life in half-measures.
    foreach (PopSequence s in maQueue) {
      int life = Enemy.GetLifeMeasureDiv2(s.Type);
      list.Add(new MeasureRange(2 * s.Measure + s.InMeasureDiv2, life));
    }
    // 既に出ている敵とも被らないようにする.
    {
      GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
      foreach (GameObject e in enemies) {
        Enemy ce = e.GetComponent<Enemy>();
        int life = Enemy.GetLifeMeasureDiv2(ce.EnemyType);
        list.Add(new MeasureRange(2 * ce.PopMeasure + ce.PopMeasureDiv2, life));
      }
    }

    // 衝突しなくなるまで生成を遅らせる.
    while (true) {
      // Any touch, or overlap when crossing is disabled, marks the slot as taken, pushes it later
      // and retries.
      bool is_free = true;

      int life = Enemy.GetLifeMeasureDiv2(iType);
      // Rebuilt on each pass because ret moves. E.g. with half-measure steps, start 10 and life 3
      // against a queued [10,13]: slot 10 touches, 11 and 12 overlap with crossing disabled, and
      // 13 touches, so the result is 14, measure 7 and Div2 0.
      MeasureRange w = new MeasureRange(ret.TotalDiv2, life);
      foreach (MeasureRange r in list) {
        if (w.Touch(r)) {
          is_free = false;
          break;
        }
        if (!iEnableCross) {
          if (w.Intersect(r)) {
            is_free = false;
            break;
          }
        }
      }
      if (!is_free) {
        if (iEnableDiv2) {
          ret.IncDiv2();
        }
        else {
          ret.Measure++;
        }
      }
      else {
        break;
      }
    }     
    return ret;
  }

  class PopSequence {
    public int Measure;
    public int InMeasureDiv2;
    public Enemy.Type Type;

    public PopSequence(int iMeasure, int iInMeasureDiv2, Enemy.Type iType) {
      Measure = iMeasure;
      InMeasureDiv2 = iInMeasureDiv2;
      Type = iType;
    }

    public int TotalMeasureDiv2 { get { return Measure * 2 + InMeasureDiv2; } }
  }

  void CreateSeq(int iMeasure) {
    // 出力個数.
    int max_enemies = 1;

    // Without crossing, the first enemy sits at least one measure ahead; with crossing, it may
    // start in this measure.
    int div = 2;
    if (EnableCross) {
      div = 0;
    }

    for (int i = 0; i < max_enemies; i++) {
      Enemy.Type t = GetEnemyType(Rank);
      if (EnableDiv2) {
        // E.g. at Rank 3, div becomes 2 plus Random.Range(0, 3), so 2 to 4, giving measure
        // iMeasure+1 or +2 with Div2 0 or 1. At Ranks 0 and 1 the range only yields 0, so div
        // stays 2.
        div += Random.Range(0, MeasureRandomRange);
      }
      else {
        div += Random.Range(0, MeasureRandomRange) * 2;
      }
      int measure = iMeasure + div / 2;
      int life = Enemy.GetLifeMeasureDiv2(t);
      MeasureDiv2 offset = FindOkPopMeasure(measure, div % 2, t, EnableDiv2, EnableCross);
      maQueue.Enqueue(new PopSequence(offset.Measure, offset.Div2, t));
      if (!EnableCross) {
        div += life;
      }
    }
    foreach (PopSequence s in maQueue) {
    }
  }
  void OnGUI() {
    // Debug overlay with a rank panel, per-enemy progress bars and a timeline along the bottom of
    // the screen.
    if (dDebug == false) {
      return;
    }

    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

    GUIStyle gs = new GUIStyle();
    gs.alignment = TextAnchor.MiddleCenter;
    gs.normal.textColor = Color.white;

    string[] kStr = { "0", "1", "2", "3", "4", "5" };
    GUILayout.BeginArea(new Rect(10, 100, 100, 200), string.Format("Rank {0}", Inst.Rank));
    GUILayout.Space(20);
    GUILayout.Label(string.Format("Rest {0}-{1}", mRestSet, mRestPop));
    GUILayout.Space(20);
    // The selection grid writes Rank back, so the overlay can change the rank while the game runs.
    Rank = GUILayout.SelectionGrid(Rank, kStr, 1, "Toggle");
    GUILayout.EndArea();

    foreach (GameObject e in enemies) {
      Enemy c = e.GetComponent<Enemy>();

      Vector3 pos = Camera.main.WorldToScreenPoint(e.transform.position);
      pos.y = Screen.height - pos.y;
      string st = string.Format("{0}, {1}", c.StateName, c.Progress);
      GUI.Label(new Rect(pos.x - 50, pos.y + 20, 50, 20), st, gs);

      GUI.DrawTexture(new Rect(pos.x - 50, pos.y, 50, 3), PlaneTextures.Instance.TexW);

      // Negative progress draws a red bar, yellow while waiting; positive progress draws blue, red
      // once peaked. Bar length is 50 pixels per unit of progress.
      if (c.Progress < 0) {
        Texture c_tex = PlaneTextures.Instance.TexR;
        if (c.IsWaiting) {
          c_tex = PlaneTextures.Instance.TexY;
        }
        GUI.DrawTexture(new Rect(pos.x - 50, pos.y, 50 * -c.Progress, 2), c_tex);
      }
      if (c.Progress > 0) {
        Texture t = PlaneTextures.Instance.TexB;
        if (c.IsPeaked) {
          t = PlaneTextures.Instance.TexR;
        }
        GUI.DrawTexture(new Rect(pos.x - 50, pos.y, 50 * c.Progress, 2), t);
      }
    }

    // tempo out graph.
    const float kGraphMargin = 10f;
    const int kShowRange = 6;

    // bottom of screen.
    float b = Screen.height - 20;
    float w = Screen.width - (kGraphMargin * 2);
    float center = Screen.width / 4f;
    // Eight measures span the graph width, and the player's mark sits a quarter of the way across.
    float width_per_measure = w / 8;

    // line.
    GUI.DrawTexture(new Rect(kGraphMargin, b, Screen.width, 2), PlaneTextures.Instance.TexW);
    // player position.
    GUI.DrawTexture(new Rect(center, b - 8, 2, 16), PlaneTextures.Instance.TexW);

    int st_measure = mTempo.Measure - kShowRange;
    int ed_measure = mTempo.Measure + kShowRange;
    for (int m = st_measure; m <= ed_measure; m++) {
      // Reduces to m - Measure - InMeasureDelta, the measure's offset from now; e.g. m = Measure +
      // 1 with delta 0.25 sits 0.75 measures right of center.
      float from_now = m - st_measure - kShowRange - mTempo.InMeasureDelta;
      float measure_x = center + width_per_measure * from_now;
      for (int d = 0; d < 2; d++) {
        float tick_x = measure_x + d * width_per_measure / 2;
        if (tick_x < 0 || tick_x > Screen.width) {
          continue;
        }
        GUI.DrawTexture(new Rect(tick_x, b, 2, 8 - d * 4), PlaneTextures.Instance.TexB);
      }
      if (measure_x < 0 || measure_x > Screen.width) {
        continue;
      }
      GUI.Label(new Rect(measure_x, b + 2, 30, 20), m.ToString());
    }

    int draw_count = 0;
    int height = 2;
    foreach (PopSequence s in maQueue) {
      // Queued entries draw as red spans from their start to the end of their life, stacked upward
      // by draw_count.
      float ss = s.Measure + s.InMeasureDiv2 / 2f - mTempo.Measure - mTempo.InMeasureDelta;
      float ee = ss + Enemy.GetLifeMeasureDiv2(s.Type) / 2f;
      float min = center + width_per_measure * ss;
      float wid = width_per_measure * (ee - ss);
      if (min + wid < 0 || min > Screen.width) {
        continue;
      }
      GUI.DrawTexture(new Rect(min, b - (2 + draw_count) * 2 * height, wid, height), PlaneTextures.Instance.TexR);
      draw_count++;
    }

    GameObject[] enemies2 = GameObject.FindGameObjectsWithTag("Enemy");
    foreach (GameObject e in enemies2) {
      Enemy c = e.GetComponent<Enemy>();

      // Live enemies draw a blue wait segment followed by a magenta life segment, starting Elapsed
      // (converted to measures) left of center.
      float elapsed = -c.Elapsed / mTempo.MeasureOfMSec;
      float wait_time = c.WaitTime / mTempo.MeasureOfMSec;        
      float busted = Enemy.GetLifeMeasureDiv2(c.EnemyType) / 2f;

      float min = center + width_per_measure * elapsed;
      float wid = width_per_measure * wait_time;
      float wid2 = width_per_measure * busted;
      if (min + wid + wid2 < 0 || min > Screen.width) {
        continue;
      }
      GUI.DrawTexture(new Rect(min, b - (2 + draw_count) * 2 * height, wid, height), PlaneTextures.Instance.TexB);

      GUI.DrawTexture(new Rect(min + wid, b - (2 + draw_count) * 2 * height, wid2, height), PlaneTextures.Instance.TexP);
      draw_count++;
    }
  }
}
