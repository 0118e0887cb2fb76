/*
 * Data holders for the slide-up popup. SlideUPData describes one queued popup, and
 * DeleteSlideUPData tracks a spawned object until its removal countdown ends.
 */
using System;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



namespace HotFix
{
    public class SlideUPData
    {
        public string strPath;
        public gameObjectType type;
        public System.Object m_aData;

        public Transform m_aParentTransform;
    }

    public class DeleteSlideUPData
    {
        public GameObject m_aGameObject;
        /// <summary>
        /// Seconds left before HotFixSlideUp destroys the object. UpdateTick decrements it.
        /// </summary>
        public float m_aDelTime= 2;
    }
}
