/*
 * Holds an inspector-set list of InteractiveTransform components that other code can reach.
 */
using UnityEngine;

public class InteractiveHolder : MonoBehaviour
{
    public InteractiveTransform[] interactiveTransforms = new InteractiveTransform[0];
}
