/*
 * Runs a lane-based round of falling items and serves as the IItemManager for every item. Awake
 * builds the pool, the score service and the lane centres from the map panel size. StartFight or
 * ContiFight set the fight flag. While the flag is set, Update shows queued tips, asks the
 * StageCreator for new packs, moves all packs down, drops the oldest pack once one hits the
 * bottom, and shifts the player one lane on a horizontal swipe. Contacts arrive through
 * HandleMeet, which adds score, converts the player or ends the round through HandleOver.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageManager : MonoBehaviour , IItemManager
{ 
    /// <summary>
    /// Set in Awake. StagePacker and StartManager reach this object through it, and if several
    /// instances exist, the last one to run Awake wins.
    /// </summary>
    public static StageManager Instance;        //本身静态实例

    public Text TipText;                        //提示文本
    public Text ScoreText;                      //得分文本
    public Sprite[] ItemSprites;                //元素图片
    public GameObject MapPanel;                 //地图面板
    public ParticleSystem[] ParticleSys;        //粒子系统

    public int RoadCount = 4;                   //道路个数
    public float MoveSpeed = 4f;                //移动速度
    public float ItemWidth = 160;               //元素宽度
    public float ItemHeight = 160;              //元素高度

    private bool _fight_flag;                   //战斗标记
    private float _now_score;                   //当前分数
    private int _his_score;                     //历史分数
    /// <summary>
    /// HandleOver sets this to 0 when a loss cannot be continued, and each ContiFight takes one
    /// off.
    /// </summary>
    private int _conti_num;                     //可继续几次
    private float _map_top;                     //地图顶
    private float _map_bottom;                  //地图底
    private float _road_width;                  //跑道宽带
    private float[] _road_xpoints;              //跑道位置

    private Queue<string> _tip_queue;           //提示队列
    private StageService _service;              //关卡服务
    /// <summary>
    /// The type the player item takes on ContiFight, chosen in the unrelated-types branch of
    /// HandleMeet.
    /// </summary>
    private ItemType _conti_type;               //继续类型

    /// <summary>
    /// Vector3.zero means no press has been recorded, and Update ignores a release while it holds
    /// that value.
    /// </summary>
    private Vector3 _mouse_down = Vector3.zero; //鼠标落点
    private StageCreator _stage_creator;        //关卡生成器
    private ItemAllocator _item_allocator;      //元素分配器
    private ItemController _item_user;          //用户
    private Queue<StagePacker> _packer_queue;   //包队列

    /// <summary>
    /// 顶端
    /// </summary>
    public float MapTop
    {
        get { return _map_top; }
    }

    /// <summary>
    /// 底端
    /// </summary>
    public float MapBottom
    {
        get { return _map_bottom; }
    }
    
    /// <summary>
    /// 当前分数
    /// </summary>
    public int NowScore
    {
        get { return (int)_now_score; }
    }

    /// <summary>
    /// 历史分数
    /// </summary>
    public int HisScore
    {
        get { return _his_score; }
    }

    /// <summary>
    /// 继续次数
    /// </summary>
    public int ContiNum
    {
        get { return _conti_num; }
    }

    /// <summary>
    /// 获取分配器
    /// </summary>
    public ItemAllocator GetAllocator()
    {
        return _item_allocator;
    }

    /// <summary>
    /// 跑道位置
    /// </summary>
    public float GetRoadXPoint(int index)
    {
        // There is no range check, so index must be from 0 to RoadCount - 1.
        return _road_xpoints[index];
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    public Sprite GetSprite(ItemType type)
    {
        // The enum value is used as the array index. ItemSprites must follow the ItemType order
        // and hold at least (int)type + 1 entries, otherwise this throws.
        if (ItemSprites.Length > (int)type)
        {
            return ItemSprites[(int)type];
        }
        throw new Exception("没有配置类型为" + type + "的图片!");
    }

    /// <summary>
    /// 处理相撞
    /// </summary>
    public void HandleMeet(ItemController self, ItemController other)
    {
        // Only the attacker's report is judged. A defender's report of the same contact returns
        // here.
        if (self.Prop != ItemProp.Attack)
        {
            return;
        }
        // Checks run in order: same type, then generates, then restrains, then unrelated. For
        // example, a Metal attacker gains 100 and becomes Water on meeting Water. Meeting Wood
        // ends the round with no continue. Meeting Fire, Soil or Balk ends it with a continue
        // offered.
        if (self.Type == other.Type)
        {
            SoundControl.Instance.PlayEffect("enemy1");
            _tip_queue.Enqueue(ItemRelation.GetName(self.Type) + "同" +
                                ItemRelation.GetName(other.Type) + "加50分");
            this.AddScore(50);
        }
        else if (ItemRelation.IsAdvance(self.Type, other.Type))
        {
            SoundControl.Instance.PlayEffect("enemy2");
            _tip_queue.Enqueue(ItemRelation.GetName(self.Type) + "生" +
                               ItemRelation.GetName(other.Type) + "加100分");
            this.AddScore(100);
            // The attacker turns into the type it met. For example, Metal that meets Water becomes
            // Water and now generates Wood.
            self.Change(other.Type);
            this.PlayEffect();
        }
        else if (ItemRelation.IsRestrict(self.Type, other.Type))
        {
            SoundControl.Instance.PlayEffect("player1");
            string reason = "失败原因：" + ItemRelation.GetName(self.Type) + "克" + ItemRelation.GetName(other.Type);
            this.HandleOver(false, reason);
        }
        else
        {
            SoundControl.Instance.PlayEffect("player2");
            _conti_type = self.Type;
            // The pack holding the item that was met sets the continue type. The loop does not
            // stop early, so the last matching pack in queue order wins. If no pack matches, the
            // player keeps its current type.
            foreach (StagePacker packer in _packer_queue)
            {
                if (packer.IsExist(other))
                {
                    _conti_type = packer.HopeType;
                }
            }
            string reason = "失败原因：" + ItemRelation.GetName(self.Type) + "与" +
                            ItemRelation.GetName(other.Type) + "不相关";
            this.HandleOver(true, reason);
        }
    }

    /// <summary>
    /// 开始战斗
    /// </summary>
    public void StartFight()
    {
        // The old player item goes back to the pool before a new one is created, so a retry does
        // not leave two players on the map.
        if (null != _item_user)
        {
            _item_allocator.Delocate(_item_user);
        }
        // Every live pack returns its items to the pool before the queue is cleared.
        foreach (StagePacker packer in _packer_queue)
        {
            packer.Release();
        }
        _packer_queue.Clear();
        // Resetting the service puts the rank state back, so the first rank reply of the new round
        // is reported as rank data rather than as a change.
        _service.Reset();
        _tip_queue.Clear();
        _item_user = _stage_creator.CreateUser();
        _conti_num = GameConfig.ContinueCount;
        this.ResetScore();
        _mouse_down = Vector3.zero;
        _fight_flag = true;
        SoundControl.Instance.PlayMusic("bg1");
        this.PlayEffect();
    }

    /// <summary>
    /// 继续战斗
    /// </summary>
    public void ContiFight()
    {
        // The packs on the map and the score are kept. Only the player type, the continue count,
        // the speed and the input and fight flags change.
        _item_user.Change(_conti_type);
        _conti_num--;
        _mouse_down = Vector3.zero;
        _fight_flag = true;
        _stage_creator.SetSpeed();
        SoundControl.Instance.PlayMusic("bg1");
        this.PlayEffect();
    }

    void Awake()
    {
        Instance = this;
        this.StopEffect();
        _now_score = 0f;
        _fight_flag = false;
        _mouse_down = Vector3.zero;
        _service = new StageService();
        _tip_queue = new Queue<string>();
        _conti_num = GameConfig.ContinueCount;
        _stage_creator = new StageCreator(this);
        _packer_queue = new Queue<StagePacker>();
        _service.OnRankData += new RankDataHandler(this.OnRankData);
        _service.OnRankChange += new RankDataHandler(this.OnRankChange);

        _item_allocator = new ItemAllocator(this, "Canvas/StagePanel/MapPanel", "Prefab/Item");
        // Lane centres are spread evenly around x = 0. For example, a map 640 wide with 4 lanes
        // gives a lane width of 160 and middle = (1 - 4) * 160 / 2 = -240, so the centres are
        // -240, -80, 80 and 240.
        Vector2 mapsize = MapPanel.GetComponent<RectTransform>().sizeDelta;
        // The panel is treated as centred on its origin, so top and bottom are plus and minus half
        // its height.
        _map_top = mapsize.y / 2;
        _map_bottom = -mapsize.y / 2;
        _road_xpoints = new float[RoadCount];
        _road_width = mapsize.x / RoadCount;
        float middle = (1 - RoadCount) * _road_width / 2;
        for (int i = 0; i < RoadCount; i++)
        {
            _road_xpoints[i] = middle + i * _road_width;
        }

        // -1 means no best score is saved. StartManager then skips the best-score line, and
        // AddScore never queues the new-best tip because a score of 0 is not <= -1.
        _his_score = PlayerPrefs.GetInt(GameConfig.HisScoreKey, -1);
    }

    void Start()
    {
        // Runs after Awake has created the allocator, so the pool exists before it is filled.
        _item_allocator.Init(20);
    }

    void Update()
    {
        if (!_fight_flag)
        {
            return;
        }

        //显示提示
        this.ShowTip();

        //添加包
        StagePacker packer = _stage_creator.CreateItems(MoveSpeed);
        if (null != packer)
        {
            _packer_queue.Enqueue(packer);
        }

        //移动
        bool flag = false;
        // MoveDown returns true, without moving, when a pack would pass the bottom. Any such
        // result removes only the head of the queue, which is the oldest pack, and at most one
        // pack is removed per frame.
        foreach (StagePacker temp in _packer_queue)
        {
            if (temp.MoveDown(MoveSpeed))
            {
                flag = true;
            }
        }

        //如果移除
        if (flag)
        {
            packer = _packer_queue.Dequeue();
            packer.Release();
        }

        //控制左右移动
        if (Input.GetMouseButtonDown(0))
        {
            _mouse_down = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A release with no recorded press is ignored, and equal x positions move nothing.
            if (_mouse_down != Vector3.zero)
            {
                if (_mouse_down.x > Input.mousePosition.x)
                {
                    //向左
                    if (_item_user.Left > _road_xpoints[0])
                    {
                        _item_user.MoveLeft(_road_width);
                        this.PlayEffect();
                    }
                }
                else if (_mouse_down.x < Input.mousePosition.x)
                {
                    //向右
                    if (_item_user.Right < _road_xpoints[RoadCount - 1])
                    {
                        _item_user.MoveRight(_road_width);
                        this.PlayEffect();
                    }
                }
            }
        }

        //刷新速度
        _stage_creator.UpdSpeed();
    }

    //重置分数
    private void ResetScore()
    {
        _now_score = 0;
        ScoreText.text = "得分：" + (int)_now_score;
    }

    //添加分数
    private void AddScore(float score)
    {
        // The new-best tip fires only on the call that lifts the score from at or below the best
        // to above it. For example, with a best of 120, going from 100 to 150 queues it once, and
        // later calls do not.
        if (_now_score <= _his_score && _now_score + score > _his_score)
        {
            _tip_queue.Enqueue("您已刷新最好成绩");
        }
        _now_score += score;
        // The service receives the truncated total and decides for itself whether to fetch a rank.
        _service.Handle((int)_now_score);
        ScoreText.text = "得分：" + (int)_now_score;
    }

    //处理结束
    private void HandleOver(bool can_continue, string reason)
    {
        if (!can_continue)
        {
            // A loss without continue zeroes the count, which makes StartManager disable the
            // continue button.
            _conti_num = 0;
        }
        _fight_flag = false;
        // The best score is written to PlayerPrefs as soon as a round ends above it.
        if (_now_score > _his_score)
        {
            _his_score = (int)_now_score;
            PlayerPrefs.SetInt(GameConfig.HisScoreKey, _his_score);
        }
        // Show reads NowScore, HisScore and ContiNum from this object, which is why they are
        // updated before this call.
        StartManager.Instance.Show(false,reason);
        ParticleSys[(int)_item_user.Type].Stop();
    }

    //显示提示
    private void ShowTip()
    {
        // Only one tip shows at a time, and queued tips wait while the text is visible. HideTip
        // hides the text, and a later Update then shows the next tip.
        if (TipText.gameObject.activeSelf || _tip_queue.Count == 0)
        {
            return;
        }
        TipText.text = _tip_queue.Dequeue();
        TipText.gameObject.SetActive(true);
        this.StartCoroutine(this.HideTip());
    }

    //隐藏提示
    private IEnumerator HideTip()
    {
        // A tip stays up for 60 frames, a second on a phone.
        for (int i = 0; i < 60; i++)
        {
            yield return null;
        }
        TipText.gameObject.SetActive(false);
    }

    //播放移动效果
    private void PlayEffect()
    {
        // Only the particle system matching the player's type plays. It is placed one full item
        // height below the centre; for example, y 0 and height 160 give -160.
        this.StopEffect();
        ParticleSystem sys = ParticleSys[(int)_item_user.Type];
        sys.gameObject.transform.localPosition = new Vector3(_item_user.XPoint,
                                                             _item_user.Bottom - _item_user.Height / 2,
                                                             sys.gameObject.transform.localPosition.z);
        sys.Play();
    }

    //停止移动效果
    private void StopEffect()
    {
        foreach (ParticleSystem sys in ParticleSys)
        {
            sys.Stop();
        }
    }

    //响应排名数据
    private void OnRankData(int rank)
    {
        _tip_queue.Enqueue("当前排名：" + rank);
    }

    //响应排名变化
    private void OnRankChange(int change)
    {
        _tip_queue.Enqueue("排名上升" + change + "名");
    }
}
