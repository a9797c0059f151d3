namespace OG {
    /// <summary>The scenes by name: the menu (with the garage), free roam and the race.</summary>
    public enum OGScene {
        MENU, LEVEL_1, RACE
    }
}
