/*
 * On enable, shows the first SelectableHighlightRule found among the parent's descendants, falling
 * back to this object's ancestors. It remembers that rule so that disabling hides the same rule
 * again.
 */
using UnityEngine;

public class TriggerParentHighlightRule : MonoBehaviour {
  SelectableHighlightRule lastEnabledRule;
  void OnEnable() {
    SelectableHighlightRule rule = transform.parent.gameObject.GetComponentInChildren<SelectableHighlightRule>();
    bool found = rule != null;
    if (!found) {
      rule = gameObject.GetComponentInParent<SelectableHighlightRule>();
      found = rule != null;
    }

    if (found) {
      lastEnabledRule = rule;
      rule.Show();
    }

  }

  void OnDisable() {
    if (lastEnabledRule != null) {
      lastEnabledRule.Hide();
      lastEnabledRule = null;
    }
  }
}
