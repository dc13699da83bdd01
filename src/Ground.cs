/*
 * Streams a ring of ground pieces around this object, following the orbit angle of the
 * Player-tagged OrbitMover. The ring has PARTS_COUNT slots. Update turns the player's angle into a
 * slot, builds pieces around it and destroys one behind it. A new piece is a ground mesh, or a
 * river piece when Popper's rank has changed since the last built piece. Each new piece gets
 * randomly shaped, placed and coloured mountains as children.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
	public GameObject PartObject;
	public GameObject Mountain;
	public GameObject MountainB;
	public const int PARTS_COUNT = 32;
	GameObject[] maParts = new GameObject[PARTS_COUNT];
	public float Scale = 400;

	public Material[] Materials;
	public Material[] River_Ground_Materials;
	public GameObject River;
	
	public float MountainNum;
	public Vector2 MountainScaleRange;
	public Color[] MountainColors;
	public Vector2 MountainScaleRangeZ = new Vector2(0.9f, 1.1f);
	public Vector2 MountOffsetRangeX = new Vector2(-0.08f, -0.35f);
	public Vector2 MountOffsetRangeY = new Vector2(-2.1f, -2.3f);

	private OrbitMover mPlayer;
	int mLastRank = 0;

	// Use this for initialization
	void Start () {
		mPlayer = GameObject.FindGameObjectWithTag("Player").GetComponent<OrbitMover>();
		mLastRank = 0;
	}
	
	/// <summary>
	/// This wraps by one ring length only, so it serves inputs from -32 to 63. Update passes at
	/// most -11 to 24.
	/// </summary>
	int GetIndex(int iIndex){
		int index = iIndex;
		
		if(iIndex < 0){
			index = iIndex + PARTS_COUNT;
		}
		if(iIndex >= PARTS_COUNT){
			index = iIndex - PARTS_COUNT;
		}
		
		return index;
	}
	
	/// <summary>
	/// A filled slot returns early, so the rank check below runs only when a piece is built, and a
	/// rank change is used up by the next new piece.
	/// </summary>
	void CreateParts(int iIndex){
		if(maParts[iIndex] != null)
			return;
		// Each slot turns by -360/32 = -11.25 degrees; for example, slot 4 has a yaw of -45.
		float rad = -360f/PARTS_COUNT*iIndex;
		Quaternion rot;
		GameObject newpart;

		
		// True builds an ordinary ground piece, and false builds a river piece.
		bool isGround = true;
		
		// ランクが変化したとき川をつくる
		if( mLastRank != Popper.Inst.Rank ){
			isGround = false;
			
			mLastRank = Popper.Inst.Rank;
		}
		
		// 川以外
		if(isGround){
			rot = Quaternion.Euler( PartObject.transform.rotation.eulerAngles.x , rad, 0);
			newpart = (GameObject)Instantiate(PartObject,
				transform.position,
				rot
			);
			// Both branches index River_Ground_Materials with half the rank rounded down: rank 5
			// uses element 2, so the array needs at least Rank/2 + 1 entries.
			newpart.transform.renderer.material = River_Ground_Materials[mLastRank / 2];
			newpart.renderer.castShadows	= false;

		}else{	// 川
			rot = Quaternion.Euler( River.transform.rotation.eulerAngles.x , rad, 0);
			newpart = (GameObject)Instantiate(River,
				transform.position,
				rot
			);
			MeshRenderer[] rendererAttay=	newpart.GetComponentsInChildren<MeshRenderer>();
		
			// 川（Waterオブジェクト）のmaterial変更
			rendererAttay[0].material = River_Ground_Materials[mLastRank / 2];
			
			// 水門の影をoffに
			if(newpart.renderer != null)
				newpart.renderer.castShadows	= false;
		}

		
		maParts[iIndex] = newpart;
		maParts[iIndex].transform.localScale = (Vector3.one * Scale);

		
		// MountainNum is a float, so a value of 2.5 builds three mountains (i = 0, 1, 2).
		for(int i=0; i<MountainNum; ++i){

			GameObject mount;

			// About 75 percent of mountains use the Mountain prefab and 25 percent use MountainB.
			if(UnityEngine.Random.value < 0.75f){
				mount = (GameObject)Instantiate(Mountain,
					newpart.transform.position,
					Quaternion.identity);
			}else{
				mount = (GameObject)Instantiate(MountainB,
					newpart.transform.position,
					Quaternion.identity);
			}


			// リアル影OFF
			if(UnityEngine.Random.value < 0.75f){
				// Two separate draws give Materials[0] 75 percent of the time, Materials[1] 0.25 ×
				// 0.875 = 21.875 percent and Materials[2] 3.125 percent.
				mount.renderer.material = Materials[0];
			}else if(UnityEngine.Random.value < 0.875f){
				mount.renderer.material = Materials[1];
			}else{
				mount.renderer.material = Materials[2];
			}
			mount.renderer.castShadows	= false;

			
			// The scale is uniform from MountainScaleRange, then z alone is stretched again; for
			// example, 2 times 1.1 gives a depth of 2.2.
			Vector3 scale = Vector3.one * UnityEngine.Random.Range(MountainScaleRange.x, MountainScaleRange.y);
			scale.z *= UnityEngine.Random.Range(MountainScaleRangeZ.x, MountainScaleRangeZ.y);
			
			Vector3 pos = new Vector3(
				UnityEngine.Random.Range(MountOffsetRangeX.x, MountOffsetRangeX.y),
				UnityEngine.Random.Range(MountOffsetRangeY.x, MountOffsetRangeY.y),
				0
			);
			
			// Parenting before the local values are set makes rotation, scale and offset relative
			// to the new piece, so they inherit its Scale and yaw.
			mount.transform.parent = newpart.transform;
			mount.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
			mount.transform.localScale = scale;
			mount.transform.localPosition = pos;
			
			// This uses the same two-draw scheme: index 1 at 25 percent, index 2 at 0.75 × 0.125 =
			// 9.375 percent, otherwise 0. The result goes to the first Renderer that
			// GetComponentInChildren returns.
			int colorIndex = 0;
			
			// 山（Montageオブジェクト）のmaterial変更
			if(UnityEngine.Random.value < 0.25f){
				colorIndex = 1;
			}else if(UnityEngine.Random.value < 0.125f){
				colorIndex = 2;
			}
			
			// child material change
			mount.GetComponentInChildren<Renderer>().material = Materials[colorIndex];
			
			
		}
	}
	
	/// <summary>
	/// Destroying the piece also removes the mountains parented to it, and clearing the slot lets
	/// CreateParts build it again later.
	/// </summary>
	void DeleteParts(int iIndex){
		if(maParts[iIndex] == null)
			return;
		
		Destroy(maParts[iIndex]);
		maParts[iIndex] = null;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(mPlayer == null)
			return;
		
		int index;
		float zRot;
		
		zRot			= mPlayer.mRot;
		// This converts radians to a slot and shifts it back 8. For example, mRot = π gives 16,
		// then 8, so slots 8, 9 and 7 are built and slot 5 is destroyed.
		index			= (int)(zRot / (2f * Mathf.PI / PARTS_COUNT));
		index			-= 8;
		
		CreateParts(GetIndex(index));
		CreateParts(GetIndex(index+1));
		DeleteParts(GetIndex(index-3));
		CreateParts(GetIndex(index-1));
	}
}
