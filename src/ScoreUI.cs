/*
 * Keeps a 3×8 grid of hidden icon sprites under IconsParent, each placed with a small random
 * offset and rotation. PushIcon reveals the next cell of the current row with a sprite chosen from
 * a grade, and NextRow moves on to the next row. Setting NeedClean to true starts a fade in which
 * each Update lowers every icon's alpha; when all icons reach zero, Reset destroys the grid and
 * rebuilds it. Start stores the instance in Inst, which is how other classes reach it.
 */
using System;
using UnityEngine;

public class ScoreUI : MonoBehaviour
{
	public enum IconTypes{Miss,D,CB,AS}
	
	public static ScoreUI Inst;
	
	public GameObject IconPrefab;
	
	/// <summary>
	/// Indexed by the IconTypes values, so the textures must be ordered Miss, D, CB, AS.
	/// </summary>
	public Texture[] IconSpriteNames;//miss D CB AS
	
	
	public GameObject IconsParent;
	
	public int CurrentRow;
	public int CurrentCol;
	
	bool mNeedClean;
	
	public bool NeedClean {
		get{return mNeedClean;}
		set{ 
			// Runs only on a false-to-true change, so repeated true assignments do not
			// re-randomize the alphas.
			if(! mNeedClean && value) {
				//Cleanの開始フレームで消去するアイコンを不透明に戻す
				for(int i = 0 ; i < IconsParent.transform.GetChildCount() ;i++) {
					UISprite s = IconsParent.transform.GetChild(i).GetComponent<UISprite>();
					s.color = new Color(s.color.r,s.color.g,s.color.b, UnityEngine.Random.Range(0.8f,1.0f));
				}
			}
			mNeedClean = value;
		}
		
		
	}
	
	
	public int RandomPosOffset = 2;
	public float RandomRot = 12.5f;
	public float Scale = 1;
	
	public int IconOffset  = 40;
	public int BaseX = 16;
	public int BaseY = -16;
	
	public float FadeOutTime = 0.666f;
	
	void  Start ()
	{
		Reset();
		
		Inst = this;
	}
	
	
	// Update is called once per frame
	void  Update ()
	{
		if(NeedClean) {
			
			bool bComplete = true;
			// For example, at 60 frames per second with FadeOutTime 0.666, each frame subtracts
			// about 0.025, so an alpha of 1 reaches zero in about 40 frames.
			float div = UnityEngine.Time.deltaTime / FadeOutTime;
			for(int i = 0 ; i < IconsParent.transform.GetChildCount() ;i++) {
				UISprite s = IconsParent.transform.GetChild(i).GetComponent<UISprite>();
				Color c = s.color;
				
				c.a -= div;
				s.color = c;
				
				if(c.a > 0) {
					bComplete = false;
				}
			}
			if(bComplete) {
				
				Reset();
				NeedClean = false;
			}
		}
	}
	
	string GetName ( int iCol , int iRow  )
	{
		// Names have the form "row_col"; PushIcon finds cells by this name.
		return string.Format("{0}_{1}", iRow,iCol);
	}
	
	public void  Reset ()
	{
		//要素削除
		for(int i = 0; i < IconsParent.transform.GetChildCount(); i++) {
			Destroy(IconsParent.transform.GetChild(i).gameObject);
		}
		
		
		int x = BaseX;
		int y = BaseY;
		int ox = IconOffset;
		// Rows are 6 units farther apart than columns and run downward.
		int oy = -IconOffset-6;
		int mostdepth = 0;
		for(int i = 0; i < 3; i++) {
			for(int j = 0; j < 8 ;j++) {
				// Integer Random.Range excludes its maximum, so the default offset is between -2
				// and 1.
				int a = x + ox * j  + UnityEngine.Random.Range(-RandomPosOffset,RandomPosOffset);
				int b = y + oy * i  + UnityEngine.Random.Range(-RandomPosOffset,RandomPosOffset);
				GameObject go = (GameObject) Instantiate(IconPrefab , Vector3.zero, Quaternion.identity) ;
				go.name = GetName(j,i);
				go.transform.parent = IconsParent.transform;
				
				UISprite s = go.GetComponent<UISprite>();
				
				s.transform.localRotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(-RandomRot,RandomRot));
				
				s.transform.localPosition = new Vector3(a,b,mostdepth);
				
				int iconNo = UnityEngine.Random.Range(0,IconSpriteNames.Length);
				s.spriteName = IconSpriteNames[iconNo].name;
				
				s.MakePixelPerfect();
				
				s.transform.localScale *= Scale;
				s.enabled = false;
				
				//ズレ防止
				mostdepth++;
			}
		}
		 
		CurrentCol = 0;
		CurrentRow = 0;
		NeedClean = false;
	}
	
	public void  NextRow ()
	{
		CurrentRow ++;
		CurrentCol = 0;
	}
	
	public void  PushDamageIcon ()
	{ 
		PushIcon(IconTypes.Miss , false);
	}
	
	public void  PushIcon ( Score.GradeType iType  )
	{
			
		switch(iType) {
		case Score.GradeType.D :
			PushIcon(IconTypes.D ,false );
			break;
		case Score.GradeType.C:
		case Score.GradeType.B:
				
		PushIcon(IconTypes.CB , false);
			break;
		case Score.GradeType.S:
		case Score.GradeType.A:
				
		PushIcon(IconTypes.AS , iType ==  Score.GradeType.S );
			break;
		
		}
		
	}
	
	void  PushIcon ( IconTypes iType,bool iIsPlayAnim )
	{
		// Past column 7 or row 2 no cell matches, so the lookup logs an error and nothing is
		// shown.
		Transform trs = IconsParent.transform.FindChild(GetName(CurrentCol,CurrentRow));
		if( null == trs) {
			Debug.LogError("NUll");
			
			return;
		}
		UISprite s = trs.GetComponent<UISprite>();
		
		s.spriteName = IconSpriteNames[ (int)iType].name;

		
		s.MakePixelPerfect();
		s.transform.localScale *= Scale;
		s.enabled = true;
		if(iIsPlayAnim) {
			
			s.animation.Play();
		}
		CurrentCol ++;
	}
}
