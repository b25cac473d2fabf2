/*
 * Shows the current level, score, best score and level progress bar, refreshing them from GameData
 * and RingManager static events rather than polling. Handlers are attached in Start, which also
 * fills the texts once, and detached in OnDestroy so the static events keep no destroyed
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

using AFramework;
using AFramework.UI;


public class AlwaysOnMenu : UIBehaviour
{
   [SerializeField]
   Text LevelText = null;

   [SerializeField]
   Image LevelProgressBar = null;

   [SerializeField]
   Text CurrentScoreText = null;

   [SerializeField]
   Text BestScoreText = null;
   
    [SerializeField]
    Text PerfectText = null;

   void Awake()
    {
        // The bar stays empty until RingManager reports progress for a loaded level.
        LevelProgressBar.fillAmount = 0.0f;
    }

   void Start()
   {
        PerfectText.gameObject.SetActive(false);

        GameData.EventLevelChanged += UpdateLevel;
        GameData.EventScoreChanged += UpdateScore;
        RingManager.EventLevelProgressUpdated += UpdateLevelProgress;

        UpdateLevel();
        UpdateScore();
   }

   void OnDestroy()
   {
        GameData.EventLevelChanged -= UpdateLevel;
        GameData.EventScoreChanged -= UpdateScore;
        RingManager.EventLevelProgressUpdated -= UpdateLevelProgress;
   }

   void UpdateLevel()
   {
      // For example, level 3 shows "Level 3".
      LevelText.text = "Level " + GameData.instance.CurrentGameLevel;
   }

   void UpdateScore()
   {
      CurrentScoreText.text = GameData.instance.CurrentScore.ToString();
      BestScoreText.text = "Best: " + GameData.instance.BestScore;
   }

   public bool BestScoreVisibility
   {
      get
      {
         return BestScoreText.gameObject.activeSelf;
      }
      set
      {
         BestScoreText.gameObject.SetActive(value);
      }
   }

    void UpdateLevelProgress(float progress)
    {
        // Progress comes from RingManager.CurrentProgress, which runs from 0 to 1, so it maps
        // directly onto the fill.
        LevelProgressBar.fillAmount = progress;
    }
}
