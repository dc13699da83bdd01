using UnityEngine;

/// <summary>
/// 満開の頃の桜から振ってくる花びらを生成する
/// </summary>
public class LeafPopper : MonoBehaviour {
	/// <summary>
	/// 花びらのPrefab
	/// </summary>
    public GameObject Leaf;
	/// <summary>
	/// 生成間隔
	/// </summary>
    public float Rate = 0.5f;
	/// <summary>
	/// x方向の広がり幅
	/// </summary>
    public float RangeX = 200f;
	/// <summary>
	/// スケール
	/// </summary>
    public Vector2 ScaleRange = new Vector2(0.5f, 1f);
    
	// Inverval計算用時刻
    private float mRestTime;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
        // A zero or negative Rate would make the catch-up loop below run forever, so spawning
        // stops.
        if(Rate <= 0f)
            return;

        mRestTime       -= Time.deltaTime;
        
        if(mRestTime > 0f)
            return;
            
        // After a long frame the timer is pushed forward without spawning extra petals, so at most
        // one petal is made per frame.
        while(mRestTime <= 0f)
            mRestTime       += Rate;
        
        Vector3 pos     = transform.position;
        pos             += Vector3.right * UnityEngine.Random.Range(-RangeX, RangeX );
        GameObject go   = (GameObject)Instantiate(Leaf, pos, Quaternion.identity ); 
    
        go.transform.localScale = Vector3.one * UnityEngine.Random.Range(ScaleRange.x, ScaleRange.y);
    }
   
   
    void OnDrawGizmos() {
        Vector3 size   = Vector3.one;
        // Shows RangeX as the full width even though spawning covers ±RangeX, which is twice as
        // wide.
        size.x          *= RangeX;
        Gizmos.DrawWireCube(transform.position, size);
    }
}
