using UnityEngine;

/// <summary>
/// One row of the game-over screen: a label, or a sprite whose name and colour stand in for it,
/// and the values of players A and B.
/// </summary>
public class GameOverEntry
{
    public string Label;
    public Sprite Sprite;
    public Color? Color;
    public int ValueA;
    public int ValueB;

    public GameOverEntry(string label, int valueA, int valueB)
    {
        Label = label;
        ValueA = valueA;
        ValueB = valueB;
    }

    public GameOverEntry(Sprite sprite, Color color, int valueA, int valueB)
    {
        Sprite = sprite;
        Color = color;
        ValueA = valueA;
        ValueB = valueB;
    }
}
