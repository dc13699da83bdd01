/*
 * Builds a tweet about the high score and opens it in the browser. GetPhrase picks a
 * four-character phrase from a list chosen by score band. OnPress appends the score and the game's
 * page, escapes the text into the intent query and calls Application.OpenURL.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TweetButton : MonoBehaviour {
	
	/// <summary>
	/// The bands hold 13 phrases below 1000, 10 below 4000, 8 below 8000, 8 below 12000 and 6
	/// otherwise. Negative scores fall into the first band.
	/// </summary>
	private string GetPhrase(int iScore){
		List<string> list	= new List<string>();
		
		if(iScore<1000){
			list.Add("竜頭蛇尾");
			list.Add("夏炉冬扇");
			list.Add("冷汗三斗");
			list.Add("抱腹絶倒");
			list.Add("危機一髪");
			list.Add("賛否両論");
			list.Add("時代錯誤");
			list.Add("前後不覚");
			list.Add("他力本願");
			list.Add("三日坊主");
			list.Add("朝令暮改");
			list.Add("笑止千万");
			list.Add("春日遅遅");
		}else if(iScore<4000){
			list.Add("前途有望");
			list.Add("一日一善");
			list.Add("波乱万丈");
			list.Add("大安吉日");
			list.Add("一家団欒");
			list.Add("品行方正");
			list.Add("医食同源");
			list.Add("小春日和");
			list.Add("日常茶飯");
			list.Add("創意工夫");
		}else if(iScore<8000){
			list.Add("当意即妙");
			list.Add("豪放磊落");
			list.Add("猪突猛進");
			list.Add("東奔西走");
			list.Add("初志貫徹");
			list.Add("獅子奮迅");
			list.Add("百花繚乱");
			list.Add("悠々自適");
		}else if(iScore<12000){
			list.Add("紫電一閃");
			list.Add("千変万化");
			list.Add("疾風迅雷");
			list.Add("勇猛果敢");
			list.Add("百戦錬磨");
			list.Add("天空海闊");
			list.Add("一騎当千");
			list.Add("快刀乱麻");
		}else{
			// High scores have a 1 in 10000 chance to draw from a separate list of four.
			if(UnityEngine.Random.value < 0.0001f){
				list.Add("大井北上");
				list.Add("北上大井");
				list.Add("大室古谷");
				list.Add("古谷大室");
			}else{
				list.Add("完全無欠");
				list.Add("天衣無縫");
				list.Add("鎧袖一触");
				list.Add("一刀両断");
				list.Add("天地神明");
				list.Add("天下無双");
			}
		}
		
		
		
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count-1 and
		// every entry can be picked.
		string phrase	= list[UnityEngine.Random.Range(0, list.Count)];
		
		return phrase;
	}
	
	public void OnPress(bool isDown){
		
		if(!isDown)
			return;

		// Any exception while building or opening the address is caught and dropped, so a failed
		// press does nothing visible.
		try{
			// The high score is used, not the score of the last run.
			int score				= Score.Inst.HiScore;
			
			string url			= string.Empty;
			
			url					+= "https://twitter.com/intent/tweet?";
			
			string phrase		= GetPhrase(score);
			
			phrase				+= "の桜剣！ ";
			
			phrase	+= "褒賞金" + string.Format(" {0} 両", score) + "也 ";

			phrase				+= ("http://games.example/unity/sakuraken/webplayer.html");				//&text={ツイート文}
			
			// The text is URL encoded, so its non-ASCII text, spaces and link survive the query.
			url					+= "&text=" + Uri.EscapeDataString(phrase);
			url					+= "&hashtags=sakuraken";

			Application.OpenURL(url);

		}catch(Exception){
		}
	}
}
