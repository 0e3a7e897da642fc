/*
 * Carries a user list and optional chat activity together; the chat activity is null when the
 * constructor omits it.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using static CryptoDLL;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public struct UserUpdateData
    {
        public IList<INetUser> userList;
        public ChatActivity chatActivity;

        public UserUpdateData(IList<INetUser> user_list, ChatActivity chat_activity = null)
        {
            userList = user_list;
            chatActivity = chat_activity;

        }
    }
}
