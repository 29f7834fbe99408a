// Stand-in for the admob ad plug-in (an ad service, not rebuilt): no ad is ever loaded here, so
// none is ready and none is shown.
using UnityEngine;

namespace admob
{
    /// <summary>
    /// 广告
    /// </summary>
    public class Admob
    {
        private static Admob _instance; //静态实例

        /// <summary>
        /// 实例
        /// </summary>
        public static Admob Instance()
        {
            if (null == _instance)
            {
                _instance = new Admob();
            }
            return _instance;
        }

        /// <summary>
        /// 激励视频是否就绪
        /// </summary>
        public bool isRewardedVideoReady()
        {
            return false;
        }

        /// <summary>
        /// 显示激励视频
        /// </summary>
        public void showRewardedVideo()
        {
            Debug.Log("admob: rewarded video");
        }

        /// <summary>
        /// 插屏广告是否就绪
        /// </summary>
        public bool isInterstitialReady()
        {
            return false;
        }

        /// <summary>
        /// 显示插屏广告
        /// </summary>
        public void showInterstitial()
        {
            Debug.Log("admob: interstitial");
        }
    }
}
