using UnityEngine;

namespace ZALLEREX
{
    /// <summary>
    /// Boost box. 속도표시줄 박스 . 몇턴에 행동하는지를 알려준다.
    /// </summary>
    public class BoostBox : MonoBehaviour
    {
        public UISprite mark;
        public UILabel txt;
    }
}
