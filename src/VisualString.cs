/*
 * Holds replacement description texts, keyed by setting name, which the settings panel shows
 * instead of the game's own descriptions.
 */
using System.Collections.Generic;

namespace VisualPause
{
    public static class VisualString
    {
        public static Dictionary<string, string> StringDic;

        /// <summary>
        /// Starts from a new dictionary, so calling it again does not throw on duplicate keys. It
        /// must run before any settings row is selected.
        /// </summary>
        public static void Init()
        {
            StringDic = new Dictionary<string, string>();
            StringDic.Add("hitMarginLimit", "<color=#eff249>완벽주의 모드</color>: [<color=#eff249>느림</color><color=white>]</color> [<color=#eff249>빠름</color><color=white>]</color> 판정까지 허용됩니다.\n<color=#5fff4e>완벽한 플레이</color>: [<color=#5fff4e>정확</color><color=white>]</color> 판정만 허용됩니다.");
            StringDic.Add("antiAliasing", "화면에서 색깔 차이가 심한 곳들 위주로 주변 픽셀과 비슷한 색깔의 픽셀을 추가해 계단 현상을 방지합니다.");
        }
    }


}
