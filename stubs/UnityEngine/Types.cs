// Stand-in for the Unity engine (not on these machines): vectors, random numbers, input, the log,
// saved preferences, 2D physics components, sound and particles. Sprite and AudioClip are blank
// placeholders; sound and particles only keep what plays.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// 二维向量
    /// </summary>
    public struct Vector2
    {
        public float x; //横坐标
        public float y; //纵坐标

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// 三维向量
    /// </summary>
    public struct Vector3
    {
        public float x; //横坐标
        public float y; //纵坐标
        public float z; //深度

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// 零向量
        /// </summary>
        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }
    }

    /// <summary>
    /// 随机数
    /// </summary>
    public static class Random
    {
        private static System.Random _random = new System.Random(); //随机源

        /// <summary>
        /// 整数, 不含上限; 下限大于上限时两者互换
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min > max)
            {
                return _random.Next(max, min);
            }
            return min == max ? min : _random.Next(min, max);
        }
    }

    /// <summary>
    /// 输入
    /// </summary>
    public static class Input
    {
        internal static bool _down;     //本帧按下
        internal static bool _up;       //本帧抬起

        /// <summary>
        /// 鼠标位置
        /// </summary>
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// 本帧是否按下
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return 0 == button && _down;
        }

        /// <summary>
        /// 本帧是否抬起
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            return 0 == button && _up;
        }
    }

    /// <summary>
    /// 日志, 写到标准错误
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// 输出
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// 保存的偏好, 存在文件里, 重启后仍在
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// 文件路径, 测试指向临时文件
        /// </summary>
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        /// <summary>
        /// 读取整数
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        /// <summary>
        /// 保存整数
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        //读取文件
        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int index = line.IndexOf('=');
                    prefs[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }
            return prefs;
        }
    }

    /// <summary>
    /// 图片, 空白占位
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// 声音片段, 空白占位
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// 声源
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;  //片段
        public bool loop;       //是否循环

        /// <summary>
        /// 播放片段; 没有声音设备, 只留下片段
        /// </summary>
        public void Play()
        {
        }

        /// <summary>
        /// 播放一次, 写一行日志
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound: " + clip.name);
        }
    }

    /// <summary>
    /// 粒子系统
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>
        /// 是否在播放
        /// </summary>
        public bool isPlaying { get; private set; }

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            this.isPlaying = true;
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    /// <summary>
    /// 二维碰撞体
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;  //是否触发器
    }

    /// <summary>
    /// 二维矩形碰撞体
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);    //尺寸
    }

    /// <summary>
    /// 二维刚体
    /// </summary>
    public class Rigidbody2D : Component
    {
        public bool isKinematic;    //是否运动学
    }
}
