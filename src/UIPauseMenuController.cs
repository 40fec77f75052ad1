using UnityEngine;

public class UIPauseMenuController : Singleton<UIPauseMenuController>
{
    public GameObject Menu;

    public bool IsOpen { get; private set; }

    float _timeScale = 1f;

    /// <summary>
    /// Shows the menu and stops time; does nothing while the menu is already open.
    /// </summary>
    public void Pause()
    {
        if (IsOpen) return;
        IsOpen = true;
        _timeScale = TimeManager.timeScale;
        TimeManager.timeScale = 0f;
        Menu.SetActive(true);
    }

    /// <summary>
    /// Hides the menu and puts back the time scale from before the pause.
    /// </summary>
    public void Resume()
    {
        if (!IsOpen) return;
        IsOpen = false;
        TimeManager.timeScale = _timeScale;
        Menu.SetActive(false);
    }
}
