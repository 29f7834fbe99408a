/*
 * Wraps the admob plugin's singleton in a scene script whose Awake publishes it as Instance. Each
 * show call first asks the plugin whether that ad is ready, and skips it otherwise.
 */
using UnityEngine;
using admob;

/// <summary>
/// 广告调用
/// </summary>
public class CallAdmob : MonoBehaviour
{
    public static CallAdmob Instance;   //本身静态实例

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 显示激励视频, 返回是否显示
    /// </summary>
    public bool showRewardedVideo()
    {
        if (Admob.Instance().isRewardedVideoReady())
        {
            Admob.Instance().showRewardedVideo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void showInterstitial()
    {
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
        }
    }
}
