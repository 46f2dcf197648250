/*
 * Draws one row of the achievement list. SetData fills the row from an achievement record and the
 * player's counters, decides whether the goal is met, and reports completed or claimable
 * achievements to the social platform. OnClickRecieve sends the claim request, and ResultComplete
 * marks the record complete, adds any reward item and hands control back to the owning Achieve
 * screen so a claim-all run can go on. While the list scrolls, LateUpdate hides the row's widgets
 * whenever the row is outside the panel's clip area.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace ETM_ACHIEVE {
    public class AchieveSlot : MonoBehaviour {
        private UIDragPanelContents _dragPanelContents;
        public UISprite _iconAchieve;
        public UISprite clearMark;
        public GameObject clearMark2;
        public UILabel txtName;
        public UILabel txtDesc;
        public UISlider gagePer;
        public UILabel txtPer;
        public UISprite itemIcon;
        public UILabel itemEa;
        public UISprite btnRecieve;
        public UISprite bg;
        [HideInInspector]
        public Achieve main;

        private bool _isCanComplete;
        public bool isCanComplete {
            get {
                return _isCanComplete;
            }
        }

        private DataFormAchieve _data;
        public DataFormAchieve data {
            get {
                return _data;
            }
        }

        private void Awake() {
            _dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(gameObject);
        }


        public void SetData(DataFormAchieve data, AchieveManager mgr) {
            _data = data;
            // Null data only clears the record and leaves the widgets as they are; the list screen
            // hides such slots.
            if (_data == null) { return; }

            FaceLoader.Instance.SetAchieve(_iconAchieve);
            FaceLoader.Instance.SetIcon(itemIcon, GameData.Instance.mItems.Get(data.itemInfoNo).icon);
            txtName.text = data.name;
            txtDesc.text = data.desc;
            _iconAchieve.spriteName = data.icon;
            itemIcon.spriteName = GameData.Instance.mItems.Get(data.itemInfoNo).icon;
            itemIcon.MakePixelPerfect();
            itemEa.text = data.itemCnt.ToString();

            int need = DataAchieve.GetNeedCnt(_data);
            int cur;

            // For login types 10001 and 10004, a completed record reports 100% progress. On iPhone
            // it uses the trimmed gc_code, only when signed in and the code is not empty. On other
            // platforms it uses the entry at infoNo - 1 in MetaData._ACHIEVE_LIST, so infoNo 1
            // uses index 0.
            if (_data.isComplete) {
                MakeCompleteVisual();
                if (GameInfo.Instance.mUserInfo.login_type == 10001 || GameInfo.Instance.mUserInfo.login_type == 10004) {
                    if (Application.platform == RuntimePlatform.IPhonePlayer) {


                        if (UnityEngine.Social.localUser.authenticated) {


                            string gpgsCode = _data.gc_code.Trim();

                            if (!string.IsNullOrEmpty(gpgsCode)) {
                                UnityEngine.Social.ReportProgress(gpgsCode, 100.0f, (bool success) => {
                                    Debug.Log("MetaData._ACHIEVE_LIST[index] :" + success);

                                });
                            }



                        }
                        else {
                            Debug.Log("User not authenticated");
                        }


                    }
                    else {



                        int index = data.infoNo - 1;

                        if (index >= 0 && MetaData._ACHIEVE_LIST.Length > index) {
                            // No report is sent when running in the editor.
                            if (!Application.isEditor) {
                                UnityEngine.Social.ReportProgress(MetaData._ACHIEVE_LIST[index], 100.0f, (bool success) => {

                                });
                            }
                        }
                        else {
                            Debug.LogWarning("Check MetaData._ACHIEVE_LIST. Array index is out of range");
                        }
                    }//android

                }
            }
            else {
                _dragPanelContents.SetActive(clearMark2, false);
                // Claimable means the counters meet the goal but the reward has not been taken;
                // the gauge is then shown full and the row is tinted green.
                _isCanComplete = DataAchieve.IsCanComplete(_data, mgr);
                if (_isCanComplete) {
                    btnRecieve.spriteName = "btn_accept_up";
                    clearMark.spriteName = "new_label";
                    _dragPanelContents.SetActive(clearMark, true);
                    cur = need;
                    bg.color = new Color(0.7f, 1f, 0.4f);



                    // A claimable row is reported to the platform as done, in the same way as a
                    // completed one.
                    int index = data.infoNo - 1;

                    if (GameInfo.Instance.mUserInfo.login_type == 10001 || GameInfo.Instance.mUserInfo.login_type == 10004) {
                        Debug.Log("etc if ==?");
                        if (Application.platform == RuntimePlatform.IPhonePlayer) {
                            if (UnityEngine.Social.localUser.authenticated) {


                                string gpgsCode = _data.gc_code.Trim();

                                if (!string.IsNullOrEmpty(gpgsCode)) {
                                    UnityEngine.Social.ReportProgress(gpgsCode, 100.0f, (bool success) => {
                                        Debug.Log("MetaData._ACHIEVE_LIST[index] :" + success);

                                    });
                                }




                            }
                            else {
                                Debug.Log("User not authenticated");
                            }
                        }
                        else {
                            if (!Application.isEditor && index >= 0 && MetaData._ACHIEVE_LIST.Length > index) {
                                UnityEngine.Social.ReportProgress(MetaData._ACHIEVE_LIST[index], 100.0f, (bool success) => {

                                });
                            }
                        }//android


                    }
                }
                else {
                    btnRecieve.spriteName = "btn_accept_dis";
                    if (data.eventType == (int)EventType.EVENT) {
                        _dragPanelContents.SetActive(clearMark, true);
                        clearMark.spriteName = "event_label";
                    }
                    else {
                        _dragPanelContents.SetActive(clearMark, false);
                    }
                    // Otherwise the gauge shows real progress; for example 3 of 10 gives 0.3 and
                    // "3/10".
                    cur = DataAchieve.GetCompleteCnt(_data, mgr);
                    bg.color = Color.white;
                }
                gagePer.sliderValue = ((float)cur / (float)need);
                txtPer.text = cur + "/" + need;


            }
        }

        /// <summary>
        /// Shows the cleared state: a full gauge, "need/need" and a disabled button.
        /// </summary>
        private void MakeCompleteVisual() {
            _dragPanelContents.SetActive(clearMark2, true);
            bg.color = Color.white;
            _dragPanelContents.SetActive(clearMark, true);
            clearMark.spriteName = "clear_label";
            btnRecieve.spriteName = "btn_accept_dis";
            int need = DataAchieve.GetNeedCnt(_data);
            gagePer.sliderValue = 1.0f;
            txtPer.text = need + "/" + need;
        }
        public void OnClickRecieve(GameObject go) {
            // Completed rows, and rows not yet claimable, show a message instead of sending a
            // request.
            if (_data.isComplete) {
                Popup.Show(DataString.Get("ACHIEVE_ALREADY_DONE"));
                return;
            }
            if (!_isCanComplete) {
                Popup.Show(DataString.Get("ACHIEVE_NO_CMPT"));
                return;
            }

            // Request 8020 claims the reward for this achievement number; ResultComplete is found
            // on this object by name.
            JsonWriter writer = NetUtil.GetDefaultJsonWriter(8020);
            writer.WritePropertyName("achieve_info_no");
            writer.Write(_data.infoNo);
            writer.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultComplete", "ShowMessageRetryIgnore", true);
        }

        private void ResultComplete(Result res) {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            Debug.Log("ResultComplete[" + status + "]");
            // On failure CompleteRecieve is not called, so a claim-all run goes no further.
            if (status != 200) {
                if (NetErrorManager.CheckCommonError(status)) { return; }
                Popup.Show(DataString.Get("NET_ERROR") + " ResultComplete  " + status);
                return;
            }

            // The record is marked complete here, so the rebuilt list and later checks see it
            // without a reload.
            _isCanComplete = false;
            _data.isComplete = true;

            // With a reward item, the chain goes on only when the item popup's OK is pressed;
            // without one it goes on at once.
            if (((IDictionary)res.output["data"]).Contains("item")) {
                int userItemNo = (int)res.output["data"]["item"]["item_no"];
                int userItemInfoNo = (int)res.output["data"]["item"]["item_info_no"];
                int cnt = (int)res.output["data"]["item"]["add_cnt"];
                ItemInfo item = new ItemInfo(userItemNo, userItemInfoNo);
                item.mCount = cnt;

                GameInfo.Instance.mUserInfo.AddItem(item);
                Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", cnt), item.mForm.icon).clickOk = main.CompleteRecieve;
            }
            else {
                main.CompleteRecieve();
            }
            MakeCompleteVisual();
        }

        private void OnClickItem(GameObject go) {
            PopupItemInfo.Show(GameData.Instance.mItems.Get(_data.itemInfoNo));
        }

        private UIPanel uiPanel;
        private Transform uiPanelTransform;
        private Collider cachedCollider;
        private GameObject entryGo;

        /// <summary>
        /// Caches the parent panel, its transform and this row's collider for the visibility test
        /// run every frame, plus the optional "entryGo" child.
        /// </summary>
        void Start() {
            uiPanel = transform.parent.GetComponent<UIPanel>();
            uiPanelTransform = uiPanel.transform;
            cachedCollider = collider;

            Transform entry = transform.FindChild("entryGo");
            if (entry != null) {
                entryGo = entry.gameObject;
            }
        }

        void LateUpdate() {
            Bounds itemBounds = cachedCollider.bounds;
            Vector3 corner1 = uiPanelTransform.InverseTransformPoint(itemBounds.min);
            Vector3 corner2 = uiPanelTransform.InverseTransformPoint(itemBounds.max);
            // clipRange is read as centre y and height w, so y 0 and w 400 give a range from -200
            // to 200; the row counts as visible while its bounds overlap that range.
            float panelTop = uiPanel.clipRange.y - (uiPanel.clipRange.w / 2f);
            float panelBottom = panelTop + uiPanel.clipRange.w;

            if ((panelTop < corner2.y) && (panelBottom > corner1.y)) {
                // txtName's active state stands for the whole row, so widgets are switched only
                // when visibility changes.
                if (txtName.gameObject.activeSelf == false) {
                    SetChildrenActive(true);
                }
            }
            else {
                if (txtName.gameObject.activeSelf) {
                    SetChildrenActive(false);
                }
            }
        }

        /// <summary>
        /// Rows with an "entryGo" child switch only that child and the name; other rows switch each
        /// widget one by one.
        /// </summary>
        private void SetChildrenActive(bool active) {
            if (entryGo == null) {
                gagePer.gameObject.SetActive(active);
                _dragPanelContents.SetActive(_iconAchieve, active);
                _dragPanelContents.SetActive(txtName, active);
                _dragPanelContents.SetActive(txtDesc, active);
                _dragPanelContents.SetActive(txtPer, active);
                _dragPanelContents.SetActive(itemIcon, active);
                _dragPanelContents.SetActive(itemEa, active);
                _dragPanelContents.SetActive(btnRecieve, active);
            }
            else {
                _dragPanelContents.SetActive(entryGo, active);
                _dragPanelContents.SetActive(txtName, active);
            }
        }
    }
}
