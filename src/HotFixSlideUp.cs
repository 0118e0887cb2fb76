/*
 * Spawns floating text or image popups one at a time. SetData queues an entry and opens the
 * window. UpdateTick counts down cTime and lets Tween spawn one queued entry each time it reaches
 * zero. Each spawned object is tracked with a countdown and destroyed when that countdown reaches
 * zero. Entries and timers live in fields on the instance, so popups from separate SetData calls
 * come out spaced 0.2 s apart instead of all at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace HotFix
{
    public class HotFixSlideUp : HotFixUIBase
    {
        /// <summary>
        /// Pending popups in arrival order. Tween takes one from the front per interval.
        /// </summary>
        public Queue<SlideUPData> m_aPath = new Queue<SlideUPData>();
        /// <summary>
        /// cTime is the countdown and totalTime is the interval it resets to. For example, three
        /// SetData calls in one frame spawn at 0.2 s, 0.4 s and 0.6 s.
        /// </summary>
        public float cTime = 0.2f;
        public float totalTime = 0.2f;

        public List<DeleteSlideUPData> m_aDelSlideUp = new List<DeleteSlideUPData>();

        /// <summary>
        /// Scratch list of expired entries. They are collected first and removed afterwards,
        /// because removing them from m_aDelSlideUp inside its own loop would skip elements.
        /// </summary>
        private List<DeleteSlideUPData> dDeleteSlideUPData = new List<DeleteSlideUPData>();

        public void SetData(System.Object temp, gameObjectType nType, Transform m_aParentTransform = null)
        {
            Debug.Log("SetData");
            SlideUPData aSlideUPData = new SlideUPData();
            // Only the text type gets a prefab path. For image and any other type, strPath is
            // null.
            aSlideUPData.strPath = GetPathByType((int)nType);
            aSlideUPData.m_aData = temp;
            aSlideUPData.type = nType;
            aSlideUPData.m_aParentTransform = m_aParentTransform;
            m_aPath.Enqueue(aSlideUPData);
            // Open runs on every call, even while earlier popups are still pending.
            Open();
        }

        public override void Open()
        {
            base.Open();
        }

        private string GetPathByType(int nType)
        {
            switch ((gameObjectType)nType)
            {
                case gameObjectType.text:
                    return "Assets/Art/pgbundle/UI/package_skillui/Text.prefab";
                case gameObjectType.image:
                    break;
                default:

                    break;
            }


            return null;
        }

        public override void UpdateTick(float deltaTime)
        {
            base.UpdateTick(deltaTime);

            if (m_aPath.Count > 0)
            {
                // The countdown runs only while entries are pending. Any time left over carries
                // into the next SetData, so a later popup can appear sooner than 0.2 s.
                cTime -= deltaTime;
                if (cTime <= 0)
                {
                    cTime = totalTime;
                    Tween();
                }
            }


            if (m_aDelSlideUp.Count > 0)
            {
                for (int loop = 0; loop < m_aDelSlideUp.Count; loop++)
                {
                    // Each spawned object counts down from its DeleteSlideUPData default of 2
                    // seconds.
                    m_aDelSlideUp[loop].m_aDelTime -= deltaTime;
                    if (m_aDelSlideUp[loop].m_aDelTime <= 0)
                    {
                        dDeleteSlideUPData.Add(m_aDelSlideUp[loop]);
                    }
                }
            }

            foreach (DeleteSlideUPData aDeleteSlideUPData in dDeleteSlideUPData)
            {
                DElete(aDeleteSlideUPData.m_aGameObject);
                m_aDelSlideUp.Remove(aDeleteSlideUPData);
            }

            dDeleteSlideUPData.Clear();
        }

        public void Tween()
        {
            // The entry is dequeued before loading, so a failed load drops it instead of retrying
            // it.
            SlideUPData temp = m_aPath.Dequeue();

            GameObject go = Singleton<ResouceLoadManager>.Instance.LoadObj(temp.strPath, null);
            if(go == null)return;


            // A null parent, the default in SetData, places the object at the scene root. Its
            // position is then copied from this window's UI object.
            go.transform.SetParent(temp.m_aParentTransform);
            go.transform.position = m_aUIObj.transform.position;
            go.transform.localScale = Vector3.one;
            switch (temp.type)
            {
                case gameObjectType.text:
                    {
                        Text txt = go.GetComponent<Text>();
                        // m_aData must be a string for text and a Sprite for image. Any other
                        // value makes the cast throw InvalidCastException.
                        txt.text = (string)temp.m_aData;
                    }
                    break;
                case gameObjectType.image:
                    {
                        Image aImage = go.GetComponent<Image>();
                        aImage.sprite = (Sprite)temp.m_aData;
                    }
                    break;
                default:

                    break;
            }


            TweenPlayer.PlayTween(go,null);

            DeleteSlideUPData aDeleteSlideUPData = new DeleteSlideUPData();
            aDeleteSlideUPData.m_aGameObject = go;

            // From here the object counts toward removal in UpdateTick.
            m_aDelSlideUp.Add(aDeleteSlideUPData);
        }

        private void DElete(GameObject b)
        {
            Singleton<ResouceLoadManager>.Instance.DestroyObj( b.transform);
        }


        public override void Init()
        {
            base.Init();
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            // The window prefab path is looked up by the "hotfixslideup" key.
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixslideup");
        }
    }
}
