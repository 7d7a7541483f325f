/*
 * Attaches a pooled head-title HUD to this object. SetCharacter takes it from the main-scene HUD
 * root, and SetCharacterEx takes it from the battle HUD root and always uses the Enemy camp. A
 * title is taken once and reused on later calls. It is handed back to the HUD root of the current
 * binder type when the component is disabled.
 */
using UnityEngine;

public class PlayerBinder : MonoBehaviour {
	public enum BinderType {
		MainScene,
		BattleScene,
	}

	/// <summary>
	/// Offset from this transform where the title follows. It is drawn as a blue sphere when the
	/// object is selected.
	/// </summary>
	public Vector3 tittleOffset;
	public int characterId;

	private GameObject _tittle;
	private HeadPanel _headPanel;
	/// <summary>
	/// Decides which HUD root the title is returned to on release.
	/// </summary>
	private BinderType _binderType;

	public void SetCharacter(Camp type, int depth, long playerId = 0, CharacterSyncInfo character = null) {
		BindPlayerHud(type, BinderType.MainScene, playerId, character, depth);
	}

	public void SetCharacterEx(int depth, long playerId = 0, CharacterSyncInfo character = null) {
		BindPlayerHud(Camp.Enemy, BinderType.BattleScene, playerId, character, depth);
	}

	void OnDisable() {
		ReleasePlayerHud();
	}

	void ReleasePlayerHud() {
		if (_tittle != null) {
			// Stops following before the title goes back to the pool.
			_headPanel.ReleaseFollowTarget();
			if (_binderType == BinderType.MainScene) {
				var mainSceneHUD = SceneSingleton<MainSceneHUDRoot>.Instance;
				if (mainSceneHUD != null) {
					mainSceneHUD.ReleasePlayerTittle(_tittle);
				}
			} else {
				var battleSceneHUD = SceneSingleton<BattleSceneHUDRoot>.Instance;
				if (battleSceneHUD != null) {
					battleSceneHUD.ReleasePlayerTittle(_tittle);
				}
			}
			// Cleared so that a later bind fetches a fresh title.
			_tittle = null;
			_headPanel = null;
		}
	}

	void BindPlayerHud(Camp type, BinderType binderType, long playerId, CharacterSyncInfo character, int depth) {
		_binderType = binderType;
		// An existing title is reused and only updated with the new info.
		if (_tittle == null) {
			if (_binderType == BinderType.MainScene) {
				var mainSceneHUD = SceneSingleton<MainSceneHUDRoot>.Instance;
				if (mainSceneHUD != null) {
					_tittle = mainSceneHUD.GetPlayerTittle();
				}

				if (_tittle != null) {
					_headPanel = _tittle.GetComponent<PlayerHeadPanel>();
				}

			} else {
				var battleHUD = SceneSingleton<BattleSceneHUDRoot>.Instance;
				if (battleHUD != null) {
					_tittle = battleHUD.GetPlayerTittle();
				}

				if (_tittle != null) {
					_headPanel = _tittle.GetComponent<BattlePlayerHeadPanel>();
				}
			}

			if (_tittle == null) {
				if (Global.DEBUG) {
					Debug.LogWarning("player tittle is null!");
				}
				// With no HUD root or no free title, nothing is bound; only the debug warning
				// shows.
				return;
			}
		}

		// characterId is this component's own field, passed alongside the optional sync info.
		_headPanel.SetPlayerInfo(type, playerId, character, characterId, transform, tittleOffset, depth);
	}

	#region DEBUG

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position + tittleOffset, 0.1f);
	}

	#endregion
}
