/*
 * Drives the start and game-over panel and its buttons. Show(true) shows the start state with only
 * the start button. Show(false, reason) is called by StageManager when a round ends. It shows the
 * retry and continue buttons, the remaining continues and the current and best scores, and asks
 * for the current rank, which is later placed in front of the message. Each button handler plays a
 * click, hands control to StageManager and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 开始管理
/// </summary>
public class StartManager : MonoBehaviour
{
    public static StartManager Instance;    //本身静态实例

    public Text MsgText;                    //消息内容
    public Text TipText;                    //提示内容
    public GameObject RankPanel;            //排名面板
    public GameObject HelpPanel;            //帮助面板

    public GameObject StartButton;          //开始按钮
    public GameObject RetryButton;          //重站按钮
    public GameObject ContiButton;          //继续按钮

    private DataService _service;           //数据服务

    void Awake()
    {
        Instance = this;
        _service = new DataService();
        _service.OnRankData += new RankDataHandler(this.OnRankData);
        _service.OnRankList += new RankListHandler(this.OnRankList);
    }

    void Start()
    {
        // Start runs after every Awake in the loaded scene, so StageManager.Instance and its best
        // score are already set here.
        this.Show(true);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show(bool start, string reason = "")
    {
        if (start)
        {
            StartButton.SetActive(true);
            RetryButton.SetActive(false);
            ContiButton.SetActive(false);
            TipText.gameObject.SetActive(false);
        }
        else
        {
            StartButton.SetActive(false);
            RetryButton.SetActive(true);
            ContiButton.SetActive(true);
            TipText.gameObject.SetActive(true);
            this.ShowTip();
        }
        this.ShowMsg(start, reason);
        this.gameObject.SetActive(true);
        SoundControl.Instance.PlayMusic("bg2");
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击排名
    /// </summary>
    public void OnRankClick()
    {
        SoundControl.Instance.PlayEffect("click");
        RankPanel.SetActive(true);
        _service.GetRankList();
    }

    /// <summary>
    /// 点击帮助
    /// </summary>
    public void OnHelpClick()
    {
        SoundControl.Instance.PlayEffect("click");
        HelpPanel.SetActive(true);
    }

    /// <summary>
    /// 点击关闭帮助
    /// </summary>
    public void OnHelpClose()
    {
        SoundControl.Instance.PlayEffect("click");
        HelpPanel.SetActive(false);
    }

    /// <summary>
    /// 点击开始
    /// </summary>
    public void OnStartClick()
    {
        SoundControl.Instance.PlayEffect("click");
        StageManager.Instance.StartFight();
        this.Hide();
    }

    /// <summary>
    /// 点击重试
    /// </summary>
    public void OnRetryClick()
    {
        SoundControl.Instance.PlayEffect("click");
        // If showRewardedVideo returns false, an interstitial is shown instead. The new round
        // starts either way.
        if (!CallAdmob.Instance.showRewardedVideo())
        {
            CallAdmob.Instance.showInterstitial();
        }
        StageManager.Instance.StartFight();
        this.Hide();
    }

    /// <summary>
    /// 点击继续
    /// </summary>
    public void OnContiClick()
    {
        SoundControl.Instance.PlayEffect("click");
        CallAdmob.Instance.showInterstitial();
        StageManager.Instance.ContiFight();
        this.Hide();
    }

    //显示消息
    private void ShowMsg(bool start, string reason)
    {
        string result = string.Empty;
        if (start)
        {
            if (StageManager.Instance.HisScore < 0)
            {
                // With no saved best, the method returns early, so MsgText keeps its earlier text
                // and the reason is not added.
                return;
            }
            result += "历史最高得分：" + StageManager.Instance.HisScore;
        }
        else
        {
            result += "当前得分：" + StageManager.Instance.NowScore + "\n";
            result += "历史最高得分：" + StageManager.Instance.HisScore;
            // The reply comes back through OnRankData, which puts the rank line in front of the
            // message set below.
            _service.GetRankData(StageManager.Instance.NowScore);
        }
        if (string.Empty != reason)
        {
            result += "\n" + reason;
        }
        MsgText.text = result;
    }

    //显示提示
    private void ShowTip()
    {
        TipText.text = "剩余" + StageManager.Instance.ContiNum
                       + "次机会";

        if (StageManager.Instance.ContiNum == 0)
        {
            // Disabling the Button component stops clicks while the button stays visible.
            ContiButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            ContiButton.GetComponent<Button>().enabled = true;
        }
    }

    //响应排名数据
    private void OnRankData(int rank)
    {
        MsgText.text = "当前排名：" + rank + "\n" + MsgText.text;
    }

    //响应排名列表数据
    private void OnRankList(List<int> list)
    {
        // The ranks fill the first Text found under the panel, one rank per line.
        RankPanel.GetComponentInChildren<Text>().text = string.Join("\n", list);
    }
}
