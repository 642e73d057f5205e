using System;
using UnityEngine;
using UnityEngine.UI;

// What a scene set-up builds with: named objects, menus, buttons, toggles and labels, and blank placeholders where
// art would be. Button and toggle handlers are joined to the method that the game's code names.
public static class SceneBuilder
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		var go = new GameObject(name);
		if (parent) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject UI(string name, GameObject parent)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	// A menu: its script and the Animation its show and hide clips play on, inactive until opened.
	public static T Menu<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Animation>();
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	public static Text Label(string name, GameObject parent)
	{
		return UI(name, parent).AddComponent<Text>();
	}

	// A button with its label; the label's name is its key in Language/Dict.
	public static Button Btn(string name, GameObject parent, Action<Button> onClick)
	{
		Button button = UI(name, parent).AddComponent<Button>();
		Label(name.Replace("Btn ", "Text "), button.gameObject);
		if (onClick != null) button.onClick.AddListener(() => onClick(button));
		return button;
	}

	public static Toggle Tgl(string name, GameObject parent, Action<Toggle> onChange)
	{
		Toggle toggle = UI(name, parent).AddComponent<Toggle>();
		Label(name.Replace("Tgl ", "Text ").Replace("Toggle ", "Text "), toggle.gameObject);
		if (onChange != null) toggle.onValueChanged.AddListener(on => onChange(toggle));
		return toggle;
	}

	// A blank placeholder for art: a named object with the component the code reads.
	public static T Art<T>(string name, GameObject parent = null) where T : Component
	{
		return Add<T>(name, parent);
	}

	public static AudioClip[] Clips(string prefix, int count)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = prefix + " " + i };
		return clips;
	}
}
