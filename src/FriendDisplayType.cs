/*
 * Three members numbered 0 to 2, so INVITED is the default value.
 */
using UnityEngine;

public enum FriendDisplayType
{
    INVITED,
    PENDING_INVITATION,
    FRIEND
}
