/*
 * Plays a win tween when the boss starts dying and a lose tween when the player starts dying. The
 * boss can come from the inspector, which Start hooks, or be assigned once through the Boss
 * setter. The player is found by the Player tag in Start. RestartLevel waits until EffectManager
 * no longer reports a special effect, then reloads the level.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour 
{
    public ActorBasicState boss;
    private ActorBasicState _player;

	public UIPlayTween win;
	public UIPlayTween lose;

    public ActorBasicState Boss
    {
        set 
        {
            // Only the first non-null boss is accepted; later assignments are ignored.
            if(boss != null)
            {
                return;
            }
            boss = value;
            if(boss != null)
            {
                boss.OnDyingEvent += OnBossDying;
            }            
        }
    }

	void Start()
	{
		if(boss != null)
		{
			boss.OnDyingEvent += OnBossDying;
		}

		GameObject playerObj = GameObject.FindWithTag("Player");
		if(playerObj != null)
		{
			_player = playerObj.GetComponent<ActorBasicState>();
			_player.OnDyingEvent += OnPlayerDying;
		}
	}	
	
	void OnDestroy()
	{
		if(boss != null)
		{
			boss.OnDyingEvent -= OnBossDying;
		}
		
		if(_player != null)
		{
			_player.OnDyingEvent -= OnPlayerDying;
		}
	}
	
	void OnPlayerDying(ActorBasicState actor)
	{
		if(lose != null) lose.Play(true);
	}

	void OnBossDying(ActorBasicState actor)
	{
        if (win != null) win.Play(true);
	}

    #region 重新挑战

    public void RestartLevel()
    {
        StartCoroutine(RestartCoroutine());
    }
    
    IEnumerator RestartCoroutine()
    {
        EffectManager effectManager = Singleton<EffectManager>.Instance;
        // Checked once per frame until the special effect ends.
        while(effectManager.IsSpecialEffect)
        {
            yield return null;
        }

        Singleton<LevelLoader>.Instance.ReloadLevel();
    }
    #endregion
    
}
