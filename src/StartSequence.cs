/*
 * Runs the pre-game countdown. Initiate stops the spawner and gameplay and starts the Countdown
 * coroutine. That coroutine lowers the remaining time only while the pause menu is closed and
 * shows it on a label. PostCountdown then shows GO!, turns spawning and gameplay back on, and
 * hides the label after GoShowTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartSequence : Singleton<StartSequence> {

    [Header("Countdown")]
    public Text CountdownLabel;
    public float CountdownTime = 5f;
    public float GoShowTime = 2f;
    public bool UseUnscaledTime = true;
    
    
    [ContextMenu("Initiate")]
    public void Initiate()
    {
        GameManager.S.Spawner.IsActive = false;
        GameManager.S.GameplayEnabled = false;
        CountdownLabel.text = string.Empty;
        CountdownLabel.gameObject.SetActive(true);
        StartCoroutine("Countdown");
    }

    IEnumerator Countdown()
    {
        CountdownLabel.text = string.Empty;
        float time = CountdownTime;
        do
        {
            if (!UIPauseMenuController.S.IsOpen)
            {
                time -= TimeManager.GetDeltaTime(UseUnscaledTime);
                SetCountdown(time);
            }
            yield return null;
        } while (time > 0f);
        PostCountdown();
    }

    void SetCountdown(float timeLeft)
    {
        // Rounds up, so 4.2 s left shows 5. Max keeps the last tick from showing 0 before GO!
        // replaces it.
        CountdownLabel.text = Mathf.Max(1, Mathf.CeilToInt(timeLeft)).ToString();
    }

    void PostCountdown()
    {
        CountdownLabel.text = "GO!";
        GameManager.S.Spawner.IsActive = true;
        GameManager.S.GameplayEnabled = true;
        Dispatcher.DelayedAction(() => CountdownLabel.gameObject.SetActive(false), GoShowTime, UseUnscaledTime);
    }
}
