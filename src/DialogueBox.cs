/*
 * Keeps a speech box over its target NPC every frame, placing the box and its corner sprite above
 * the NPC's height and showing the dialogue typed so far.
 */
using UnityEngine;

namespace Assets.Code
{
	public class DialogueBox : MonoBehaviour
	{
		public NPC Target;
		public UISprite Corner;
		public float OffsetX;
		public float OffsetY;
		public float AltOffsetX;
		public float CornerOffsetX;

		private UILabel _label;

		public string Text
		{
			get { return _label.text; }
			set { _label.text = value; }
		}

		private void Awake()
		{
			_label = GetComponentInChildren<UILabel>();
		}

		public void RepositionNow()
		{
			// With no target, the box keeps its last position and text.
			if (Target != null)
			{
				// AltDialoguePosition swaps the box to AltOffsetX and mirrors the corner offset;
				// e.g. a CornerOffsetX of 0.3 becomes -0.3.
				transform.position = World.OverWorldUI(Target.gameObject,
				                           new Vector3(Target.AltDialoguePosition ? AltOffsetX : OffsetX,
				                                       Target.Height + OffsetY,
				                                       0.0f));
				Corner.transform.position = World.OverWorldUI(Target.gameObject,
				                                            new Vector3(Target.AltDialoguePosition ? -CornerOffsetX : CornerOffsetX, 
				                                                        Target.Height + OffsetY, 
				                                                        0.0f));
				Text = Target.TypedDialogue;
			}
		}

		private void Update()
		{
			RepositionNow();
		}
	}
}
