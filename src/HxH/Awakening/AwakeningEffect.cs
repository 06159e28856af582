/*
 * Plays an awakening result effect. Initialize caches the child TweenPanel components, and
 * ParallelismPlay enables each of them and, when rank effects are on, activates one rank effect
 * object. Initialize must run before ParallelismPlay, which reads the cached array, and SetRank
 * must be called first to choose a rank effect other than the first.
 */
using UnityEngine;

namespace HxH.Awakening
{
    /// <summary>
    /// 突破結果演出.
    /// </summary>
    public class AwakeningEffect : HxH.Gacha.EventEffectBase
    {
        [SerializeField]
        private System.Collections.Generic.List<GameObject> m_rankEffectList; // ランク毎のエフェクトオブジェクト.

        [SerializeField]
        private bool m_isRankEffect; // ランク毎のエフェクトの有無.
        /// <summary>
        /// Index into m_rankEffectList; it stays 0 until SetRank changes it.
        /// </summary>
        private int m_playRank;

        private TweenPanel[] m_tweenPanelList;

        [SerializeField]
        private UIButtonMessage m_tapButton;

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void OnAwake()
        {
        }

        /// <summary>
        /// 演出用の初期化.
        /// </summary>
        protected override void Initialize()
        {
            this.m_tweenPanelList = base.GetComponentsInChildren<TweenPanel>();
        }

        /// <summary>
        /// 演出の並列処理開始.
        /// </summary>
        protected override void ParallelismPlay()
        {
            // オブジェクト表示.
            if (0 < this.m_tweenPanelList.Length)
            {
                foreach (TweenPanel tweenPanel in this.m_tweenPanelList)
                {
                    tweenPanel.enabled = true;
                }
            }

            // ランクエフェクト表示.
            if (!this.m_isRankEffect)
            {
                return;
            }

            // The list needs an entry at this index, which SetRank keeps within 0 to 3.
            this.m_rankEffectList[this.m_playRank].SetActive(true);
        }

        /// <summary>
        /// ランクから配列の番号に変換.
        /// </summary>
        /// <param name="rank"></param>
        public void SetRank(int rank)
        {
            // A negative rank, or rank effects being off, leaves the previous index unchanged.
            if (!this.m_isRankEffect || rank < 0)
            {
                return;
            }

            // Ranks start at 1: rank 1 gives index 0, rank 3 gives 2, rank 9 clamps to 3, and rank
            // 0 clamps to 0.
            this.m_playRank = Mathf.Clamp(rank - 1, 0, 3);
        }

        /// <summary>
        /// ボタンを使用可能にする.
        /// </summary>
        private void ButtonEnable()
        {
            this.m_tapButton.enabled = true;
        }

        /// <summary>
        /// ボタンを使用不可にする.
        /// </summary>
        private void ButtonDisable()
        {
            this.m_tapButton.enabled = false;
        }

    }   // Class.

}   // HxH.Awakening.
