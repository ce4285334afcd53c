/*
 * Runs once at start: on screens narrower than 760 pixels, it scales this RectTransform's anchored
 * Y by the screen aspect ratio divided by 9:16.
 */
using UnityEngine;

// 広告のためにパネルのポジションを下げさせる
public class PanelPositionChangerForAd : MonoBehaviour
{
  readonly float fBaseRate = 9f/16f;
  readonly int widthNoChangeMin = 760;  // 幅がこの値未満で偏平率が基準値まで増える時にポジション調整

  // Use this for initialization
	void Start ()
  {
    float fAspect = (float)Screen.width / (float)Screen.height;
    // A 720x1280 screen gives fRate 1.0 and no shift; a 540x1280 screen gives 0.75.
    float fRate = fAspect / fBaseRate;
    Debug.Log ("Screen.width:" + Screen.width.ToString() + " fAspect:" + fAspect.ToString() + " fRate:" + fRate.ToString());
    if (Screen.width < widthNoChangeMin)
    {
      RectTransform rectTransform = GetComponent<RectTransform>();

      Vector2 pos = rectTransform.anchoredPosition;
      pos.y *= fRate;
      rectTransform.anchoredPosition = pos;
    }
	}
}
