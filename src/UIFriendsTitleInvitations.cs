/*
 * Holds inspector references only: a title text, a button, an item prefab and an arrow image with
 * right and down sprites.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIFriendsTitleInvitations : UIElementBase
{
    public TextMeshProUGUI titleText;
    public Image arrow;
    public Button btn;
    public Sprite spriteArrowRight;
    public Sprite spriteArrowDown;
    public RectTransform friendItemPrefab;
}
