/*
 * Holds the currently selected placement object in one lazily created instance, so list slots and
 * locations can hand a selection to each other. After a drag on the location panel, it makes the
 * centred group the current one.
 */
using UnityEngine;

namespace ETM_PLACEMENT
{
    public class ClickManager
    {
        public enum SELECT_TYPE
        {
            /// <summary>
            /// 리스트에서 준비한 용병
            /// </summary>
            AVATAR_IN_LIST,

            /// <summary>
            /// 배치된 용병
            /// </summary>
            AVATAR_IN_LOCATION,

            BLOCK,

            /// <summary>
            /// 슬롯 에딧을 위한 용
            /// </summary>
            FAKE,
        }

        static private ClickManager _this = null;

        private ISelectable _current;
        private BattlePlacement _main;

        private ClickManager()
        {

        }

        static public ClickManager Instance()
        {
            if (_this == null)
                _this = new ClickManager();
            return _this;
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void Format()
        {
            _current = null;
        }

        public ISelectable GetCurrent()
        {
            return _current;
        }

        public void SetSelector(ISelectable sel, bool closeCurrentSel)
        {
            // When closeCurrentSel is true, the previous selection gets UnSelected before it is
            // replaced. When it is false, the selection is just overwritten, as
            // LocationManager.SetMers does while replaying saved placements.
            if (closeCurrentSel && _current != null)
                _current.UnSelected();

            _current = sel;
        }

        public void SetMain(BattlePlacement main)
        {
            _main = main;
            // Each call adds another handler to onDragFinished.
            _main.locPanel.onDragFinished += LocPanelDragFinished;
        }

        private void LocPanelDragFinished()
        {
            // Assigning currentGorupIndex runs its setter, which redraws the page and saves the
            // index, but only when the centred group differs from the current one.
            _main.locManager.currentGorupIndex = _main.locCenter.GetCenterChild().GetComponent<LocGroupForm>().groupIndex;
        }
    }
}
