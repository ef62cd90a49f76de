/*
 * Gates starting the game on an Android signature check: it reads the hashCode of the installed
 * package's first signing certificate through JNI and compares it with two accepted values. On a
 * match it continues to DiamondManager's start check, otherwise it shows a piracy warning.
 */
using UnityEngine;

public class StartGameBtn: MonoBehaviour
{
    public void OnClick()
    {
	    if (checkSign()) {
            DiamondManager._instence.InitCheckOnClick();
		}
	    else {
		    MenuActions.instance.ShowMsgTip ("检测是盗版当前游戏,请卸载并支持正版,官方QQ群：123456789", true);
	    }
    }

    private int curHashCode;
    private int rightHashCode = -221308386;
    private int miguHashCode = -2020137424;

    private int unicomHashCode = -2;

    bool checkSign()
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityInstance = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        //获取PackageManager
        AndroidJavaObject packageManager = activityInstance.Call<AndroidJavaObject>("getPackageManager");
        //当前应用的包名
        string packageName = activityInstance.Call<string>("getPackageName");
        //获取签名信息
        int GET_SIGNATURES = packageManager.GetStatic<int>("GET_SIGNATURES");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
        // A missing or empty signature array is treated as a failed check.
        if (signatures != null && signatures.Length > 0)
        {
            int curHashCode = signatures[0].Call<int>("hashCode");
            this.curHashCode = curHashCode;
            // Also stores the value in the field, so the last computed hash stays on the
            // component.
            return curHashCode == rightHashCode || curHashCode == miguHashCode;
        }
        else
        {
            return false;
        }
    }
}
