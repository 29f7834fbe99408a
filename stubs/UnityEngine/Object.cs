// Stand-in for the Unity engine (not on these machines): the object tree, components and the
// messages Unity sends to scripts, with only the members that the game's scripts, the example and
// the tests call. EngineHost runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// 引擎对象
    /// </summary>
    public class Object
    {
        /// <summary>
        /// 名字
        /// </summary>
        public virtual string name { get; set; }

        /// <summary>
        /// 复制物体及其子物体和组件
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied in this stub: a component gives null here and
            // throws, whereas Unity clones the component's object and returns the copy's
            // component.
            GameObject go = (original as GameObject).Copy();
            go.name += "(Clone)";
            if (go.activeInHierarchy)
            {
                go.Awaken();
            }
            return go as T;
        }

        /// <summary>
        /// 移除组件
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Removal is immediate and sends no OnDestroy, and a GameObject throws on the cast,
            // whereas Unity destroys either kind after the current Update loop.
            Component component = (Component)obj;
            component.gameObject._components.Remove(component);
        }
    }

    /// <summary>
    /// 游戏物体
    /// </summary>
    public class GameObject : Object
    {
        internal static List<GameObject> _world = new List<GameObject>();   //场景中的物体

        internal List<Component> _components;   //组件
        private Transform _transform;           //变换
        private bool _active_self;              //自身激活

        public GameObject(string name)
        {
            this.name = name;
            _active_self = true;
            _components = new List<Component>();
            this.AddComponent<Transform>();
            _world.Add(this);
        }

        /// <summary>
        /// 变换
        /// </summary>
        public Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// 自身是否激活
        /// </summary>
        public bool activeSelf
        {
            get { return _active_self; }
        }

        /// <summary>
        /// 自身和所有父物体是否激活
        /// </summary>
        public bool activeInHierarchy
        {
            get { return _active_self && (null == _transform.parent || _transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// 设置激活
        /// </summary>
        public void SetActive(bool value)
        {
            // Only Awake is sent here; unlike Unity, no OnEnable or OnDisable runs when the object
            // turns on or off.
            _active_self = value;
            if (this.activeInHierarchy)
            {
                this.Awaken();
            }
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        /// <summary>
        /// 获取自身或子物体的组件
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, whereas Unity's overload without arguments
            // returns only components on active objects.
            T found = this.GetComponent<T>();
            for (int i = 0; null == found && i < _transform.childCount; i++)
            {
                found = _transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// 添加组件
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component._game_object = this;
            if (component is Transform)
            {
                // A RectTransform takes the place of the plain Transform, as in Unity.
                _components.Remove(_transform);
                _transform = component as Transform;
            }
            _components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (null != behaviour && this.activeInHierarchy)
            {
                behaviour.Awaken();
            }
            return component;
        }

        /// <summary>
        /// 按路径查找激活的物体
        /// </summary>
        public static GameObject Find(string path)
        {
            // The first name must belong to a root object, so a nested object's name given alone
            // gives null here. Unity finds an active object of that name anywhere.
            string[] names = path.Split('/');
            foreach (GameObject root in _world)
            {
                if (null != root.transform.parent || root.name != names[0])
                {
                    continue;
                }
                Transform found = root.transform;
                for (int i = 1; null != found && i < names.Length; i++)
                {
                    found = found.Find(names[i]);
                }
                if (null != found && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        //唤醒自身和激活的子物体
        internal void Awaken()
        {
            foreach (Component component in _components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    (component as MonoBehaviour).Awaken();
                }
            }
            for (int i = 0; i < _transform.childCount; i++)
            {
                GameObject child = _transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    child.Awaken();
                }
            }
        }

        //复制
        internal GameObject Copy()
        {
            GameObject go = (GameObject)this.MemberwiseClone();
            go._components = new List<Component>();
            foreach (Component component in _components)
            {
                Component copy = component.CopyTo(go);
                go._components.Add(copy);
                if (copy is Transform)
                {
                    go._transform = copy as Transform;
                }
            }
            _world.Add(go);
            for (int i = 0; i < _transform.childCount; i++)
            {
                _transform.GetChild(i).gameObject.Copy().transform.SetParent(go._transform);
            }
            return go;
        }
    }

    /// <summary>
    /// 组件
    /// </summary>
    public class Component : Object
    {
        internal GameObject _game_object;   //所在物体

        /// <summary>
        /// 所在物体
        /// </summary>
        public GameObject gameObject
        {
            get { return _game_object; }
        }

        /// <summary>
        /// 变换
        /// </summary>
        public Transform transform
        {
            get { return _game_object.transform; }
        }

        /// <summary>
        /// 名字
        /// </summary>
        public override string name
        {
            get { return _game_object.name; }
            set { _game_object.name = value; }
        }

        /// <summary>
        /// 获取组件
        /// </summary>
        public T GetComponent<T>()
        {
            return _game_object.GetComponent<T>();
        }

        //复制到物体
        internal virtual Component CopyTo(GameObject go)
        {
            Component copy = (Component)this.MemberwiseClone();
            copy._game_object = go;
            return copy;
        }
    }

    /// <summary>
    /// 变换
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;                       //本地位置
        public Vector3 localScale = new Vector3(1, 1, 1);   //本地缩放

        private Transform _parent;                                  //父物体
        private List<Transform> _children = new List<Transform>();  //子物体

        /// <summary>
        /// 父物体
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// 子物体个数
        /// </summary>
        public int childCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// 获取子物体
        /// </summary>
        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// 按名字查找子物体
        /// </summary>
        public Transform Find(string name)
        {
            // Only direct children are matched, by name; Unity's Transform.Find also follows a
            // slash path.
            return _children.Find(child => child.name == name);
        }

        /// <summary>
        /// 设置父物体
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (null != _parent)
            {
                _parent._children.Remove(this);
            }
            // The local position is kept as it is, whereas Unity's SetParent by default changes it
            // so the world position stays.
            _parent = parent;
            if (null != parent)
            {
                parent._children.Add(this);
            }
        }

        //复制到物体
        internal override Component CopyTo(GameObject go)
        {
            Transform copy = (Transform)base.CopyTo(go);
            copy._parent = null;
            copy._children = new List<Transform>();
            return copy;
        }
    }

    /// <summary>
    /// 界面变换
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;   //尺寸
    }

    /// <summary>
    /// 可开关的组件
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true; //是否启用
    }

    /// <summary>
    /// 脚本
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private bool _awoken;                                               //已唤醒
        private bool _started;                                              //已开始
        private List<IEnumerator> _coroutines = new List<IEnumerator>();    //协程

        /// <summary>
        /// 开始协程, 每帧走一步
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                _coroutines.Add(routine);
            }
        }

        //是否运行
        internal bool IsLive()
        {
            return this.enabled && this.gameObject.activeInHierarchy;
        }

        //唤醒
        internal void Awaken()
        {
            if (!_awoken)
            {
                _awoken = true;
                this.Call("Awake");
            }
        }

        //开始, 在第一次更新前
        internal void Begin()
        {
            if (!_started && this.IsLive())
            {
                _started = true;
                this.Call("Start");
            }
        }

        //更新
        internal void Tick()
        {
            if (_started && this.IsLive())
            {
                this.Call("Update");
            }
        }

        //走一步协程
        internal void StepCoroutines()
        {
            if (!this.IsLive())
            {
                return;
            }
            foreach (IEnumerator routine in _coroutines.ToArray())
            {
                // Each frame takes one step whatever was yielded, so a WaitForSeconds waits just
                // one frame here, unlike Unity.
                if (!routine.MoveNext())
                {
                    _coroutines.Remove(routine);
                }
            }
        }

        //按名字发送消息, 私有方法也可
        internal void Call(string method, params object[] args)
        {
            MethodInfo info = this.GetType().GetMethod(method,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (null != info)
            {
                info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        //复制到物体
        internal override Component CopyTo(GameObject go)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(go);
            copy._awoken = false;
            copy._started = false;
            copy._coroutines = new List<IEnumerator>();
            return copy;
        }
    }

    /// <summary>
    /// 资源
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> _objects = new Dictionary<string, Object>(); //登记的资源

        /// <summary>
        /// 加载资源
        /// </summary>
        public static Object Load(string path)
        {
            Object found;
            _objects.TryGetValue(path, out found);
            return found;
        }
    }
}
