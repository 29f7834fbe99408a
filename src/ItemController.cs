/*
 * Defines the item kinds and the behaviour of one tile on the UI map. Each item keeps its own
 * centre point and size. Set and the Move methods change those values and copy them to the
 * transform's localPosition and the RectTransform size, and the edge properties are computed from
 * the stored values rather than read from the transform. Init picks the sprite through an
 * IItemManager, and any trigger contact is passed to that manager's HandleMeet.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 元素道具
/// </summary>
public enum ItemProp
{
    Defense,      //防御性(大家同一方向有说明谁会被攻击),
    Attack        //攻击性(只有自己是，说明谁能被攻击)
}

/// <summary>
/// 元素类型
/// </summary>
public enum ItemType
{
    /// <summary>
    /// The order of these values matters because StageManager uses (int)type to index ItemSprites
    /// and ParticleSys, so Metal is 0 and Balk is 5.
    /// </summary>
    Metal,  //金
    Wood,   //木
    Water,  //水
    Fire,   //火
    Soil,    //土
    Balk,    //阻挡
}

public class ItemController : MonoBehaviour
{
    private GameObject _body;       //实体
    private ItemProp _prop;         //道具
    private ItemType _type;         //具体类型
    private IItemManager _manager;  //道具管理

    private float _xpoint;          //所在位置的中心点X坐标
    private float _ypoint;          //所在位置的中心点Y坐标
    private float _width;           //横向长度
    private float _height;          //纵向高度

    /// <summary>
    /// 道具
    /// </summary>
    public ItemProp Prop
    {
        get { return _prop; }
    }

    /// <summary>
    /// 类型
    /// </summary>
    public ItemType Type
    {
        get { return _type; }
    }

    /// <summary>
    /// 中心点X坐标
    /// </summary>
    public float XPoint
    {
        get { return _xpoint; }
    }

    /// <summary>
    /// 中心点Y坐标
    /// </summary>
    public float YPoint
    {
        get { return _ypoint; }
    }

    /// <summary>
    /// 横向长度
    /// </summary>
    public float Width
    {
        get { return _width; }
    }

    /// <summary>
    /// 纵向高度
    /// </summary>
    public float Height
    {
        get { return _height; }
    }

    /// <summary>
    /// The edges are derived from the centre and size. For example, XPoint 80 and Width 160 give
    /// Left 0 and Right 160. Top is greater than Bottom because y grows upward.
    /// </summary>
    public float Left
    {
        get { return _xpoint - _width / 2; }
    }

    public float Right
    {
        get { return _xpoint + _width / 2; }
    }

    public float Top
    {
        get { return _ypoint + _height / 2; }
    }

    public float Bottom
    {
        get { return _ypoint - _height / 2; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(IItemManager manager, ItemProp prop, ItemType type)
    {
        _prop = prop;
        _type = type;
        _manager = manager;
        // _body is the first child of the transform, taken in Awake. GetSprite throws if no sprite
        // is configured for the type.
        _body.GetComponent<Image>().sprite = manager.GetSprite(type);
        // Only attack items get a Rigidbody2D. It is kinematic, so physics does not move it and
        // the position stays driven by RefreshPos. Reset destroys it when the item goes back to
        // the pool.
        if (prop == ItemProp.Attack)
        {
            Rigidbody2D rb2d = this.gameObject.AddComponent<Rigidbody2D>();
            rb2d.isKinematic = true;
        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void Set(float xpoint, float ypoint, float width, float height)
    {
        _xpoint = xpoint;
        _ypoint = ypoint;
        _width = width;
        _height = height;

        this.RefreshPos();
        this.RefreshRect();

        // The collider gets the same size as the rect, so the contact area matches the drawn item.
        BoxCollider2D collider = this.GetComponent<BoxCollider2D>();
        collider.size = new Vector2(_width, _height);
    }

    /// <summary>
    /// 改变
    /// </summary>
    public void Change(ItemType type)
    {
        // Only the type and sprite change. The prop and any Rigidbody2D stay as they were.
        _type = type;
        _body.GetComponent<Image>().sprite = _manager.GetSprite(type);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        this.gameObject.SetActive(false);
        Rigidbody2D rb2d = this.gameObject.GetComponent<Rigidbody2D>();
        if (null != rb2d)
        {
            // Destroy takes effect at the end of the frame, so the component still exists for the
            // rest of this one.
            Destroy(rb2d);
        }
    }

    /// <summary>
    /// 向左移动
    /// </summary>
    public void MoveLeft(float value)
    {
        _xpoint -= value;
        this.RefreshPos();
    }

    /// <summary>
    /// 向右移动
    /// </summary>
    public void MoveRight(float value)
    {
        _xpoint += value;
        this.RefreshPos();
    }

    /// <summary>
    /// 向上移动
    /// </summary>
    public void MoveUp(float value)
    {
        _ypoint += value;
        this.RefreshPos();
    }

    /// <summary>
    /// 向下移动
    /// </summary>
    public void MoveDown(float value)
    {
        _ypoint -= value;
        this.RefreshPos();
    }

    void Awake()
    {
        _body = this.transform.GetChild(0).gameObject;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log(other.name);
        // Every item whose collider takes part reports the contact, so a meeting can arrive from
        // both sides. The manager acts only on the report where self is the attacker.
        _manager.HandleMeet(this, other.gameObject.GetComponent<ItemController>());
    }

    /// <summary>
    /// 刷新位置
    /// </summary>
    protected void RefreshPos()
    {
        // The current z is kept, so only x and y follow the stored centre.
        this.transform.localPosition = new Vector3(this.XPoint, this.YPoint, this.transform.localPosition.z);
    }

    /// <summary>
    /// 刷新矩形
    /// </summary>
    protected void RefreshRect()
    {
        RectTransform rectTra = this.transform.GetComponent<RectTransform>();
        rectTra.sizeDelta = new Vector2(this.Width, this.Height);
    }
}
