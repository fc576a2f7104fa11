/*
 * Seven members numbered 0 to 6; the trailing comma adds no member.
 */
using UnityEngine;

public enum WWWAPIFriends {
    getFriends,
    addFriend,
    confirmFriend,
    cancelInvitation,
    removeFriend,
    helpCall,
    sendMessage,
}
