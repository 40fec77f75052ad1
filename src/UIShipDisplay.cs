using UnityEngine;
using UnityEngine.UI;

public class UIShipDisplay : MonoBehaviour
{
    public Text NameLabel;
    public Text HpLabel;
    public Text ScoreLabel;

    [Space]
    public Color NormalColor = Color.white;
    public Color CriticalColor = Color.red;

    /// <summary>
    /// Called right after the ship is cloned, before its Start sets Hp, so the values that follow
    /// arrive through the ship's events.
    /// </summary>
    public void Init(ShipController ship)
    {
        NameLabel.text = ship.DisplayName;
        SetHp(ship.Hp);
        SetScore(ship.Score);

        ship.OnHpChange.AddListener(SetHp);
        ship.OnScoreChange.AddListener(SetScore);
        ship.OnHpCritical.AddListener(SetCritical);
    }

    void SetHp(int hp)
    {
        HpLabel.text = hp.ToString();
    }

    void SetScore(int score)
    {
        ScoreLabel.text = score.ToString();
    }

    void SetCritical(bool critical)
    {
        HpLabel.color = critical ? CriticalColor : NormalColor;
    }
}
