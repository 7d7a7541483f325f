/*
 * Lists the support skill cards of one side's fighters when the panel opens. The open parameter is
 * a Camp: Player selects the prepare manager's self group, and any other camp selects its enemy
 * group. Cards come from a pool that starts with the template. Missing cards are cloned from it,
 * surplus cards are hidden, and then the grid is repositioned.
 */
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(OpenClosePanel))]
public class CharacterSupportSkillPanel : MonoBehaviour
{
    public UIGrid characterGrid;
    public CharacterSupportSkillItem template;
   private OpenClosePanel _openClosePanel;    
    //用于处理，面板中列表显示的预置.      
    private List<CharacterSupportSkillItem> _characterList = new List<CharacterSupportSkillItem>();


    void Awake()
    {
        if (characterGrid == null || template == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterSoulSkillPanel component bot bind!");
            }
        }
        // The template is slot 0 of the pool, so the first fighter reuses it instead of a clone.
        _characterList.Add(template);
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void OnOpenStart(object param)   
    {
        BattlePrepareMgr prepareMgr = Singleton<GameManager>.Instance.BattlePrepareMgr;
        // The open parameter must be a boxed Camp, since this cast throws for any other type.
        Camp camp = (Camp)param; 
        FighterGroup fighterGroup = (camp == Camp.Player) ? prepareMgr.SelfGroup : prepareMgr.EnemyGroup;      
        SetCharacter(fighterGroup);
    }

    private void SetCharacter(FighterGroup fighterGroup)
    {
        if (fighterGroup == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid FighterGroup List!");
            }
            return;
        }
        List<FighterMin> fighterList = fighterGroup.FighterList;

        for( int i = 0; i < fighterList.Count; ++i)
        {
            FighterMin info = fighterList[i];
            CharacterSupportSkillItem item;

            // When a clone is needed, i always equals the pool size, because clones are appended
            // in order.
            if (i < _characterList.Count)
            {
                item = _characterList[i] ;
            }
            else
            {
                Transform trans = template.transform;
                item = GameObject.Instantiate(template, trans.position, trans.rotation) as CharacterSupportSkillItem;
                item.transform.parent = trans.parent;
                item.transform.localScale = trans.localScale;
                _characterList.Add(item);
            }
            
            // Every card gets the group level, not a per-fighter level.
            item.SetCharacter(info, fighterGroup.GroupLevel);	
			item.gameObject.SetActive(true);
        }
        // Cards beyond the fighter count stay in the pool, hidden, for later opens.
        for (int i = fighterList.Count; i < _characterList.Count; i++)
        {
            _characterList[i].gameObject.SetActive(false);
        }
        characterGrid.Reposition();
    }
}
