/*
 * Displays twelve hero stats as label rows. InitLoadSucceeObj wraps each named child in a
 * HotFixShowPlayerDataLable. ShowData reads the hero record from GameRunTimeData and passes each
 * value with a mode flag: 0 prints the number as is, and 1 prints it times 100 as a percentage.
 * The hero detail panel calls ShowData each time its SetData runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixLobbyPlayDataUI : HotFixUICom
    {
        public HotFixShowPlayerDataLable m_aHP;
        public HotFixShowPlayerDataLable m_aReverHP;
        public HotFixShowPlayerDataLable m_aAttack;
        public HotFixShowPlayerDataLable m_aDefense;
        public HotFixShowPlayerDataLable m_abaoji;
        public HotFixShowPlayerDataLable m_abaoshang;
        public HotFixShowPlayerDataLable m_ashanbi;
        public HotFixShowPlayerDataLable m_ajianshang;


        public HotFixShowPlayerDataLable m_agongsu;
       
        public HotFixShowPlayerDataLable m_amovespeed;
        public HotFixShowPlayerDataLable m_axixue;
        public HotFixShowPlayerDataLable m_amingzhong;
        public HotFixLobbyPlayDataUI(Transform aTran):base(aTran)
        {
        }

        /// <summary>
        /// Creates one label component per stat row, each built from a child found by a fixed name.
        /// </summary>
        protected override void InitLoadSucceeObj()
        {
            base.InitLoadSucceeObj();
            Transform aTran = Find("LableHP");
            Debug.Log("3333333333HotFixLobbyPlayDataUI" + aTran.name);
            m_aHP = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("LableReverHP");
            m_aReverHP = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("LableAttack");
            m_aAttack = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("LableDefense");
            m_aDefense = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablebaoji");
            m_abaoji = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablebaoshang");
            m_abaoshang = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lableshanbi");
            m_ashanbi = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablejianshang");
            m_ajianshang = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablegongsu");
            m_agongsu = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablemovespeed");
            m_amovespeed = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablexixue");
            m_axixue = new HotFixShowPlayerDataLable(aTran);
            aTran = Find("Lablemingzhong");
            m_amingzhong = new HotFixShowPlayerDataLable(aTran);
        }



        protected override void  Init()
        {
            base.Init();
        }



        public override void Close()
        {
            base.Close();
        }



        public override void Release()
        {
            base.Release();
        }


        /// <summary>
        /// Rows using mode 1 expect fractions, so a crit value of 0.15 shows as 15%. Integer stats
        /// are widened to float by the label's SetData signature.
        /// </summary>
        public void ShowData(int nHeroSN)
        {
            DesignPlayerPawnData data = Singleton<GameRunTimeData>.Instance.m_aAllHeroData[nHeroSN];
            int nMaxHp = data.m_nMaxHp;
            float fReverHp = (float)data.m_nRevertHp;
            int nAttack = data.m_nMaxAttack;
            int nDefense = data.m_nDefense;
            float fBaoji = data.m_nCrit;
            float fBaoShang = data.m_nCritValue;
            float fShanBi = (float)data.m_nDoge;
            int nJianShang = data.m_nMaxHp;
            float fGongSu = data.m_nAttackSpeed;
            int fYiSu = data.m_nMoveSpeed;
            float fXiXue = (float)data.m_nBlood;
            float fMingZhong = (float)data.m_nRevertMp;


            // The third argument picks the format in HotFixShowPlayerDataLable.SetData: 0 for a
            // plain number, 1 for a percentage.
            m_aHP.SetData("血量:", nMaxHp,0);
            m_aReverHP.SetData("回血:", fReverHp,1);
            m_aAttack.SetData("攻击:", nAttack,0);
            m_aDefense.SetData("护甲:", nDefense,0);
            m_abaoji.SetData("暴击:", fBaoji,1);
            m_abaoshang.SetData("爆伤:", fBaoShang,1);
            m_ashanbi.SetData("闪避:", fShanBi,1);
            m_ajianshang.SetData("能量:", nJianShang,0);
            m_agongsu.SetData("攻速:", fGongSu,1);
            m_amovespeed.SetData("移速:", fYiSu,0);
            m_axixue.SetData("吸血:", fXiXue,1);
            m_amingzhong.SetData("回能:", fMingZhong,1);
        }

    }
}
