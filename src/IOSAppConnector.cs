/*
 * Keeps its GameObject alive across scene loads and, once Init is called, listens to the
 * GameManager start event, removing that subscription when destroyed.
 */
using UnityEngine;

public class IOSAppConnector : MonoBehaviour
{
    void Awake()
    {
        // 在这里添加自己不想被销毁的对象.这样可以确保该对象和它的所有子对象不会被销毁。
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
    }

	void OnDestroy()
    {
       GameManager gameManager = Singleton<GameManager>.Instance;
       if (gameManager != null)
       {
           gameManager.GameStartEvent -= OnGameStart;
       }
    }

    private void OnGameStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }
}
