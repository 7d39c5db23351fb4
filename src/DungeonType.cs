/*
 * Three dungeon difficulties with values 0–2, cast to int when cleared stages are queried.
 */
using UnityEngine;

public enum DungeonType
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
