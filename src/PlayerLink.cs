/*
 * ChatLink gives each link a numeric type and serializes the whole object with the chat manager's
 * JSON settings, removing newline characters from the result; subclasses decide what Link does.
 * PlayerLink hands itself to the chat manager's player selection unless the name is the main
 * player's own. JoinGangLink offers to apply to a gang when the player has none. VoiceMsg is a
 * plain holder for a voice URL, text and length.
 */
using System;


    public class VoiceMsg
    {
        public string url;
        public string text;
        public int second;
    }

    public abstract class ChatLink
    {
        protected int _type;

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public abstract void Link();

        public string GetJsonStr()
        {
            string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None, Singleton<GameManager>.Instance.ChatMgr.ChatJsonSetting);
            jsonStr = jsonStr.Replace("\n", string.Empty);
            return jsonStr;
        }
    }

    public class PlayerLink : ChatLink
    {
        private long _playerId;
        private string _playerName;

        public string PlayerName
        {
            get { return _playerName; }
            set { _playerName = value; }
        }

        public long PlayerId
        {
            get { return _playerId; }
            set { _playerId = value; }
        }

        /// <summary>
        /// Leaves the type at 0; only the other constructor or the Type setter sets it.
        /// </summary>
        public PlayerLink()
        {
        }

        public PlayerLink(long playerId, string playerName)
        {
            _type = (int)LinkType.Player;
            _playerName = playerName;
            _playerId = playerId;
        }

        public override void Link()
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            // Compares names rather than ids to skip the player's own link.
            if (gameMgr.MainPlayer.PlayerInfo.PlayerName != _playerName)
            {
                gameMgr.ChatMgr.SelectPlayerLink(this);
            }
        }
    }

    public class JoinGangLink : ChatLink
    {
        private long _gangId; 
        private string _gangName;

        public long GangId
        {
            get { return _gangId; }
            set { _gangId = value; }
        }

        public string GangName
        {
            get { return _gangName; }
            set { _gangName = value; }
        }

        public JoinGangLink()
        {
        }

        public JoinGangLink(long gangId, string gangName)
        {
            _type = (int)LinkType.JoinGang;
            _gangId = gangId;
            _gangName = gangName;
        }

        public override void Link()
        {
            // When the player already has a gang the link does nothing; otherwise the yes/no panel
            // calls ApplyJoinGang with the choice.
            if (!Singleton<GameManager>.Instance.GangMgr.HasGang)
            {
                string content = string.Format(LanUtil.GetLanStr(5015), _gangName);
                Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(content, ApplyJoinGang);
            }
        }

        private void ApplyJoinGang(bool yesOrNo)
        {
            if (yesOrNo)
            {
                Singleton<GameManager>.Instance.GangMgr.GangJoinMgr.ApplyJoinGang(_gangId);
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(5016), null);
            }
        }
    }
