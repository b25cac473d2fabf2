using UnityEngine;
using System;
using AFramework;
using AFramework.UI;

/// <summary>
/// Menu shown while playing: the pause button, and the revive choice after a miss.
/// </summary>
public class IngameMenu : UIBehaviour
{
    public static Action EventPause;
    public static Action EventNotReborn;
    public static Action EventChooseReborn;

    [SerializeField]
    GameObject _RebornPanel;

    public bool IsAskingReborn
    {
        get { return _RebornPanel.activeSelf; }
    }

    void Awake()
    {
        _RebornPanel.SetActive(false);
    }

    public void AskReborn()
    {
        _RebornPanel.SetActive(true);
    }

    public void OnPauseClick()
    {
        ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
        if (EventPause != null)
            EventPause();
    }

    /// <summary>
    /// Plays the rewarded video: a full view revives, anything else counts as declining.
    /// </summary>
    public void OnRebornClick()
    {
        _RebornPanel.SetActive(false);
        SingletonMono<AdsManager>.instance.ShowVideo((AdsManager.AdsVideoEndError result) =>
        {
            if (result == AdsManager.AdsVideoEndError.None)
            {
                SingletonMono<AdsManager>.instance.OnAdsViewed();
                if (EventChooseReborn != null)
                    EventChooseReborn();
            }
            else if (EventNotReborn != null)
            {
                EventNotReborn();
            }
        });
    }

    public void OnSkipClick()
    {
        _RebornPanel.SetActive(false);
        if (EventNotReborn != null)
            EventNotReborn();
    }
}
