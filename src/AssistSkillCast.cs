/*
 * Connects the assist skill icons to the bound actor. A click on any icon becomes a CastSkill call
 * on the actor's controller, and each skill the attacker casts locks the icon holding that skill
 * id. SetActor rebinds the actor and refreshes the icons from the assist manager's selected ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssistSkillCast : MonoBehaviour
{
    public List<AssistItemIcon> assistSkillList;

    private ActorAttackState _attacker;
    private ActorController _controller;

    void Awake()
    {
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            assistSkillList[i].CastSkillEvent += CastAssistSkill;
        }
    }

    private void OnDestroy()
    {
        if (_attacker != null)
        {
            _attacker.OnCastSkillEvent -= OnCastSkill;
        }
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            assistSkillList[i].CastSkillEvent -= CastAssistSkill;
        }
    }

    public void SetActor(ActorAttackState attacker)
    {
        // The old attacker is unsubscribed first so that a rebind never leaves two subscriptions.
        // Passing null only unbinds.
        if (_attacker != null)
        {
            _attacker.OnCastSkillEvent -= OnCastSkill;
            _attacker = null;
            _controller = null;
        }
        if (attacker == null)
        {
            return;
        }
        _attacker = attacker;
        _controller = _attacker.Actor.Controller;
        _attacker.OnCastSkillEvent += OnCastSkill;

        UpdateAssistSkillList();
    }

    private void OnCastSkill(int id)
    {
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            AssistItemIcon iem = assistSkillList[i];
            if (iem.SkillId == id)
            {
                iem.OnCastSkill();
                // Only the first icon with a matching id is locked.
                break;
            }
        }
    }

    private void CastAssistSkill(int skillId)
    {
        // Clicks made before SetActor, or after unbinding, are dropped.
        if (_controller == null)
        {
            return;
        }
        _controller.CastSkill(skillId);
    }

    private void UpdateAssistSkillList()
    {
        if (assistSkillList == null || assistSkillList.Count == 0)
        {
            return;
        }

        AssistSkillMgr assistMgr = Singleton<GameManager>.Instance.Assist;
        for (int i = 0; i < assistSkillList.Count; i++)
        {
            // Icons beyond the selected ids are hidden: with 3 icons and 2 ids, icons 0 and 1 get
            // the ids and icon 2 is hidden.
            if (i > assistMgr.SelectedIds.Count - 1)
            {
                assistSkillList[i].gameObject.SetActive(false);
            }
            else
            {
                assistSkillList[i].gameObject.SetActive(true);
                assistSkillList[i].UpdateSkill(assistMgr.SelectedIds[i]);
            }
        }
    }
}
