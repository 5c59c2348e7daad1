/*
 * Button handler that loads the S99_Debug scene through SceneUtil.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUtil : MonoBehaviour 
{
    public void OnClick_DebugButton()
    {
        SceneUtil.SceneChange("S99_Debug");
    }
}
