// Stand-in for the Unity engine (not Unity itself): the UI components the game uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI {

	public class Button : Component {
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent {
			List<Action> listeners = new List<Action> ();

			public void AddListener (Action call) {
				listeners.Add (call);
			}

			public void Invoke () {
				listeners.ToList ().ForEach (call => call ());
			}
		}
	}

	public class Text : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Component {
		public Sprite overrideSprite;
	}
}
