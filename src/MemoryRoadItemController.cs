/*
 * Draws one stage button on the memory road from its id relative to MemoryRoadMgr.CurMemoryRoadId.
 * Stages with higher ids are locked, the equal id is the only clickable one, and lower ids get
 * completion marks. Boss art shows only for boss stages that are not locked.
 */
using UnityEngine;

public class MemoryRoadItemController:MonoBehaviour {
    public UILabel labelName;
    public UILabel labelNum;
    public CharacterInfoController boss;
    public GameObject unComplete;
    public GameObject completed;
    public GameObject completedX;
    public GameObject lockImg;

    private UIButton _levelBtn;
    private int _id;
    public int Id{
        get{return _id;}
    }

    private void Awake(){
        if (labelName == null || labelNum == null || boss == null || unComplete == null || completed == null || lockImg == null){
            if(Global.DEBUG){
                Debug.LogError("MemoryRoadItemController component not bind!");
            }
        }
        // Needs a UIButton on the same object, because UpdateItem toggles it.
        _levelBtn = GetComponent<UIButton>();
        EventDelegate.Add(_levelBtn.onClick, OnSelectLevel);
    }

    public void UpdateItem(int id){
        _id = id;
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        int curMemoryRoadId = memoryRoadMgr.CurMemoryRoadId;
        // These three flags are mutually exclusive, so exactly one is true for any id.
        bool before = id > curMemoryRoadId;
        bool going = id == memoryRoadMgr.CurMemoryRoadId;
        bool after = id < memoryRoadMgr.CurMemoryRoadId;
        _levelBtn.isEnabled = going;
        _levelBtn.disabledColor = Color.gray;
        MemoryRoadStageConfig stageConfig = MemoryRoadMgr.GetMemoryRoadStageConfig(id);
        bool isBoss = stageConfig.IsBoss == 1;
        // A boss is drawn for the current and passed stages, but stays interactive only on the
        // current one.
        if (isBoss && !before) {
            boss.gameObject.SetActive(true);
            boss.IsEnabled = going;
            boss.SetCharacter(stageConfig.EnemyId, 0, 0, 0);
        }else{
            boss.gameObject.SetActive(false);
        }
        labelName.text = LanUtil.GetLanStr(stageConfig.LevelName);
        completedX.SetActive(after);
        completed.SetActive(after && !isBoss);
        unComplete.SetActive(before || (going && !isBoss));
        lockImg.SetActive(before);
        labelNum.gameObject.SetActive(!before && !isBoss);
        // Shows only the last digit, e.g. id 23 shows "3".
        labelNum.text = (_id % 10).ToString();
    }

    private void OnSelectLevel(){
        // If preparing fails, the buy-times prompt opens with showPromoteVip false, so no VIP
        // message appears.
        if(!GameManager.Instance.MemoryRoadMgr.PrepareMemoryRoad()){
            MemoryRoadPanel.AddMemoryRoadTimes(false);
        }
    }
}
