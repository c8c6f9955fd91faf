/*
 * Moves whichever UI slider is selected while the menu player holds left or right, at sliderSpeed
 * units per second. Left wins when both are held, and nothing happens when no object is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SliderNavigation : MonoBehaviour
{
	public float sliderSpeed = 2f;

	void Update() {
		var s = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if(s) {
            var slider = s.GetComponent<Slider>();
            if (slider)
            {
                if (RewiredManager.Instance.GetMenuPlayer().GetButton("UILeft"))
                    slider.value -= sliderSpeed * Time.deltaTime;
                else if (RewiredManager.Instance.GetMenuPlayer().GetButton("UIRight"))
                    slider.value += sliderSpeed * Time.deltaTime;
            }
        }
	}
}
