/*
 * Exposes two TextMeshPro references: bubble body text and header text.
 */
using UnityEngine;
using TMPro;

public class SpeechBubble : MonoBehaviour {
  public TextMeshProUGUI bubbleText;
  public TextMeshProUGUI headerText;
}
