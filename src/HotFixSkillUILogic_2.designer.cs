using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public partial class HotFixSkillUILogic_2 : HotFixUIBase
    {
        /// <summary>
        /// 初始化mvc引用和其他AddComponent
        /// </summary>
        public override void Init()
        {
            base.Init();

            //UI参数设置和xls ID映射
            m_eLevel = HotFixE_UIWindow_Level.E_UIWindow_Level_Menu;
            UI_PATH = HotFixSingleton<HotFixUIManager>.Instance.GetUIPath("hotfixskillui");
        }

        /// <summary>
        /// 界面释放处理
        /// </summary>
        public override void Release()
        {
            base.Release();
        }
        /// <summary>
        /// 关闭界面
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// 打开界面
        /// </summary>
        public override void Open()
        {
            base.Open();
        }
    }
}
