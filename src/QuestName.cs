/*
 * Enumerates the three quest identifiers: Janet, Merle and Uga.
 */
using UnityEngine;

public enum QuestName {
	JANET_QUEST,
	MERLE_QUEST,
	UGA_QUEST,
}
