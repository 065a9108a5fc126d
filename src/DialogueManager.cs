/*
 * Pools ten dialogue boxes under the parent UI panel and, every frame, binds them to living,
 * talking NPCs within a radius of the main camera. Boxes already bound to a visible NPC keep it,
 * new speakers take free boxes in list order, and every leftover box is unbound and hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Code
{
	public class DialogueManager : MonoBehaviour
	{
		/// <summary>
		/// Boxes is a const, so it can size these arrays even though it is declared below them.
		/// </summary>
		private readonly DialogueBox[] _dialogueBoxes = new DialogueBox[Boxes];
		private readonly Collider2D[] _resultBuffer = new Collider2D[Boxes];

		public GameObject DialogueBoxPrefab;
		public float VisibleRadius = 10.0f;

		private const int Boxes = 10;

		private void Awake()
		{
			var panel = NGUITools.FindInParents<UIPanel>(transform);
			for (var i = 0; i < Boxes; ++i)
			{
				var result = NGUITools.AddChild(panel.gameObject, DialogueBoxPrefab);
				_dialogueBoxes[i] = result.GetComponent<DialogueBox>();
				_dialogueBoxes[i].gameObject.SetActive(false);
			}
		}

		private void Update()
		{
			var count = Physics2D.OverlapCircleNonAlloc(Camera.main.transform.position, VisibleRadius, _resultBuffer, LayerMask.GetMask("Characters"));
			if (count > Boxes)
			{
				Debug.LogWarning("More NPCs on screen than dialogue boxes.");
			}
			// The count is capped at the buffer length before the buffer is indexed.
			count = Math.Min(count, Boxes);

			var remainingAvailableDialogueBoxes = new List<DialogueBox>(_dialogueBoxes);
			var newLinks = new List<NPC>();

			for (var i = 0; i < count; ++i)
			{
				var npc = _resultBuffer[i].GetComponent<NPC>();
				if (npc == null)
				{
					Debug.LogWarning("Found collider in NPC layer without NPC component.");
					continue;
				}
				
				if (string.IsNullOrEmpty(npc.Dialogue))
				{
					continue;
				}

				if (npc.Dead)
				{
					continue;
				}

				// A box already linked to this NPC leaves the free list so it keeps its target,
				// and the NPC is not linked again.
				var linkedBox = _dialogueBoxes.FirstOrDefault(x => x.Target == npc);
				if (linkedBox != null)
				{
					remainingAvailableDialogueBoxes.Remove(linkedBox);
				}
				else
				{
					newLinks.Add(npc);
				}
			}

			// Each counted NPC either removes one free box or adds one link, so new links never
			// outnumber free boxes. j carries over into the second loop, so only the boxes after
			// the new links are cleared.
			var j = 0;
			for (; j < newLinks.Count; ++j)
			{
				remainingAvailableDialogueBoxes[j].Target = newLinks[j];
				remainingAvailableDialogueBoxes[j].gameObject.SetActive(true);
				remainingAvailableDialogueBoxes[j].RepositionNow();
			}

			for (; j < remainingAvailableDialogueBoxes.Count; ++j)
			{
				remainingAvailableDialogueBoxes[j].Target = null;
				remainingAvailableDialogueBoxes[j].gameObject.SetActive(false);
			}
		}

	}
}
