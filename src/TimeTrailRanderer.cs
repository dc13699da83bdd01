/*
 * Draws a ribbon mesh between PosA and PosB from Count+1 past position pairs, shifting them one
 * slot each frame. Each pair has an age in elapseds that sets its colour from ColorFrom to
 * ColorTo. Build allocates the arrays and the triangle list, and Update rebuilds them when Count
 * changes. Setting LifeLimit makes the trail emit for a set time, after which Emit is turned off.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class TimeTrailRanderer : MonoBehaviour {

	public float LifeTime = 1.0f;
	public int Count = 5;
	public Transform PosA;
	public Transform PosB;
	public bool Emit;

	public Color ColorFrom;
	public Color ColorTo;

	

	//最後のエミット状態
	private bool lastEmit;
	//最後のカウント数
	private int lastCount;

	private Mesh mesh;
	private MeshFilter meshFilter;
	private Vector3[] vertices;
	private Vector2[] uvs;
	private Color[] colors;
	private int[] triangles;
	private float[] elapseds;

	private int numberOfPoints {
		// There are two vertices per sample, e.g. Count 5 gives 12 vertices and 30 triangle
		// indices for 5 quads.
		get { return (Count + 1) * 2; }
	}

	void Reset() {
		for (int i = 0; i < numberOfPoints; i++) {
			colors[i] = ColorTo;
		}
		for (int i = 0; i < numberOfPoints / 2; i++) {
			vertices[2 * i] = PosA.position;
			vertices[2 * i + 1] = PosB.position;
		}
		for (int i = 0; i <= Count; i++) {
			// Every sample starts fully aged, so a new trail begins in ColorTo rather than
			// flashing in ColorFrom.
			elapseds[i] = LifeTime;
		}
	}
	void Build(){

		//メッシュフィルターの作成
		meshFilter = GetComponent<MeshFilter>();
		meshFilter.mesh = mesh = new Mesh();
		mesh.name = "TimeTrailMesh";

		Emit = false;

		//プロパティ
		vertices = new Vector3[numberOfPoints];
		uvs = new Vector2[numberOfPoints];
		colors = new Color[numberOfPoints];
		triangles = new int[Count*6];
		elapseds = new float[Count + 1];

		Reset();

		//トライアングルリストの作成
		for (int i = 0; i < Count; i++) {
			// Quad i joins pair i and pair i+1 as triangles (2i, 2i+1, 2i+3) and (2i, 2i+3, 2i+2),
			// e.g. 0,1,3 and 0,3,2 for i = 0.
			triangles[6 * i + 0] = 2 * i + 0;
			triangles[6 * i + 1] = 2 * i + 1;
			triangles[6 * i + 2] = 2 * i + 3;

			triangles[6 * i + 3] = 2 * i + 0;
			triangles[6 * i + 4] = 2 * i + 3;
			triangles[6 * i + 5] = 2 * i + 2;
		}
		
		mChanged = false;
	}


	void Start () {
		Build();
	}

	private float mLifeLimit;
	private bool mChanged;
	public float LifeLimit { set {
			mLifeLimit = value;
			// This flag makes the next Update use dt 0, so the new limit is not shortened on the
			// frame it is set.
			mChanged = true;
	} }

	// Update is called once per frame
	void Update () {
		//サイズ変更に対応するため、毎フレームでパラメータをチェックする
		if(lastCount != Count){
			Build();
		}
		lastCount = Count;
		
		if(lastEmit != Emit ){
			if (Emit) {
				if (mLifeLimit <= 0.0f) {
					Reset();	// *前のが中途半端だったときに切れ目がでないようにリセット
				}
			}
		}
		lastEmit = Emit;

		float dt = Time.deltaTime;
		if (mChanged) {
			mChanged = false;
			dt = 0.0f;
		}
		if (mLifeLimit > 0.0f) {
			mLifeLimit -= dt;
			if (mLifeLimit <= 0.0f) {
				Emit = false;
			}
		}
		
		//頂点をずらす
		for (int i = Count; i >0; i--) {
			// The copy runs from the oldest slot down so each pair is moved before it is
			// overwritten.
			vertices[2*i+0] = vertices[2*(i-1) + 0];
			vertices[2*i+1] = vertices[2*(i-1) + 1];
		}
		bool isMove = false;
		if (vertices[0] != PosA.position) { isMove = true; }
		else if (vertices[1] != PosB.position) { isMove = true; }
		
		vertices[0] = PosA.position;
		vertices[1] = PosB.position;

		// The head's age is reset only while emitting and moving; otherwise it keeps ageing and
		// the trail fades.
		if (Emit && isMove) {
			elapseds[0] = 0.0f;
		} else {
			elapseds[0] += dt;
		}

		for (int i = Count; i > 0; i--) {
			// Each older sample takes its neighbour's previous age plus dt, so ages travel along
			// with the shifted positions.
			elapseds[i] = elapseds[i-1] + dt;
		}
		for (int i = 0; i <= Count; i++) {
			float delta = elapseds[i] / LifeTime;
			// Color.Lerp clamps its factor to 0 to 1, so samples older than LifeTime stay at
			// ColorTo.
			Color col = Color.Lerp(ColorFrom, ColorTo, delta);
			colors[2*i + 0] = col;
			colors[2*i + 1] = col;
		}
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();

		meshFilter.sharedMesh = mesh;
	}
}
