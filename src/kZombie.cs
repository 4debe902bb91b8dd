using UnityEngine;

namespace GALVETIX
{
    public struct kZombie
    {
        public static readonly int minHp = 100;        // 좀비 기본 체력
        public static readonly int hellModeHp = 1450;  // 헬 모드 전용 체력
        public static readonly int hellBlackCut = 7105;  // 헬 모드 전용 최종 보스가 등장할 기준 가중치
        /// <summary>
        /// Each step multiplies the previous value by 0.98, for example 100 becomes 98.
        /// </summary>
        public static readonly float cutRatio = 0.98f; // 2% 줄이며 늘어나는 비율

        /// <summary>
        /// Three size presets; z stays 1 because these are flat quads.
        /// </summary>
        public static readonly Vector3[] scale = { new Vector3(128.0f, 128.0f, 1f), new Vector3(160.0f, 160.0f, 1f), new Vector3(400.0f, 400.0f, 1f) };
    }
}
