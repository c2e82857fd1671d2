// Stands in for the UI toolkit's UITextList: a chat-style list of lines shown in the label of its
// object, oldest dropped first once it holds paragraphHistory lines.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public delegate void OnDeleteFirstText(string text);

    const int paragraphHistory = 100;
    // Runs with the line dropped when the list is full.
    public OnDeleteFirstText onDeleteFirstText;

    readonly List<string> mLines = new List<string>();

    public void Add(string text)
    {
        mLines.Add(text);
        while (mLines.Count > paragraphHistory && mLines.Count > 0)
        {
            string first = mLines[0];
            mLines.RemoveAt(0);
            if (onDeleteFirstText != null) onDeleteFirstText(first);
        }
        Show();
    }

    public void Clear()
    {
        mLines.Clear();
        Show();
    }

    void Show()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null) return;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mLines.Count; i++)
        {
            if (i > 0) sb.Append('\n');
            sb.Append(mLines[i]);
        }
        label.text = sb.ToString();
    }
}
