/*
 * Holds one wrapped row of two memory road stage buttons and answers which of them carries a given
 * stage id. MemoryRoadPanel fills it by wrap index and searches it when centering the view and
 * placing the arrow.
 */
using UnityEngine;

public class MemoryRoadStage:MonoBehaviour {
    public MemoryRoadItemController item1;
    public MemoryRoadItemController item2;
    public UIWidget stageRoot;

    private void Awake(){
        if (stageRoot == null || item1 == null || item2 == null){
            Debugger.LogError("MemoryRoadStage component not bind!");
        }
    }

    public void Init(int depth, int id1, int id2){
        stageRoot.depth = depth;
        // An id of 0 hides the slot without calling UpdateItem, so that item's Id is left
        // unchanged.
        if(id1 == 0){
            item1.gameObject.SetActive(false);
        }else{
            item1.UpdateItem(id1);
        }

        if(id2 == 0){
            item2.gameObject.SetActive(false);
        }else{
            item2.UpdateItem(id2);
        }
    }

    public bool IsItemInMe(int id){
        if(item1.Id == id || item2.Id == id){
            return true;
        }
        return false;
    }

    public Transform GetLevelTransform(int id){
        // item1 is checked first, so it wins if both slots share an id.
        if(item1.Id == id){
            return item1.transform;
        }else if(item2.Id == id){
            return item2.transform;
        }
        return null;
    }
}
