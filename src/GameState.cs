/// <summary>
/// Race states: NDF, then COUNTDOWN, STARTED and FINISHED in declared order.
/// </summary>
public enum GameState {
    NDF, COUNTDOWN, STARTED, FINISHED
}
