/*
 * Keeps a collected pickup hidden across sessions. OnPickup stores true under PrefsTag and hides
 * the object, and Awake hides it again when that flag is set, unless showImmediately is on.
 * Pickups that share a PrefsTag share one flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class PickupObject : MonoBehaviour
{
    public bool showImmediately;

    public UnityEvent onPickup;

    public string PrefsTag = "pickup_object";

    private void Awake()
    {
        gameObject.SetActive(!(ExtendedPrefs.GetBool(PrefsTag, false) && !showImmediately));
    }

    public void OnPickup()
    {
        ExtendedPrefs.SetBool(PrefsTag, true);
        gameObject.SetActive(false);
        onPickup.Invoke();
    }
}
