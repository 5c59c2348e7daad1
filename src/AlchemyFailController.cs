/*
 * On its first frame, starts one black fade into the battle scene with battle music.
 */
using UnityEngine;

public class  AlchemyFailController
    :  MonoBehaviour
{
    private  bool isOnce = false;   //	処理を一回だけやる

	void Update ()
	{
		//	初回のみバトルへ
		if( !isOnce )
		{
		    isOnce = true;

            //  FadeOut後、バトルに遷移
			SceneUtil.SceneChange("S7_Battle","S7_bgm_1",3f,Color.black,true);
	    }
    }
}
