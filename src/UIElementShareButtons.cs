using System;
using Drarelin;
using UnityEngine.UI;

/// <summary>
/// Facebook and Twitter share buttons for shareData; a click reports the platform to onShare.
/// </summary>
public class UIElementShareButtons : UIElementBase {
    public Button facebook;
    public Button twitter;
    public ShareData shareData;
    public Action<SharePlatform, ShareData> onShare;

    public override void Awake() {
        base.Awake();
        if (facebook != null) facebook.onClick.AddListener(() => Share(SharePlatform.FACEBOOK));
        if (twitter != null) twitter.onClick.AddListener(() => Share(SharePlatform.TWITTER));
    }

    void Share(SharePlatform platform) {
        if (onShare != null) onShare(platform, shareData);
    }

    public override void Destroy() {
        if (facebook != null) facebook.onClick.RemoveAllListeners();
        if (twitter != null) twitter.onClick.RemoveAllListeners();
        base.Destroy();
    }
}
