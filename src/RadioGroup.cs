/*
 * Turns each direct child into a radio button. Awake attaches a RadioButton to every child and
 * hooks each child Button's click to select that child's index. Selecting paints every button with
 * defaultColor and the chosen one with selectedColor, then notifies onSelectedItemChanged. Child
 * order defines the indices, and Count is the number of children at Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RadioGroup : MonoBehaviour {
    /// <summary>
    /// Added at runtime to each child in Awake; the image lookup happens in its own Awake, so the
    /// group can colour it at once.
    /// </summary>
    public class RadioButton : MonoBehaviour {
        private Button button;
        private Image image;

        private void Awake() {
            button = GetComponent<Button>();
            image = GetComponent<Image>();
        }

        public void SetColor(Color color) {
            if (image) {
                image.color = color;
            }
        }
    }

    public delegate void SelectedItemChangedDelegate(int index);
    public SelectedItemChangedDelegate onSelectedItemChanged;

    public Color defaultColor = Color.grey;
    public Color selectedColor = Color.white;

    [Space]
    public int selectedItem = -1;

    private RadioButton[] radioButtons = new RadioButton[0];

    public int Count {
        get { return radioButtons.Length; }
    }

    private void Awake() {
        radioButtons = new RadioButton[transform.childCount];

        for (int i = 0; i < transform.childCount; i++) {
            // A copy of i, so each click listener captures its own index instead of the loop
            // variable shared by all passes.
            int counter = i;
            Transform child = transform.GetChild(i);

            radioButtons[counter] = child.gameObject.AddComponent<RadioButton>();

            Button buttonComponent = child.gameObject.GetComponent<Button>();
            if (buttonComponent) {
                buttonComponent.onClick.AddListener(delegate { OnSelectedItemChanged(counter); });
            }
        }

        if ((selectedItem >= 0) && (selectedItem < radioButtons.Length)) {
            OnSelectedItemChanged(selectedItem);
        }
    }

    /// <summary>
    /// There is no range check here; the callers in this class pass only valid indices.
    /// </summary>
    private void OnSelectedItemChanged(int index) {
        foreach (RadioButton button in radioButtons) {
            button.SetColor(defaultColor);
        }
        radioButtons[index].SetColor(selectedColor);

        if (onSelectedItemChanged != null) {
            onSelectedItemChanged.Invoke(index);
        }
    }

    public void SelectItem(int index) {
        // Out-of-range indices, including -1, are ignored: nothing is recoloured and no one is
        // notified.
        if (index >= 0 && index < radioButtons.Length) {
            OnSelectedItemChanged(index);
        }
    }
}
