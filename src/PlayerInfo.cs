using UnityEngine;

/// <summary>
/// The player's chosen car and each car's colour, kept in PlayerPrefs.
/// </summary>
public static class PlayerInfo {
    private const string CAR_TAG = "current_car";

    public static int CurrentCarIndex {
        get { return PlayerPrefs.GetInt(CAR_TAG, 0); }
    }

    public static int CurrentCarColorIndex {
        get { return PlayerPrefs.GetInt(ColorTag(CurrentCarIndex), 0); }
    }

    public static void SetCarColorIndex(int car, int color) {
        PlayerPrefs.SetInt(ColorTag(car), color);
    }

    private static string ColorTag(int car) {
        return "car_color_" + car;
    }
}
