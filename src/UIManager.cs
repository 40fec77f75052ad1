using UnityEngine;

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// StateManager turns UI input off for as long as a transition runs.
    /// </summary>
    public void SetInputEnabled(bool value)
    {
        InputHandler.S.SetUIMappingEnabled(value);
    }
}
