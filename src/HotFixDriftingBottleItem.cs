/*
 * Drives one drifting-bottle widget. SetData binds a saved bottle entry, loads its sprite from the
 * design table and sizes the image by the time left. UpdateTick then re-reads that entry's end
 * time from the save list every frame and shows the remaining hours, minutes and seconds. Once the
 * time is up, it calls TimeOverEvent with the widget's root object and hides the countdown; this
 * happens on every tick while the time stays at or below zero. Image clicks are passed to
 * OnImageButtonClickEvent with this item, and the owning window reads m_aTimeSpan to decide what a
 * click does.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System.Text.RegularExpressions;

namespace HotFix
{
    public class HotFixDriftingBottleItem  : HotFixUICom
    {

        
        /// <summary>
        /// Save entry this widget shows; its m_nOnlySn is the key used to find the live entry in
        /// the save list.
        /// </summary>
        public DriftingBottleSaveData aDriftingBottleSaveData;
        public Action<HotFixDriftingBottleItem> OnImageButtonClickEvent = null;
        public Action<Transform> TimeOverEvent = null;

        public Image m_aImage;
        public Text m_aRemainingTime;
        public Button m_aImageButton;

        /// <summary>
        /// Time left until the entry's end time, as of the last SetData or UpdateTick. A click
        /// handler treats zero or less as finished.
        /// </summary>
        public TimeSpan m_aTimeSpan;

        

        public  DesignDriftingBottleData m_aDesignDriftingBottleData;

        protected override void InitLoadSucceeObj()
        {
            
            base.InitLoadSucceeObj();
            // The same "Image" child supplies both the sprite target and the click button.
            m_aImage = Find("Image").GetComponent<Image>();
            m_aRemainingTime = Find("Text").GetComponent<Text>();
            m_aImageButton = Find("Image").GetComponent<Button>();
            HotFixTools.ButtonAddListener(m_aImageButton, OnImageButtonClick);

        }

        void OnImageButtonClick()
        {
            if (OnImageButtonClickEvent != null)
                OnImageButtonClickEvent(this);
        }

        public override void UpdateTick(float deltaTime)
        {

            base.UpdateTick(deltaTime);

            // The end time is looked up again by m_nOnlySn rather than read from the stored
            // reference. If no entry matches, m_aTimeSpan keeps its previous value.
            foreach (DriftingBottleSaveData aDriftingBottleSaveData in Singleton<GameData>.Instance.m_aSaveData.m_ltDriftingBottleSaveData)
            {
                if (aDriftingBottleSaveData.m_nOnlySn == this.aDriftingBottleSaveData.m_nOnlySn)
                {
                    // m_tOverTime holds DateTime.ToBinary data, so FromBinary restores the end
                    // time, and subtracting now gives the time left.
                    m_aTimeSpan = DateTime.FromBinary(aDriftingBottleSaveData.m_tOverTime) - DateTime.Now;

                }
            }




            if (m_aTimeSpan.Ticks>0)
            {
                SetScale(m_aTimeSpan, m_aImage.gameObject);
                // "^0?" removes at most one leading zero. For 1h05m09s, "01", "05" and "09" become
                // "1", "5" and "9".
                Regex reg = new Regex("^0?");



                // The "hh" format is the hours component (0 to 23), so whole days are not shown.
                m_aRemainingTime.text = string.Format(reg.Replace(m_aTimeSpan.ToString("hh"), "") + "小时" + reg.Replace(m_aTimeSpan.ToString("mm"), "") + "分" + reg.Replace(m_aTimeSpan.ToString("ss"), "") + "秒");
                

            }
            else
            {
                if (TimeOverEvent != null)
                    TimeOverEvent(m_aObj);

                m_aRemainingTime.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Grows the image as the time left shrinks: scale = 0.4 * percentage + 0.4 on each axis,
        /// where percentage = (OneHour / 1.5) / ticks left. For ticks equal to OneHour / 1.5,
        /// percentage is 1 and the scale is 0.8. For three times that, percentage is 1/3 and the
        /// scale is about 0.53. With zero ticks, the float division gives infinity, so the clamp
        /// below sets the scale to one.
        /// </summary>
        public void SetScale(TimeSpan time , GameObject a)
        {
            float percentage = (PublicConst.OneHour / 1.5f) / ((float)(time.Ticks));
            a.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f) * percentage+ new Vector3(0.4f, 0.4f, 0.4f);
            // Once percentage passes 1, the scale jumps straight to full size instead of
            // continuing past 0.8.
            if (percentage>1)
            {
                a.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Needs InitLoadSucceeObj to have run first, because it writes to m_aImage and
        /// m_aRemainingTime.
        /// </summary>
        public void SetData(DriftingBottleSaveData aDriftingBottleSaveData)
        {         


            this.aDriftingBottleSaveData = aDriftingBottleSaveData;

            m_aDesignDriftingBottleData = Singleton<GameRunTimeData>.Instance.GetDesignDataBaseBySN<DesignDriftingBottleData>(T_DesignData.eDriftingBottleData, aDriftingBottleSaveData.m_nItemSN);

            // With no design entry for m_nItemSN, the image keeps its current sprite.
            if (m_aDesignDriftingBottleData != null)
                m_aImage.sprite = Singleton<UIManager>.Instance.SetSpriteFromSpriteAtlas(m_aDesignDriftingBottleData.sPath);

            foreach (DriftingBottleSaveData d in Singleton<GameData>.Instance.m_aSaveData.m_ltDriftingBottleSaveData)
            {
                if (d.m_nOnlySn == aDriftingBottleSaveData.m_nOnlySn)
                {
                    m_aTimeSpan = DateTime.FromBinary(d.m_tOverTime) - DateTime.Now;
                    
                }
            }
            // Scaling is skipped for an already expired bottle, leaving the image at its current
            // scale.
            if (m_aTimeSpan.Ticks >= 0)
            {
                SetScale(m_aTimeSpan, m_aImage.gameObject);
    
            }

            


            // Turns the countdown back on, because UpdateTick hides it once the time is up.
            m_aRemainingTime.gameObject.SetActive(true);
        }
        public HotFixDriftingBottleItem(Transform aTrans) : base(aTrans)
        {
        }


    }
}
