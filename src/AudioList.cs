/// <summary>
/// Named ids of the SoundManager bank.
/// </summary>
public class AudioList
{
    public enum NomeAudio { PauseIn = 13, PauseOut = 14 }
}
