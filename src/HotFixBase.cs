/*
 * Runs delayed callbacks for each instance, driven by an outside frame tick. AddDelayTimeEvent
 * only queues entries in ltCacheDelayTimeData. Tick counts down ltDelayTimeData, fires and drops
 * the expired entries, moves the queued entries into the active list, and only then calls the
 * overridable UpdateTick. Release clears both lists, so pending callbacks are dropped without
 * firing.
 */
using System;
using System.Collections.Generic;

namespace HotFix
{
    public class HotFixBase
    {
        #region DelayTimeTick
        public List<DelayTimeData> ltDelayTimeData = new List<DelayTimeData>();
        public List<DelayTimeData> ltCacheDelayTimeData = new List<DelayTimeData>();
        /// <summary>
        /// Scratch list reused on each tick. Expired entries are collected here and removed after
        /// the scan, because removing them inside the indexed loop would shift the later entries
        /// and skip one.
        /// </summary>
        private List<DelayTimeData> ltDelDelayTimeData = new List<DelayTimeData>();
        public class DelayTimeData
        {
            public string OnDelayTimeName = "";
            public Action<object> OnDelayTimeEvent = null;
            public float fTime = 0;
            public object ags = null;
        }

        #endregion
        public void Tick(float deltaTime)
        {
            DelayTimeTick(deltaTime);
            UpdateTick(deltaTime);
        }

        public virtual void UpdateTick(float deltaTime)
        {
            
        }

        public void AddDelayTimeEvent(Action<object> callback, float fTime,object ags=null)
        {
            DelayTimeData aDelayTimeData=new DelayTimeData();
            aDelayTimeData.OnDelayTimeEvent = callback;
            aDelayTimeData.fTime = fTime;
            aDelayTimeData.ags = ags;
            // DelOneDelayTimeEvent uses the callback's ToString() text as its lookup key, not the
            // delegate itself.
            aDelayTimeData.OnDelayTimeName = callback.ToString();
            ltCacheDelayTimeData.Add(aDelayTimeData);
        }

        public void DelOneDelayTimeEvent(string strCallBackName)
        {
            // Removes at most one entry from each list, the first whose name matches, and clears
            // its argument.
            var a= ltDelayTimeData.Find(b=>b.OnDelayTimeName== strCallBackName);
            if (a != null)
            {
                a.ags = null;
                ltDelayTimeData.Remove(a);
            }

            var aa = ltCacheDelayTimeData.Find(b => b.OnDelayTimeName == strCallBackName);
            if (aa != null)
            {
                aa.ags = null;
                ltCacheDelayTimeData.Remove(aa);
            }
        }
        public  void DelAllDelayTimeEvent()
        {
            ltDelayTimeData.Clear();
            ltCacheDelayTimeData.Clear();
        }
        private void DelayTimeTick(float deltaTime)
        {
            ltDelDelayTimeData.Clear();
            for (int i = 0; i < ltDelayTimeData.Count; i++)
            {
                var a = ltDelayTimeData[i];
                a.fTime -= deltaTime;
                if (a.fTime <= 0)
                {
                    a.OnDelayTimeEvent?.Invoke(a.ags);
                    ltDelDelayTimeData.Add(a);
                }
            }

            for (int i = 0; i < ltDelDelayTimeData.Count; i++)
            {
                ltDelayTimeData.Remove(ltDelDelayTimeData[i]);
            }
            // Queued entries join only after the countdown, so an entry added during a tick, even
            // from a firing callback, is not decremented until the next tick. For example, 0.5 at
            // 0.2 per tick fires on the fourth Tick after queuing: merge, then 0.3, 0.1, -0.1.
            ltDelayTimeData.AddRange(ltCacheDelayTimeData);
            ltCacheDelayTimeData.Clear();
        }

        public virtual  void Release()
        {
            DelAllDelayTimeEvent();
        }
    }
}
