// Stand-in for Unity's UI (not on these machines): the text, image and button components the
// game's scripts set; nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// 文本
    /// </summary>
    public class Text : Component
    {
        public string text = string.Empty;  //内容
    }

    /// <summary>
    /// 图片
    /// </summary>
    public class Image : Component
    {
        public Sprite sprite;   //图片
    }

    /// <summary>
    /// 按钮, 不启用时不能点击
    /// </summary>
    public class Button : Behaviour
    {
    }
}
