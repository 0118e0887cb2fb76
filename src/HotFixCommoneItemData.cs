/*
 * Empty UI class deriving from HotFixUIBase that adds no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HotFix
{
    public class HotFixCommoneItemData : HotFixUIBase
    {
        public HotFixCommoneItemData()
        {
        }
    }
}
