/*
 * Returns the position of the first collider in inLayer within inDist that lies below inPos, or
 * Vector3.zero when none exists. The first match is taken, not the nearest.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformTools : MonoBehaviour
{
 	public static Vector3 FindLowerPlatform (Vector3 inPos, float inDist, int inLayer)
 	{
 		Vector3 bestPlatform = Vector3.zero;
 		Collider[] platforms = Physics.OverlapSphere (inPos, inDist, inLayer);

 		if (platforms.Length > 0) {
 			for (int i = 0; i < platforms.Length; i++) {
 				if (platforms [i].transform.position.y < inPos.y) {
 					bestPlatform = platforms [i].transform.position;
 					break;
 				}
 			}
 		}
 		return bestPlatform;
 	}
}
