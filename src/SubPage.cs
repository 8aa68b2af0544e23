/*
 * Enumerates four sub-page identifiers, visible only inside this assembly.
 */
using UnityEngine;

enum SubPage {
	JANET_SUB_PAGE,
	MERLE_SUB_PAGE,
	UGA_SUB_PAGE,
	PAOLO_SUB_PAGE
}
