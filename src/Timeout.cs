/// <summary>
/// Counts down from a fixed amount on each Step. When the remaining time reaches zero or below, it
/// calls the callback once and stops until Reset. GetProgress returns elapsed over total, for
/// example 0.25 for total 2 after 0.5, and returns 0 when total is 0.
/// </summary>
public class Timeout {
  float current;
  float total;

  public bool isRunning;

  public delegate void TimeoutDelegate();

  TimeoutDelegate callback;
  
  public Timeout(TimeoutDelegate callback, float amount) {
    total = amount;
    current = total;

    this.callback = callback;

    isRunning = true;
  }

  public void Step(float deltaTime) {
    if(isRunning == false) return;

    current -= deltaTime;
    if(current <= 0) {
      Trigger();
      isRunning = false;
    }
  }

  public void Reset() {
    current = total;
    isRunning = true;
  }

  public float GetProgress() {
    if(total == 0) return 0;
    return 1 - (current/total);
  }

  public float GetCurrentValue() {
    return total - current;
  }

  void Trigger() {
    callback();
  }
}
