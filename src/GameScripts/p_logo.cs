/*
 * Logo scene: loads only the logo sound, shows the logo background, plays the sound after one
 * second and loads scene "s_main" at 1.8 seconds.
 */
using UnityEngine;

public class p_logo : MonoBehaviour {
	int step;
	float c_updateCnt;

	void Awake(){
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		string[] sndList = {
            GameDefs.SE_HMLOGO
		};
		GameUtil.initSND(sndList);

		new GameSprite("i_bg_logo","UI", new Vector3(0,0,0));

		step = 0; 
		c_updateCnt = 0.0f;
	}
	         
	void Update () {
	
		if(step==0 && c_updateCnt >= (1.0f )){
            GameUtil.playSE(GameDefs.SE_HMLOGO);
			step++;
		}else if(step==1 && c_updateCnt >= (1.0f + 0.8f)){
			Application.LoadLevel("s_main");
		}
		// The counter grows after the checks, so each threshold is compared against the time
		// elapsed before this frame.
		c_updateCnt+=Time.deltaTime; 
	}
}
