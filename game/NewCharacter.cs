/*
 * Shows an unlock message for character charNum and returns to the local menu of the Main scene
 * when the on-screen menu button or any gamepad's bottom button is released.
 */
using UnityEngine;

public class NewCharacter : MonoBehaviour
{
	public TextMesh mainLabel;
	public TextMesh mainLabelDark;
	public int charNum;
	
	public NewCharacter()
	{
		// Default value, so the label key becomes "StageName8" unless another value is assigned.
		charNum = 8;
	}
	

	public virtual void Awake()
	{
		// Both labels get the same text: for charNum 8, key "StageName8" upper-cased, then the
		// unlock line beneath it.
		mainLabel.text = mainLabelDark.text = LanguageX.GetText("StageName" + charNum).ToUpper() + "\n" + LanguageX.GetText("Text Char Unlock");
	}
	
	
	public virtual void ButtonInput(GUIButton inButton)
	{
		string tag = inButton.gameObject.tag;
		if(tag == "GUIButton")
		{
			string name = inButton.gameObject.name;
			if(name == "Btn Menu")
			{
				inButton.on = false;
				Menu();
			}
		}
		AudioPlayer.PlaySound((int)soundIndex.Button);
	}


	public virtual void Update()
	{
		UserInput();
	}


	public virtual void UserInput()
	{
		for(int i = 0; i < GamepadX.maxControllers; i++)
			if(GamepadX.GetButtonUp(i, buttonIndex.Bottom))
				Menu();
	}
	
	
	public virtual void Menu()
	{
		// Saved before loading so Main knows which menu to open.
		PlayerPrefs.SetInt("Menu", (int)menuIndex.Local);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
	}
}
