using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverController : Singleton<UIGameOverController>
{
    public Text ScoreLabel;
    public InputField NameField;

    [Header("Rows")]
    public DescriptionElement RowPrefab;
    public Transform RowContainer;

    HighscoreManager.HighscoreData _entry;

    /// <summary>
    /// Shows a finished game: keeps its highscore entry, shows the score and replaces the rows.
    /// </summary>
    public void Init(HighscoreManager.HighscoreData entry, int score, GameOverEntry[] entries)
    {
        _entry = entry;
        ScoreLabel.text = score.ToString();
        NameField.text = OptionSettingsManager.S.GetLastName();
        Utils.ClearChildren(RowContainer);
        Add(entries);
    }

    /// <summary>
    /// Adds one row per entry, e.g. "Score" with "3 - 5" for players A and B.
    /// </summary>
    public void Add(IEnumerable<GameOverEntry> entries)
    {
        foreach (var entry in entries)
        {
            var row = Utils.Clone(RowPrefab);
            row.transform.SetParent(RowContainer, false);
            row.Set(entry.Sprite != null ? entry.Sprite.name : entry.Label,
                string.Format("{0} - {1}", entry.ValueA, entry.ValueB), entry.Color);
        }
    }

    /// <summary>
    /// The name field's submit (NameField.onEndEdit): names and sends the entry once. A blank name
    /// keeps the entry's placeholder owner and is not remembered.
    /// </summary>
    public void Submit(string name)
    {
        if (_entry == null) return;
        if (!string.IsNullOrWhiteSpace(name))
        {
            _entry.Owner = name;
            OptionSettingsManager.S.Data.lastName = name;
            OptionSettingsManager.S.SaveOptions();
        }
        HighscoreManager.S.Add(_entry);
        _entry = null;
    }
}
