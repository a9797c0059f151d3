/*
 * Paints every body renderer with the given state's colour, whether locked or not.
 */
using UnityEngine;

public class CarPainter : MonoBehaviour {
    public Renderer[] bodyRenderers = new Renderer[0];

    public void SetColor(AvailableColors.ColorState state) {
        foreach (Renderer body in bodyRenderers) {
            body.material.color = state.color;
        }
    }
}
