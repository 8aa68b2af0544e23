/*
 * Enumerates the four quest dialog identifiers: Janet, Merle, Uga and Paolo.
 */
using UnityEngine;

public enum QuestDialogType {
	JANET_DIALOG,
	MERLE_DIALOG,
	UGA_DIALOG,
	PAOLO_DIALOG
}
