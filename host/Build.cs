// Small builders the host uses to put together what the editor's scenes and prefabs held (blank art).
using System;
using UnityEngine;

namespace Host
{
	public static class Build
	{
		public static GameObject Obj(string name, GameObject parent)
		{
			return Obj(name, parent, Vector3.zero);
		}

		public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			go.transform.localPosition = localPosition;
			return go;
		}

		// A child object holding one component.
		public static T Child<T>(string name, GameObject parent) where T : Component
		{
			return Obj(name, parent).AddComponent<T>();
		}

		public static SpriteText Text(string name, GameObject parent, string text)
		{
			SpriteText t = Child<SpriteText>(name, parent);
			t.Text = text;
			return t;
		}

		public static SimpleSprite Sprite(string name, GameObject parent)
		{
			return Child<SimpleSprite>(name, parent);
		}

		// A button wired as the editor wires it: a tap invokes `method` on `target`.
		public static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method)
		{
			UIButton b = Child<UIButton>(name, parent);
			b.scriptWithMethodToInvoke = target;
			b.methodToInvoke = method;
			b.width = 1.0f;
			b.height = 1.0f;
			return b;
		}

		// A button with a caption text as its child (EZ GUI's spriteText).
		public static CaptionButton Caption(string name, GameObject parent, MonoBehaviour target, string method, string caption)
		{
			CaptionButton c = new CaptionButton();
			c.m_button = Button(name, parent, target, method);
			c.m_caption = Text(name + " Caption", c.m_button.gameObject, caption);
			c.m_button.spriteText = c.m_caption;
			return c;
		}

		public static UIStateToggleBtn Toggle(string name, GameObject parent, MonoBehaviour target, string method)
		{
			UIStateToggleBtn t = Child<UIStateToggleBtn>(name, parent);
			t.scriptWithMethodToInvoke = target;
			t.methodToInvoke = method;
			t.width = 1.0f;
			t.height = 1.0f;
			return t;
		}

		// What a menu scene holds beside its screens: LevelAttributes without a player or HUD, and the main camera.
		public static GameObject MenuScene(Vector3 cameraPosition)
		{
			LevelAttributes attributes = Child<LevelAttributes>("LevelAttributes", null);
			attributes.m_spawnPlayer = false;
			attributes.m_controlsHud = false;
			attributes.m_defaultSpawnPoint = Obj("SpawnPoint", attributes.gameObject).transform;

			GameObject cameraObj = Obj("Main Camera", null, cameraPosition);
			cameraObj.tag = "MainCamera";
			cameraObj.AddComponent<Camera>();
			return cameraObj;
		}

		public static AudioClip Clip()
		{
			return new AudioClip();
		}

		// A box collider; a trigger unless solid.
		public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}
	}
}
