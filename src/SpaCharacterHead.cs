/*
 * Draws one character head for the current spring. If the character is in the current
 * combination's met list, the OneTimeEffect plays and the head is enabled; otherwise the effect
 * stops and the head is disabled. The avatar comes from the SpringCharacter config.
 */
using UnityEngine;

public class SpaCharacterHead : MonoBehaviour {

    public CharacterInfoController head;

    private OneTimeEffect _effect;
    private void Awake() {
        if (head == null && Global.DEBUG) {
            Debug.LogError("SpaCharacterHead component not bind!");
        }
        _effect = GetComponent<OneTimeEffect>();
    }

    /// <summary>
    /// Step01 查组合
    /// </summary>
    public void UpdateHead(int charId, int stageLevel = 0) {
        HotSpringMgr dataMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        HotSpringMgr.SpringCombinationState state = dataMgr.GetSpringCombinationState(dataMgr.CurSpringId);
        // isActive is true when charId is missing from the met list, and head.IsEnabled takes its
        // inverse. The effect changes even when no config is found below.
        bool isActive = !state.Info.GetMeetCharacters().Contains(charId);
        if (isActive) {
            _effect.StopEffect();
        } else {
            _effect.PlayEffect();
        }
        SpringCharacterConfig config = Singleton<ConfigManager>.Instance.SpringCharacter.GetConfigById(charId);
        if (config != null) {
            head.IsEnabled = !isActive;
            head.SetCharacterManually(config.Avatar, 0, 0, 0, 0, 0, 0, 0);
        } else if (Global.DEBUG) {
            Debug.LogWarning(string.Format("can't find springCharacterConfig:{0}", charId));
        }
    }
}
