/*
 * Holds inspector references only: title and add texts, an add button and an item prefab.
 */
using UnityEngine;
using TMPro;

public class UIFriendsTitleFriends : UIElementBase
{
    public TextMeshProUGUI friendsTitle;
    public TextMeshProUGUI addText;
    public UnityEngine.UI.Button addButton;
    public RectTransform friendItemPrefab;
}
