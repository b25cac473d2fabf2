using UnityEngine;
using UnityEngine.UI;
using System;
using AFramework;

/// <summary>
/// Popup that tells of a new bullet. Closing it runs the callback it was opened with.
/// </summary>
public class PopupUI : SingletonUI<PopupUI>
{
    [SerializeField]
    GameObject _Panel;

    [SerializeField]
    Text _MessageText;

    [SerializeField]
    Image _BulletImage;

    Action mOnClose;

    void Awake()
    {
        _Panel.SetActive(false);
    }

    public static void OpenUnlockPopup(string message, int bulletId, Action onClose)
    {
        instance.Open(message, GlobalInfo.instance._BulletConfigData.Data[bulletId].BulletSprite, onClose);
    }

    void Open(string message, Sprite sprite, Action onClose)
    {
        _MessageText.text = message;
        _BulletImage.sprite = sprite;
        mOnClose = onClose;
        _Panel.SetActive(true);
    }

    public void OnCloseClick()
    {
        _Panel.SetActive(false);
        Action callback = mOnClose;
        mOnClose = null;
        if (callback != null)
            callback();
    }
}
