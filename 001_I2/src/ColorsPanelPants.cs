/*
 * Adds nothing to ColorsPanel; it is a separate type with identical behaviour.
 */
using UnityEngine;

public class ColorsPanelPants : ColorsPanel {
}
