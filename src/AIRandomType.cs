/// <summary>
/// Which prefabs the race's AI cars are picked from.
/// </summary>
public enum AIRandomType {
    ALL_CARS, EXCLUDE_PLAYER_CAR, ONLY_PLAYER_CAR
}
