// Stand-in for the Unity engine's player loop (not on these machines), for the host that plays
// the scene (the example and the tests): it runs frames, presses and releases the mouse,
// registers what Resources.Load finds, dispatches clicks on the frame thread and clears the world.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// 引擎宿主
    /// </summary>
    public static class EngineHost
    {
        private static FrameContext _context = new FrameContext();  //帧线程的同步上下文
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();   //上一帧相交的碰撞体

        /// <summary>
        /// 运行一帧: 投递的回调, Start, Update, 协程, 触发
        /// </summary>
        public static void Frame()
        {
            Dispatch(() =>
            {
                _context.Run();
                List<MonoBehaviour> behaviours = Behaviours();
                behaviours.ForEach(behaviour => behaviour.Begin());
                behaviours.ForEach(behaviour => behaviour.Tick());
                behaviours.ForEach(behaviour => behaviour.StepCoroutines());
                Triggers();
                Input._down = false;
                Input._up = false;
            });
        }

        /// <summary>
        /// 在帧线程上运行, 如事件系统的按钮点击: 其中发出的请求在之后的帧里得到应答
        /// </summary>
        public static void Dispatch(Action action)
        {
            // The frame context is current only while engine code runs, so the host's own
            // continuations (a test runner's, say) never wait on frames that nobody runs.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// 下一帧按下鼠标
        /// </summary>
        public static void Press(Vector3 position)
        {
            Input.mousePosition = position;
            Input._down = true;
        }

        /// <summary>
        /// 下一帧抬起鼠标
        /// </summary>
        public static void Release(Vector3 position)
        {
            Input.mousePosition = position;
            Input._up = true;
        }

        /// <summary>
        /// 登记资源
        /// </summary>
        public static void Register(string path, Object obj)
        {
            Resources._objects[path] = obj;
            // A registered prefab is an asset, as in Unity: it stays out of the scene.
            GameObject._world.Remove(obj as GameObject);
        }

        /// <summary>
        /// 清空世界
        /// </summary>
        public static void Clear()
        {
            GameObject._world.Clear();
            Resources._objects.Clear();
            _touching.Clear();
            _context = new FrameContext();
        }

        //所有脚本
        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject._world.ToArray())
            {
                foreach (Component component in go._components)
                {
                    if (component is MonoBehaviour)
                    {
                        behaviours.Add(component as MonoBehaviour);
                    }
                }
            }
            return behaviours;
        }

        //新相交的碰撞体各自收到 OnTriggerEnter2D
        private static void Triggers()
        {
            List<BoxCollider2D> colliders = new List<BoxCollider2D>();
            foreach (GameObject go in GameObject._world)
            {
                BoxCollider2D collider = go.GetComponent<BoxCollider2D>();
                if (null != collider && collider.enabled && go.activeInHierarchy)
                {
                    colliders.Add(collider);
                }
            }
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i];
                    BoxCollider2D b = colliders[j];
                    bool body = null != a.GetComponent<Rigidbody2D>() || null != b.GetComponent<Rigidbody2D>();
                    if (body && (a.isTrigger || b.isTrigger) && Overlap(a, b))
                    {
                        touching.Add((a, b));
                        if (!_touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            _touching = touching;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        //发送触发消息
        private static void Send(Collider2D self, Collider2D other)
        {
            foreach (Component component in self.gameObject._components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (null != behaviour && behaviour.IsLive())
                {
                    behaviour.Call("OnTriggerEnter2D", other);
                }
            }
        }

        //两个矩形是否有面积地相交; 只是边相接不算
        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = Position(a.transform);
            Vector3 pb = Position(b.transform);
            return System.Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2
                && System.Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
        }

        //沿父物体累加本地位置
        private static Vector3 Position(Transform transform)
        {
            Vector3 position = Vector3.zero;
            for (Transform t = transform; null != t; t = t.parent)
            {
                position = new Vector3(position.x + t.localPosition.x, position.y + t.localPosition.y, 0);
            }
            return position;
        }

        /// <summary>
        /// 帧线程的同步上下文: 投递的回调在下一帧运行, 如 Unity
        /// </summary>
        private class FrameContext : SynchronizationContext
        {
            private ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();    //投递的回调

            public override void Post(SendOrPostCallback callback, object state)
            {
                _queue.Enqueue((callback, state));
            }

            //运行已投递的回调
            public void Run()
            {
                (SendOrPostCallback callback, object state) posted;
                for (int count = _queue.Count; count > 0 && _queue.TryDequeue(out posted); count--)
                {
                    posted.callback(posted.state);
                }
            }
        }
    }
}
