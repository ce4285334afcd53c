/// <summary>
/// Declares two parameterless void methods that any implementing class must provide.
/// </summary>
public interface UGUIAction {

    void OnClickStart();

    void OnClickSoundOnOff();
}
