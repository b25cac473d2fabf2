using UnityEngine;
using System;
using AFramework;
using AFramework.UI;

/// <summary>
/// Menu shown while the game is paused. Its Play button resumes the game with a new ball.
/// </summary>
public class MainMenu : UIBehaviour
{
    public static Action<bool> EventPlay;

    public void OnPlayClick()
    {
        ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.BUTTONCLICK);
        if (EventPlay != null)
            EventPlay(true);
    }
}
