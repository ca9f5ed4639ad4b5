/// <summary>
/// Signal payload: true when a cutscene starts and false when it completes.
/// </summary>
public class CutsceneSignal {
    
	public bool IsStarted;

	public CutsceneSignal(bool isStarted)
	{
		this.IsStarted = isStarted;
	}
}
