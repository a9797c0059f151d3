public static class Constants {
    /// <summary>The time scale while the game is paused.</summary>
    public const float FREEZE_TIME = 0;
}
