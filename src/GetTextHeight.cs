/*
 * Measures a string's width by summing each character's advance in the Text component's font, at
 * that font's own size.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetTextHeight : MonoBehaviour
{
    Font chatFont;

    private void Awake()
    {
        chatFont = gameObject.GetComponent<Text>().font;
    }
    private void Update()
    {
    }

    public int CalculateLengthOfMessage(string message)
    {
        // An empty message returns 0.
        int totalLength = 0;
        CharacterInfo characterInfo = new CharacterInfo();

        foreach (char c in message)
        {
            chatFont.GetCharacterInfo(c, out characterInfo, chatFont.fontSize);
            totalLength += characterInfo.advance;
        }
        return totalLength;
    }
}
