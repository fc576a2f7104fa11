using Drarelin;
using Facebook.Unity;
using TwitterKit.Unity;
using UnityEngine.UI;

/// <summary>
/// Facebook and Twitter share buttons: a click posts shareData (its share message, else its
/// message) on that platform and counts the share in the analytics.
/// </summary>
public class UIElementShareButtons : UIElementBase {
    public Button facebook;
    public Button twitter;
    public ShareData shareData;

    public override void Awake() {
        base.Awake();
        if (facebook != null) facebook.onClick.AddListener(() => Share(SharePlatform.FACEBOOK));
        if (twitter != null) twitter.onClick.AddListener(() => Share(SharePlatform.TWITTER));
    }

    void Share(SharePlatform platform) {
        if (shareData == null) return;
        string text = string.IsNullOrEmpty(shareData.messageShare) ? shareData.message : shareData.messageShare;
        if (platform == SharePlatform.FACEBOOK) {
            FB.ShareLink(null, shareData.title, text);
        } else {
            Twitter.Compose(null, null, text);
        }
        GameController.instance.analytics.QueueEvent(EVENT_CATEGORY.General,
            platform == SharePlatform.FACEBOOK ? EVENT_TYPE.ShareFacebook : EVENT_TYPE.ShareTwitter, shareData.objectID);
    }

    public override void Destroy() {
        if (facebook != null) facebook.onClick.RemoveAllListeners();
        if (twitter != null) twitter.onClick.RemoveAllListeners();
        base.Destroy();
    }
}
