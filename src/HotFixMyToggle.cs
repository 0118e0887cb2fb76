/*
 * Wraps a Toggle with separate On and Off visuals. InitLoadSucceeObj takes the Toggle from the
 * root object, subscribes OnChange, and finds the On, Off, New and Background children. OnChange
 * shows the matching visual and forwards the new value to OnSelectEvent. ShowNew toggles the new
 * tip and its background together, and SetName writes one label into both states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace HotFix
{
	public class HotFixMyToggle : HotFixUICom
	{
		public Toggle aToggle = null;
		public GameObject m_aOn = null;
		public GameObject m_aOff = null;
		// 回调
		public Action<bool> OnSelectEvent = null;

		public GameObject m_aNewTip = null;
		public GameObject m_aNewBG = null;

		public HotFixMyToggle(Transform sTrans):base(sTrans){
			
		}
		
		protected override void InitLoadSucceeObj()
		{
			base.InitLoadSucceeObj();
			aToggle = m_aObj.GetComponent<Toggle>();
			// The visuals follow the toggle only after a value change or a direct OnChange call.
			aToggle.onValueChanged.AddListener(this.OnChange);

			m_aOn = Find("On").gameObject;
			m_aOff = Find("Off").gameObject;
			m_aNewTip = Find("New").gameObject;
			m_aNewBG = Find("Background").gameObject;

		}

		public bool isOn()
		{
			return aToggle.isOn;
		}

		public void OnChange(bool bOn)
		{
			// On is shown when the value is true and Off when it is false.
			m_aOn.SetActive(bOn);
			if(null != m_aOff)	m_aOff.SetActive(!bOn);

			if(OnSelectEvent != null)
				OnSelectEvent(bOn);
		}

		public void ShowNew(bool bShow)
		{
			if(null != m_aNewTip)
			{
				m_aNewTip.SetActive(bShow);
			}

			if(null != m_aNewBG)
			{
				m_aNewBG.SetActive(bShow);
			}
		}

		public void SetName(string strName)
		{
			if(null != m_aOn)
			{
				// The same name goes into both states, so the label text stays the same when the
				// toggle switches.
				Text aTip = m_aOn.GetComponentInChildren<Text>();
				if(null != aTip)
					aTip.text = strName;
			}

			if(null != m_aOff)
			{
				Text aTip = m_aOff.GetComponentInChildren<Text>();
				if(null != aTip)
					aTip.text = strName;
			}
		}

		protected override void Init(){
			
			base.Init();
		}

		public override void Release(){
			
			base.Release();
		}

		public override void Close(){
			base.Close();
		}

	}
}
