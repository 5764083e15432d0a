/*
 * Counts repeated mouse clicks by remembering the last click's time, source and running count for
 * each exact position. GetClickCount looks up the current position. A click on the same point and
 * the same OriginalSource within ClickInterval seconds extends the count; anything else starts a
 * fresh record at 1. Each call then prunes old records, with all steps under one lock on the
 * shared dictionary. Every call counts as a click, so it should be made once per click event.
 */
using System.Windows;
using System.Windows.Input;
using System;
using System.Collections.Generic;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 鼠标辅助类
    /// 提供鼠标单击、双击等操作的辅助功能
    /// </summary>
    public static class MouseHelper
    {
        #region Fields

        /// <summary>
        /// 点击信息字典
        /// 存储每个点击位置的信息，用于判断单击和双击
        /// </summary>
        static Dictionary<Point, MouseClickInfo> _clickCache = new Dictionary<Point, MouseClickInfo>();
        
        /// <summary>
        /// 单击间隔时间
        /// 两次点击之间的最大允许时间，超过此时间视为新的单击
        /// </summary>
        static double _clickInterval;

        #endregion

        #region Static Constructor

        /// <summary>
        /// 静态构造函数
        /// 初始化点击间隔为0.5秒
        /// </summary>
        static MouseHelper()
        {
            // The default window is half a second between clicks that still belong to one
            // sequence.
            ClickInterval = 0.5;
        }

        #endregion

        #region Property

        /// <summary>
        /// 获取或设置单击间隔时间
        /// 单位：秒
        /// </summary>
        public static double ClickInterval
        {
            get { return _clickInterval; }
            set { _clickInterval = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 获取鼠标点击次数
        /// 通过记录点击位置和时间来判断是单击还是双击
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        /// <returns>点击次数（1=单击，2=双击）</returns>
        public static int GetClickCount(MouseEventArgs e)
        {
            // Null arguments or a missing source yield 0 and leave the cache untouched.
            if (e == null 
                || e.OriginalSource == null)
            {
                return 0;
            }

            // The exact position is the dictionary key, so a following click must land on the same
            // Point to continue a sequence. Any movement, even a fraction of a unit, starts a new
            // record.
            Point key = e.GetPosition(null);
            DateTime clickTime = DateTime.Now;
            MouseClickInfo mouseClickInfo = null;
            int result = 0;
            
            // The lock covers lookup, update and pruning together, since every caller shares the
            // dictionary.
            lock (_clickCache)
            {
                if (_clickCache.ContainsKey(key))
                {
                    mouseClickInfo = _clickCache[key];
                    TimeSpan timeSpan = clickTime - mouseClickInfo.ClickTime;
                    
                    // 如果在指定间隔时间内且点击的是同一个元素，视为双击
                    if (timeSpan.TotalSeconds < ClickInterval 
                        && e.OriginalSource == mouseClickInfo.OriginalSource)
                    {
                        // For example, with the default 0.5 s, clicks on the same point and source
                        // at 0, 0.3 and 0.6 s return 1, 2 and 3. ClickTime moves to each new
                        // click, so the gap is measured from the previous click and not the first.
                        mouseClickInfo.ClickCount++;
                        mouseClickInfo.ClickTime = clickTime;
                    }
                    else
                    {
                        // 创建新的点击信息
                        mouseClickInfo = new MouseClickInfo(key, clickTime, e.OriginalSource);
                        // A late click, or one on a different source, overwrites the record at
                        // this point, which restarts the count at 1.
                        _clickCache[key] = mouseClickInfo;
                    }
                }
                else
                {
                    // 创建新的点击信息
                    mouseClickInfo = new MouseClickInfo(key, clickTime, e.OriginalSource);
                    _clickCache.Add(mouseClickInfo.Point, mouseClickInfo);
                }

                // 清理过期的点击信息
                ClearTimeoutMouseClickCache();
                // Pruning removes records whose age in minutes exceeds ClickInterval; with 0.5
                // that means records older than 30 seconds. The current record was just stamped,
                // so it survives and its count is returned.
                result = mouseClickInfo.ClickCount;
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 清理超时的点击信息
        /// 移除超过时间间隔的点击记录，避免内存泄漏
        /// </summary>
        private static void ClearTimeoutMouseClickCache()
        {
            DateTime now = DateTime.Now;
            // The values are copied first because removing from the dictionary while enumerating
            // it would throw.
            List<MouseClickInfo> mouseClickInfos = new List<MouseClickInfo>(_clickCache.Values);
            
            foreach (var mouseClickInfo in mouseClickInfos)
            {
                if ((now - mouseClickInfo.ClickTime).TotalMinutes > ClickInterval)
                {
                    _clickCache.Remove(mouseClickInfo.Point);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 鼠标点击信息类
    /// 存储单次鼠标点击的相关信息
    /// </summary>
    public class MouseClickInfo
    {
        #region Constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="p">点击位置</param>
        /// <param name="d">点击时间</param>
        /// <param name="s">原始事件源</param>
        public MouseClickInfo(Point p, DateTime d, object s)
        {
            Point = p;
            ClickTime = d;
            OriginalSource = s;
            // A new record represents the first click of a sequence.
            ClickCount = 1;
        }

        #endregion

        #region Property

        private Point _point;
        /// <summary>
        /// 获取或设置点击位置
        /// </summary>
        public Point Point
        {
            get { return _point; }
            set { _point = value; }
        }

        private DateTime _clickTime;
        /// <summary>
        /// 获取或设置点击时间戳
        /// </summary>
        public DateTime ClickTime
        {
            get { return _clickTime; }
            set { _clickTime = value; }
        }

        private object _originalSource;
        /// <summary>
        /// 获取或设置原始事件源
        /// 用于判断是否为同一元素的连续点击
        /// </summary>
        public object OriginalSource
        {
            get { return _originalSource; }
            set { _originalSource = value; }
        }

        private int _clickCount;
        /// <summary>
        /// 获取或设置点击次数
        /// 1=单击，2=双击
        /// </summary>
        public int ClickCount
        {
            get { return _clickCount; }
            set { _clickCount = value; }
        }

        #endregion
    }
}
