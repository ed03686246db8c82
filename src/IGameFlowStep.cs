// The game's own: one step of a game flow (a scene, a window, a check); the flow starts it and ends it when moving on.
public interface IGameFlowStep
{
	void OnStart(bool isForward = true);
	void OnEnd();
}
