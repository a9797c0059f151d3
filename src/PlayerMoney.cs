using UnityEngine;

public class PlayerMoney : MonoBehaviour {
    private const string MONEY_TAG = "player_money";

    public void AddMoney(int value) {
        PlayerPrefs.SetInt(MONEY_TAG, PlayerPrefs.GetInt(MONEY_TAG, 0) + value);
    }

    /// <summary>
    /// Takes the cost only when there is enough money, and says whether it did.
    /// </summary>
    public bool GetMoney(int cost) {
        int money = PlayerPrefs.GetInt(MONEY_TAG, 0);
        if (money < cost) {
            return false;
        }
        PlayerPrefs.SetInt(MONEY_TAG, money - cost);
        return true;
    }
}
