/*
 * Caps an InputField's text at Length characters and mirrors it into a cloned Text object. Start
 * clones the field's text component and hooks both value changes and per-character validation;
 * both handlers cut anything past Length and copy the result to the clone. Update watches focus
 * and clears all text when focus is gained. LateUpdate shows the clone in place of the field's own
 * text while the field is unfocused and the two texts differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldCutter : MonoBehaviour
{

	public int Length;

	private InputField _inputField;
	private Text _visualText;

	private GameObject NewTextGameObject;

	bool bFocused;

	// Use this for initialization
	void Start()
	{
		_inputField = gameObject.GetComponent<InputField>();

		// The clone sits under the same parent as the original, so it can stand in for it in the
		// same place.
		NewTextGameObject = Instantiate(_inputField.textComponent.gameObject, _inputField.textComponent.gameObject.transform.parent);
		_visualText = NewTextGameObject.GetComponent<Text>();

		_inputField.onValueChanged.AddListener(OnValueChanged);
		_inputField.onValidateInput = OnValidateInput;
	}

	// Update is called once per frame
	void Update()
	{
		if(bFocused != _inputField.isFocused)
		{
			bFocused = _inputField.isFocused;
			OnChangedFocusState(bFocused);
		}
	}

	private void LateUpdate()
	{
		if(_inputField.textComponent.text != _inputField.text && !_inputField.isFocused)
		{
			_inputField.textComponent.gameObject.SetActive(false);
			NewTextGameObject.SetActive(true);
		}
		else
		{
			NewTextGameObject.SetActive(false);
			_inputField.textComponent.gameObject.SetActive(true);
		}
	}

	void OnChangedFocusState(bool bNewState)
	{
		if(bNewState)
		{
			// Gaining focus wipes the field, its text component and the clone, so each edit starts
			// from empty text.
			_inputField.text = "";
			_inputField.textComponent.text = "";
			_visualText.text = "";
		}
	}

	void OnValueChanged(string text)
	{
		if(text.Length > Length)
		{
			// Remove drops everything from index Length on; with Length 5, "abcdefg" becomes
			// "abcde".
			var cuttedText = text.Remove(Length, text.Length - Length);

			_inputField.text = cuttedText;
			_inputField.textComponent.text = cuttedText;
			_visualText.text = cuttedText;
		}
		else
		{
			_visualText.text = text;
		}
	}

	char OnValidateInput(string text, int charIndex, char addedChar)
	{
		if (text.Length > Length)
		{
			var cuttedText = text.Remove(Length, text.Length - Length);

			_inputField.text = cuttedText;
			_inputField.textComponent.text = cuttedText;
			_visualText.text = cuttedText;
		}
		else
		{
			_visualText.text = text;
		}


		// The added character is always returned, so it is accepted; only the text already present
		// is trimmed here.
		return addedChar;
	}

}
