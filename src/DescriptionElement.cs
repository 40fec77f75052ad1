/*
 * Shows a label and value pair in two UI texts, from a selection description or plain strings; the
 * value color falls back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionElement : MonoBehaviour {

    public Text Label;
    public Text Value;

    public void Set(UISelectionElement.Description description)
    {
        Set(description.Label, description.Value, description.ValueColor);
    }

    public void Set(string label, string value, Color? valueColor = null)
    {
        Label.text = label;
        Value.text = value;
        Value.color = valueColor ?? Color.white;
    }
}
