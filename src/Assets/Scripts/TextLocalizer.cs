/*
 * On start, fills this object's UI Text with the Japanese or English string, font size and font,
 * chosen by the system language. Any language other than Japanese takes the English values. An
 * empty string or a null font leaves the Text's current value in place.
 */
using UnityEngine;

// テキストローカライズ用
public class TextLocalizer : MonoBehaviour
{
  // テキスト情報
  [SerializeField]
  string sEnglish = string.Empty;
  [SerializeField]
  string sJapanese = string.Empty;

  [SerializeField]
  Font fontEnglish;
  [SerializeField]
  Font fontJapanese;

  [SerializeField]
  int fontSizeJp;
  [SerializeField]
  int fontSizeEn;

  // Use this for initialization
  void Start ()
  {
    UnityEngine.UI.Text text = GetComponent< UnityEngine.UI.Text >();
    // A size below 1 falls back to the Text's own size, so a zero in the Inspector means keep the
    // existing size.
    if (text != null && fontSizeJp < 1)
      fontSizeJp = text.fontSize;
    if (text != null && fontSizeEn < 1)
      fontSizeEn = text.fontSize;

    // 起動時に言語を判別して文字列を選ぶ
    // ここでAppManagerから言語を拾っても良い
    if (text != null)
    {
      if (Application.systemLanguage == SystemLanguage.Japanese)
      {
        if (sJapanese != string.Empty)
        {
          // The ◆ character marks a line break, so "A◆B" is shown on two lines.
          string target = sJapanese.Replace("◆", "\n");
          text.text = target;
          text.fontSize = fontSizeJp;
        }
      }
      else if (sEnglish != string.Empty)
      {
        string target = sEnglish.Replace("◆", "\n");
        text.text = target;
        text.fontSize = fontSizeEn;
      }

      if (Application.systemLanguage == SystemLanguage.Japanese)
      {
        if (fontJapanese != null)
        {
          text.font = fontJapanese;
        }
      }
      else
      {
        if (fontEnglish != null)
        {
          text.font = fontEnglish;
        }
      }
    }
  }
}
