/*
 * Starts a conversation by id and completes when ConversationManager reports that the same id has
 * finished.
 */
using UnityEngine;

public class ConversationGuildAction : TaskAction {

	private int _conversationId;
	private bool _isRegistEvent;
	
	public ConversationGuildAction () {}

	public ConversationGuildAction (int conversationId)
	{
		_conversationId = conversationId;
	}

	public int ConversationId
	{
		get { return _conversationId; }
		set { _conversationId = value; }
	}
	
	protected override void OnEnable ()
	{
		ConversationManager conversationMgr = ConversationManager.Instance;

		if(conversationMgr != null)
		{
			// The handler is attached before starting, so a finish raised during StartConversation
			// still reaches it. If the start fails, the handler is removed again and
			// _isRegistEvent stays false.
			conversationMgr.OnConversationFinishedEvent += OnConversationFinish;
			if(conversationMgr.StartConversation(_conversationId))
			{
				_isRegistEvent = true;
			}
			else
			{
				conversationMgr.OnConversationFinishedEvent -= OnConversationFinish;
			}
		}
	}
	
	void OnConversationFinish(int id)
	{
	    // Finish events for other conversations are ignored.
	    if(_conversationId == id)
		{
			IsSuccess = true;
		}
	}
	
	protected override void OnDisable ()
	{
		if(_isRegistEvent)
		{
			ConversationManager conversationMgr = ConversationManager.Instance;
			if(conversationMgr != null)
			{
				ConversationManager.Instance.OnConversationFinishedEvent -= OnConversationFinish;
			}
			
			_isRegistEvent = false;
		}

	}

}
