using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace FenbeLix
{
    /// <summary>
    /// 线程安全的字典集合
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class Map<TKey, TValue>
    {

        /// <summary>
        /// 线程安全的字典
        /// </summary>
        private ConcurrentDictionary<TKey, TValue> maps = new ConcurrentDictionary<TKey, TValue>();

        /// <summary>
        /// 返回所有键
        /// </summary>
        public List<TKey> keys { get { return maps.Keys.ToList(); } }

        /// <summary>
        /// 返回所有值
        /// </summary>
        public List<TValue> values { get { return maps.Values.ToList(); } }

        /// <summary>
        /// 数量
        /// </summary>
        public int count { get { return maps.Count; } }


        /// <summary>
        /// 添加一个映射
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(TKey key, TValue value)
        {
            // An existing key is overwritten, not rejected, so Add and SetValue behave alike.
            maps.AddOrUpdate(key, value, (k, v) => { return value; });
        }

        /// <summary>
        /// 删除一个映射
        /// </summary>
        /// <param name="key"></param>
        public bool Remove(TKey key)
        {
            TValue oldValue;
            // Returns false when the key was not present.
            return maps.TryRemove(key, out oldValue);
        }

        /// <summary>
        /// 取映射值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue GetValue(TKey key)
        {
            TValue v;
            // A missing key gives default(TValue), which cannot be told apart from a stored
            // default value.
            maps.TryGetValue(key, out v);
            return v;
        }

        /// <summary>
        /// 设置映射值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetValue(TKey key, TValue value)
        {
            return Equals(maps.AddOrUpdate(key, value, (k, v) => { return value; }), value);
        }


        /// <summary>
        /// 列出所有映射
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<TKey, TValue>> ToList()
        {
            return maps.ToList();
        }

        /// <summary>
        /// 清空映射
        /// </summary>
        public void Clear()
        {
            maps.Clear();
        }

    }
}
