/// <summary>
/// Pairs a Transition with an Upload, keeping both references as given.
/// </summary>
[System.Serializable]
public class ExecutedTransition
{
    public Transition transition;
    public Upload upload;

    public ExecutedTransition(Transition transition, Upload upload)
    {
        this.transition = transition;
        this.upload = upload;
    }
}
