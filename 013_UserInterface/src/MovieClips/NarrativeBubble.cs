/*
 * Shows a narrative bubble made of a text field, a speaker tag, a choose button, a continue icon,
 * a tail, and left and right character renders. ShowCharacter selects the render for the given
 * side and hides the other one. It records the last pose, render and speaker, so a repeat call
 * with the same speaker and pose returns early. ForceHideTailAndTag hides the tail and the tag
 * children.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using UserInterface;
	using static UserInterface.Screens.Narrative;

	using Game.Scripts;

	using UserInterface.Components;

	public class NarrativeBubble : Control
	{
		public enum Side
		{
			Left,
			Right
		}

		public Textfield tf;
		public BubbleTag tag;
		public UIButtonBuy btnChoose;
		public MovieClip iconContinue;

		public MovieClip tail;

		public MovieClip renderLeft;
		public MovieClip renderRight;

		string lastPose;
		MovieClip lastRender;
		string lastSpeakerNameID;

		GameObject lastCharacterObj;

		public string LabelID
		{
			set
			{
			}
		}

		public string SpeakerNameID
		{
			set
			{
			}
		}

		public NarrativeBubble()
		{
		}

		public NarrativeBubble(BubbleArrowPosition bubbleArrowPosition, string speakerName, string textId, NarrativeButton button = null, bool hideIconContinue = false)
		{
			// Needs tag and its tf field to be non-null here, since they are read directly.
			tag.tf.Text = speakerName;
		}

		public void ShowCharacter(Side side, string speakerNameID, string pose)
		{
			// dont change pose and speaker
			if(lastPose == pose && lastSpeakerNameID == speakerNameID)
				return;

			// Stops the previous render; on the first call lastRender is null and the
			// null-conditional skips it.
			lastRender?.Stop();

			MovieClip render = side == Side.Left ? renderLeft : renderRight;

			renderLeft.Visible = side == Side.Left;
			renderRight.Visible = side == Side.Right;

			// The narrator gets no name tag. The speaker is recorded, so the previous speaker's
			// next line is not skipped and shows the tag again.
			if(speakerNameID == "narrator")
			{
				tag.VisibleChildren = false;
				lastSpeakerNameID = speakerNameID;
				return;
			}

			render.VisibleChildren = true;
			tag.VisibleChildren = true;

			// Only non-narrator calls reach here, so after a narrator line lastPose and lastRender
			// still name the last shown character.
			lastPose = pose;
			lastRender = render;
			lastSpeakerNameID = speakerNameID;
		}

		public void ForceHideTailAndTag()
		{
			tail.VisibleChildren = false;
			tag.VisibleChildren = false;
		}
	}
}
