/*
 * On click, asks PlayerMoney to take cost and fires success or fail depending on the result. With
 * no money reference, neither event fires.
 */
using UnityEngine;

public class PaymentButton : MonoBehaviour {
    public PlayerMoney money;

    [Space]
    public UnityEngine.Events.UnityEvent success;
    public UnityEngine.Events.UnityEvent fail;

    [Space]
    public int cost = 100;

    public void OnClick () {
        if (money) {
            if (money.GetMoney (cost)) {
                success.Invoke ();
            } else {
                fail.Invoke ();
            }
        }
    }
}
