/*
 * Stand-in for the Unity engine's UI: text and images keep their state; nothing is drawn.
 */
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour { }
}
