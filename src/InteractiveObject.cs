/*
 * Exposes an inspector-wired event that OnInteraction fires, then logs the object's name.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class InteractiveObject : MonoBehaviour
{

    [Serializable]
    public class Interaction : UnityEvent { }

    [SerializeField]
	public Interaction interaction;

	public void OnInteraction ()
	{
		interaction.Invoke();
		Debug.Log(gameObject.name + ": interacted");
	}
}
